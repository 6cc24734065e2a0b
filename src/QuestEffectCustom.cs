/*
 * Maps a QuestEffectTypeCustom value to hard-coded game actions. Execute resolves the type twice:
 * once to a separate QuestEffect object, once to a local method or lambda. It then runs whichever
 * were found, method first. Actions include starter item and gold bundles, XP grants, completing
 * the quest, setting a flag, taking gathered resources and killing the player. None does nothing,
 * and an unmapped type logs an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Bard.Shared;
using Defiance;

namespace Archmage
{
	public class QuestEffectCustom : QuestEffect
	{
		public QuestEffectTypeCustom type;

		public QuestEffectCustom(QuestEffectTypeCustom type) : base()
		{
			this.type = type;
		}

		public override void Execute(Quest quest)
		{

			QuestEffect innerEffect;
			// Three types hand off to their own QuestEffect classes; the next switch covers the
			// method-based types.
			switch (type)
			{
				case QuestEffectTypeCustom.GetGold:
					innerEffect = new QuestEffectGetGold();
					break;
				case QuestEffectTypeCustom.SpawnRivalCombat:
					innerEffect = new QuestEffectSpawnRivalCombat();
					break;
				case QuestEffectTypeCustom.GetFlawlessArmorReward:
					innerEffect = new QuestEffectGetFlawlessArmorReward();
					break;
				default:
					innerEffect = null;
					break;
			}

			Action<Quest> func;
			switch (type)
			{
				case QuestEffectTypeCustom.Gain1000XPInAllSchools:
					func = Gain1000XPInAllSchools;
					break;
				case QuestEffectTypeCustom.Gain1000XPInRandomSchool:
					func = Gain1000XPInRandomSchool;
					break;
				case QuestEffectTypeCustom.TakeCollectedResources:
					// For every gather tracker in the quest's variables, removes its required
					// amount. A tracker needing 5 of a type removes 5 of that type.
					func = q => {
						var gathers = q.variables.Values.OfType<QuestGatherTracker>().ToList();
						foreach (var gather in gathers)
						{
							Game.Instance.player.inventory.Remove(gather.type, gather.required);
						}
					};
					break;
				case QuestEffectTypeCustom.GetCharacterCreationReward:
					// Empty body, but being non-null it keeps this type out of the
					// unsupported-type error below.
					func = q => {
					};
					break;
				case QuestEffectTypeCustom.KillPlayer:
					func = KillPlayer;
					break;
				case QuestEffectTypeCustom.CloseCharacterCreation:
					func = EncounterCharacterCreation.CloseCharacterCreation;
					break;
				case QuestEffectTypeCustom.CharacterCreationBundle1:
					func = CharacterCreationBundle1;
					break;
				case QuestEffectTypeCustom.CharacterCreationBundle2:
					func = CharacterCreationBundle2;
					break;
				case QuestEffectTypeCustom.CharacterCreationBundle3:
					func = CharacterCreationBundle3;
					break;
				case QuestEffectTypeCustom.FinishQuest:
					func = FinishQuest;
					break;
				case QuestEffectTypeCustom.GoblinEncounterTriggered:
					func = SetGoblinEncounterFlag;
					break;
				case QuestEffectTypeCustom.ReacquireQuest:
					func = ReacquireQuest;
					break;
				default:
					func = null;
					break;
			}

			// Checked after both switches, so None returns quietly instead of being logged as
			// unsupported.
			if (type == QuestEffectTypeCustom.None)
			{
				return;
			}

			// Reached only for types that neither switch maps.
			if (innerEffect == null && func == null)
			{
				DLogger.Error(740, $"QuestEffectCustom tried to use unsupported QuestEffectTypeCustom {type}");
				return;
			}
			// If both were set, the method would run before the inner effect; the shown mappings
			// never overlap.
			if (func != null)
			{
				func(quest);
			}
			if (innerEffect != null)
			{
				innerEffect.Execute(quest);
			}
		}
		private void FinishQuest(Quest quest)
		{
			QuestSystem.Instance.CompleteQuest(quest);
		}

		/// <summary>
		/// Starter bundle: one-handed sword, pickaxe, camp, trail rations and 240 gold.
		/// </summary>
		private void CharacterCreationBundle1(Quest quest)
		{
			Game.Instance.player.inventory.Add(Weapon.CreateWeapon(utility.random, WeaponType.Sword1H, 0, false, false));
			Game.Instance.player.inventory.Add(Gear.CreateGear(Gear.GearType.Pickaxe));
			Game.Instance.player.inventory.Add(new ItemCamp());
			Game.Instance.player.inventory.Add(new TrailRations());
			Game.Instance.player.inventory.AddGold(240);
		}

		/// <summary>
		/// Starter bundle: axe, lockpick, antidote, torch and 280 gold.
		/// </summary>
		private void CharacterCreationBundle2(Quest quest)
		{
			Game.Instance.player.inventory.Add(Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, false));
			Game.Instance.player.inventory.Add(Gear.CreateGear(Gear.GearType.Lockpick));
			Game.Instance.player.inventory.Add(new Antidote());
			Game.Instance.player.inventory.Add(Gear.CreateGear(Gear.GearType.Torch));
			Game.Instance.player.inventory.AddGold(280);
		}

		/// <summary>
		/// Starter bundle: bow, axe, bandage and 200 gold.
		/// </summary>
		private void CharacterCreationBundle3(Quest quest)
		{
			Game.Instance.player.inventory.Add(Weapon.CreateWeapon(utility.random, WeaponType.Bow, 0, false, false));
			Game.Instance.player.inventory.Add(Weapon.CreateWeapon(utility.random, WeaponType.Axe, 0, false, false));
			Game.Instance.player.inventory.Add(new Bandage());
			Game.Instance.player.inventory.AddGold(200);
		}


		/// <summary>
		/// Adds the flag string to the quest's flags.
		/// </summary>
		private void SetGoblinEncounterFlag(Quest quest)
		{
			quest.questFlags.Add("GoblinEncounterTriggered");
		}

		/// <summary>
		/// Only clears the abandoned mark; quest progress is left as it is.
		/// </summary>
		private void ReacquireQuest(Quest quest)
		{
			QuestSystem.Instance.abandonedQuests.Remove(quest.guid);
		}

		/// <summary>
		/// Puts a quest character into a building of type BUILDING in their hometown, completing
		/// the quest instead when the variable is missing or the character has died. A missing
		/// building is handled in steps: build the town's buildings if it has none, then
		/// force-build a new BUILDING, and log and return if it is still absent. With makeOwner,
		/// the first JOB slot makes the character owner and worker and removes that opening.
		/// Finally the building ignores minimum requirements and is made indestructible.
		/// </summary>
		[Obsolete("Will we ever need this again? And if we do, do we trust the logic to still hold? - Dana")]
		public void PlaceCharacter<BUILDING, JOB>(Quest quest, string variableName, bool makeOwner = false, List<string> findableLines = null) where BUILDING : Building, new() where JOB : Job
		{
			var character = quest.GetVariable<Character>(variableName);
			if (character != null)
			{
				// Set before the death check, so a dead character is still marked.
				character.questNPC = true;
			}

			if (character == null || character.HasDied())
			{
				QuestSystem.Instance.CompleteQuest(quest);
				return;
			}

			var building = character.Hometown.GetBuildingByType<BUILDING>();
			if (building == null)
			{
				if (character.Hometown.Buildings.None())
				{
					character.Hometown.BuildBuildings();
				}

				building = character.Hometown.GetBuildingByType<BUILDING>();
				if (building == null)
				{
					var newBuilding = new BUILDING();
					character.Hometown.ForceBuildBuilding(newBuilding, character.Hometown);
					building = character.Hometown.GetBuildingByType<BUILDING>();
					if (building == null)
					{
						DLogger.Error(741, $"Unable to place {variableName} in building ({typeof(BUILDING)}) in town ({character.Hometown}).", ProcessTag.EncounterBard);
						return;
					}
				}
			}

			if (makeOwner)
			{
				var openPosition = building.jobs.OfType<JOB>().FirstOrDefault();
				if (openPosition != null)
				{
					building.AssignOwner(character);
					building.AssignWorker(openPosition, character);
					// Removes only the opening whose job is this exact slot, compared by
					// reference.
					building.RemoveAll<JobOpening>(Facts.jobOpenings, x => ReferenceEquals(x.job, openPosition));
				}
			}

			building.CharacterVisit(utility.random, character, "", SceneSetup.None, true);
			building.ignoreMinimumRequirements = true;
			building.indestructible = true;
		}

		/// <summary>
		/// Adds a flat 1000 XP to each school returned by GetSpellSchools.
		/// </summary>
		private void Gain1000XPInAllSchools(Quest quest)
		{
			foreach (var school in Game.Instance.GetSpellSchools())
			{
				Game.Instance.player.statExp.Add(school, 1000f, false);
			}
		}

		/// <summary>
		/// Adds 1000 XP to one school picked at random.
		/// </summary>
		private void Gain1000XPInRandomSchool(Quest quest)
		{
			var school = Game.Instance.GetSpellSchools().ChooseOne();
			Game.Instance.player.statExp.Add(school, 1000f, false);
		}

		private void KillPlayer(Quest quest)
		{
			// HP is set to zero before ProcessDeath runs with the death message and memory type.
			Game.Instance.player.HP = 0f;
			Game.Instance.player.ProcessDeath("Leaving the world to suffer without your help has finally caught up with you. You have died due to unknown magical reasons.", MemoryType.Death);
		}
	}
}
