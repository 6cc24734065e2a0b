/*
 * Static registry that holds weapon templates keyed by their Guid and live weapons in the order
 * they were added. Templates can be fetched, picked at random or filtered, and RefreshAllTemplates
 * reapplies each weapon's template by guid. The two Dispose methods clear each collection on its
 * own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using System.Linq;
using Defiance;

namespace Archmage
{
	using Combat;

	public static class Weapons
	{
		static Dictionary<string, WeaponTemplate> templatesById = new();
		static List<Weapon> weaponsByOrder = new();

		public static void AddWeapon(Weapon weapon)
		{
			weaponsByOrder.Add(weapon);
		}

		public static void RemoveWeapon(Weapon weapon)
		{
			weaponsByOrder.Remove(weapon);
		}

		public static WeaponTemplate GetWeaponTemplate(string templateId)
		{
			// A missing id, or one stored with a null template, throws. A null templateId makes
			// TryGetValue throw ArgumentNullException instead.
			templatesById.TryGetValue(templateId, out var template);
			if (template == null)
			{
				throw new Exception("No weapon template with guid \"" + templateId + "\" was found.");
			}
			return template;
		}

		public static WeaponTemplate TryGetWeaponTemplate(string templateId)
		{
			templatesById.TryGetValue(templateId, out var template);
			return template;
		}

		public static void AddWeaponTemplate(WeaponTemplate weaponTemplate)
		{
			// A template with a guid already present replaces the old entry rather than adding a
			// second one.
			templatesById[weaponTemplate.Guid()] = weaponTemplate;
		}

		public static async Task RefreshAllTemplates()
		{
			// Weapons are updated one at a time, each awaited in turn. Adding or removing weapons
			// while this runs makes the list enumerator throw.
			foreach (var weapon in weaponsByOrder)
			{
				var templateGuid = weapon.weaponTemplate.Guid();
				await weapon.SetTemplate(templateGuid);
			}
		}

		public static WeaponTemplate GetRandomWeaponTemplate()
		{
			return templatesById.Values.ChooseOne();
		}

		public static List<WeaponTemplate> Query(
			List<string> weaponTypes,
			List<string> qualities)
		{
			IEnumerable<WeaponTemplate> filteredTemplates = templatesById.Values.AsEnumerable();

			// A null or empty filter list means that field is not filtered. When both lists are
			// given, a template must match both.
			if (weaponTypes?.Count > 0)
			{
				filteredTemplates = filteredTemplates
					.Where(t => weaponTypes.Contains(t.WeaponType()));
			}
			if (qualities?.Count > 0)
			{
				filteredTemplates = filteredTemplates
					.Where(t => qualities.Contains(t.Quality()));
			}
			return filteredTemplates.ToList();
		}

		public static void DisposeTemplates()
		{
			templatesById.Clear();
		}

		public static void DisposeInstances()
		{
			weaponsByOrder.Clear();
		}
	}
}
