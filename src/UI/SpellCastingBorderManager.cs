using System.Linq;
using Archmage.Combat;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage.UI
{
	/// <summary>
	/// Keeps one shared border overlay and tracks how many active requests each spell has open.
	/// </summary>
	public static class SpellCastingBorderManager
	{
		// Note down how many times a spell tries to create an overlay
		private static Dictionary<Spell, int> overlayCounts = new Dictionary<Spell, int>();
		private static Spell currentSpell = null;
		private static SpellCastingBorder currentOverlay = null;

		private static void CreateSpellBorderInstance(Spell spell)
		{
			if (currentOverlay == null)
			{
				currentOverlay = SpellCastingBorder.Create();
			}
			_ = currentOverlay.Recolor(spell);
		}

		private static void DestroySpellBorderInstance()
		{
			_ = currentOverlay.Hide();
		}

		/// <summary>
		/// Each call must be matched by a RemoveSpellBorder call. The border stays until the
		/// spell's count returns to zero.
		/// </summary>
		public static void CreateSpellBorder(Spell spell)
		{

			overlayCounts.TryAdd(spell, 0);
			overlayCounts[spell]++;
			// A repeat request for the current spell only raises its count.
			if (currentSpell == spell)
			{
				// No material change needed
				return;
			}
			CreateSpellBorderInstance(spell);
			currentSpell = spell;
		}

		public static void RemoveSpellBorder(Spell spell)
		{
			if (spell == null)
				return;

			if (!overlayCounts.ContainsKey(spell))
			{
				return;
			}
			// The border is released only when the last matching request for the spell is removed.
			overlayCounts[spell]--;
			if (overlayCounts[spell] == 0)
			{
				DestroySpellBorderInstance();
				overlayCounts.Remove(spell);
				// Find a different spell to highlight
				currentSpell = null;
				// After release, the most recently added remaining spell takes over the border.
				// Spells with a null template are dropped while searching.
				while (overlayCounts.Count > 0)
				{
					// Find the last entry
					Spell selectedSpell = overlayCounts.Last().Key;
					if (selectedSpell.template == null)
					{
						// This spell has been dissolved since it was last added
						overlayCounts.Remove(selectedSpell);
						continue;
					}
					// Use this spell as the current border icon
					currentSpell = selectedSpell;
					CreateSpellBorderInstance(currentSpell);
					return;
				}
			}
		}

		// Hides the spell casting border overlay if there is one existing
		public static void HideSpellBorder()
		{
			if (currentOverlay != null)
			{
				_ = currentOverlay.HideAll();
			}
		}

		// Shows the spell casting border overlay if there is one existing
		public static void ShowSpellBorder()
		{
			if (currentOverlay != null)
			{
				_ = currentOverlay.ShowAll();
			}
		}
	}
}
