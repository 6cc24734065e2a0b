using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.GameEvaluates;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
	/// <summary>
	/// The template-backed spell instance: its template, its own context under the caster's, and
	/// its power level. Casting pays the template's AP and Ara costs and raises the spell events,
	/// whose triggers do the spell's work.
	/// </summary>
	public partial class Spell : ISaveable
	{
		public SpellTemplate template;
		private Context ownerContext;
		private int powerLevel = 1;

		public static event Action<Spell> Used;

		public event Action PowerLevelChange;

		public async Task Init(string templateId, Context parentContext)
		{
			ownerContext = parentContext.CreateChildContext("SpellContext");
			await ownerContext.Set<ValueFunctionMySpell>(this);
			await ownerContext.Set<ValueFunctionTargetPowerLevel>(powerLevel);
			await SetTemplate(templateId);
		}

		/// <summary>
		/// Triggers of an earlier template are removed first, so refreshing does not stack them.
		/// </summary>
		public async Task SetTemplate(string templateId)
		{
			template = Spells.GetSpellTemplate(templateId);
			await ownerContext.Set<ValueFunctionMyTemplate>(template);

			TriggerManager.Dispose(ownerContext);
			TriggerManager.AddTriggersTo(template.triggers, ownerContext);

			id = template.GetGuid();
			baseName = template.GetName();
			icon = template.GetIcon();
			school = template.GetSchool();
		}

		public Context GetOwnerContext()
		{
			return ownerContext;
		}

		public string GetDescription() => template.GetDescription();

		public int GetPowerLevel() => powerLevel;

		/// <summary>
		/// The level is kept in the spell's context too, so the cost formulas see it.
		/// </summary>
		public void SetPowerLevel(int level)
		{
			powerLevel = level;
			ownerContext.Set<ValueFunctionTargetPowerLevel>(level).Wait();
			PowerLevelChange?.Invoke();
		}

		public int GetAPAdjustment() => template.GetAPCost(ownerContext);

		public int GetAraAdjustment() => template.GetAraCost(ownerContext);

		public string GetCastSFX() => template.OnCastSFX();

		/// <summary>
		/// The targeting pattern as offsets from the chosen spot.
		/// </summary>
		public List<Vector3Int> GetBattleTargets()
		{
			return template.GetAllTargetingRegions().Select(v => new Vector3Int(v.x, v.y, 0)).ToList();
		}

		/// <summary>
		/// Only checks the costs; nothing is paid here.
		/// </summary>
		public async Task<bool> IsAbleToCast(BattleObject caster)
		{
			return caster.ap >= GetAPAdjustment() && caster.ara >= GetAraAdjustment();
		}

		public async Task CastInBattle(BattleObject caster)
		{
			await SceneCombat.instance.RunPlayerAction(new CastAction(this, caster, null));
		}

		public async Task CastOnBattleSpot(BattleObject caster, GridSpot spot)
		{
			await SceneCombat.instance.RunPlayerAction(new CastAction(this, caster, spot));
		}

		public async Task CastInWorld(Character caster)
		{
			Used?.Invoke(this);
			await EventSpellUsedInWorld.Dispatch(this, caster);
		}

		/// <summary>
		/// The enchantment a gem takes from this spell: a lasting buff named after the spell, as
		/// strong as the gem, cast with the chosen options.
		/// </summary>
		public static Buff GetEnchantment(Spell spell, Gem gem, List<CastOption> castOptions)
		{
			foreach (CastOption option in castOptions.Where(o => o != null))
			{
				spell.ApplyCastOption(option.type);
			}

			Buff buff = Buff.CreateGenericBuff(BuffType.None, 0, spell, spell.icon, gem.power);
			buff.name = spell.GetName();
			buff.power = gem.power;
			buff.isEnchantment = true;
			return buff;
		}

		public void Dispose()
		{
			TriggerManager.Dispose(ownerContext);
			ownerContext.Dispose();
		}

		/// <summary>
		/// A cast from the player's turn, run by the scene like an item use.
		/// </summary>
		private class CastAction : PlayerBattleAction
		{
			private Spell spell;
			private BattleObject caster;
			private GridSpot battleSpot;

			public CastAction(Spell spell, BattleObject caster, GridSpot battleSpot)
			{
				this.spell = spell;
				this.caster = caster;
				this.battleSpot = battleSpot;
			}

			protected override string GetName()
			{
				return spell.GetName();
			}

			protected override async Task Run()
			{
				int apCost = spell.GetAPAdjustment();
				int araCost = spell.GetAraAdjustment();
				if (!await spell.IsAbleToCast(caster))
				{
					WindowNotificationPanel.AddNotice($"{spell.GetName()} requires {apCost} AP and {araCost} Ara but you only have {caster.ap} AP and {caster.ara} Ara.", true);
					return;
				}

				await caster.AdjustAP(-apCost, caster.context);
				await caster.AdjustAra(-araCost, caster.context);
				Used?.Invoke(spell);

				if (battleSpot == null)
				{
					await EventSpellUsedInBattle.Dispatch(spell, caster);
				}
				else
				{
					await EventSpellUsedOnSpot.Dispatch(spell, caster, battleSpot);
				}
			}
		}

		#region data

		public ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			SpellDataRow row = new SpellDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.templateId = template.GetGuid();
			row.powerLevel = powerLevel;

			return row.id;
		}

		public class SpellDataRow : BaseDataRow
		{
			public string templateId;
			public int powerLevel;

			public SpellDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(SpellDataRow).ToString();
			}

			/// <summary>
			/// The loaded spell hangs under the game's context, as the owner may not exist yet.
			/// </summary>
			public override ISaveable Extract()
			{
				Spell spell = new Spell();
				spell.Init(templateId, Game.Instance.ownerContext).Wait();
				spell.SetPowerLevel(powerLevel);
				return spell;
			}
		}

		#endregion
	}
}
