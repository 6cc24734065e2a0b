/*
 * Holds the data for an encounter. An EncounterJSON owns its stages, each stage owns menu items,
 * and menu items point back at stages by integer id through parentStage, nextStageSuccess and
 * nextStageFailure rather than by reference. Stages carry entry and exit effects. Menu items carry
 * prerequisites, success and failure effects, and an optional skill or spell check.
 * EncounterConstants supplies the fixed choice lists, each headed by a "None" entry.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage.Bard.Shared
{
	public class EncounterJSON
	{
		public string title;
		public string text;
		public bool isParchmentClean;
		public bool isBackgroundDark;
		public string defaultImage;
		public string defaultFileNameWithExtension;
		public TerrainType terrain;
		public int x;
		public int y;

		/// <summary>
		/// -1 is the default until an id is assigned; stages and menu items start the same way.
		/// </summary>
		public int id = -1;
		public List<EncounterStageJSON> stages = new List<EncounterStageJSON>();
		public bool shouldFinishOnClose = true;
		public EncounterType type = EncounterType.Travel;
		public List<string> tags = new List<string>();
	}
	
	public class EncounterStageJSON
	{
		public string name;
		public string title;
		public string text;
		public string image = "";
		public string imageWithExtension;
		public int id =-1;

		public List<QuestEffectJSON> stageEnterQuestEffects = new List<QuestEffectJSON>();
		public List<QuestEffectJSON> stageExitQuestEffects = new List<QuestEffectJSON>();
		public List<EncounterMenuItemJSON> menuItems = new List<EncounterMenuItemJSON>();
	}
	
	public class EncounterMenuItemJSON
	{
		public string text;
		public string tooltip;
		public string tooltipFailure;
		public bool isRepeatable;
		public int id = -1;
		/// <summary>
		/// These are ids, so they must equal some EncounterStageJSON.id to resolve; -1 is the
		/// unassigned default.
		/// </summary>
		public int parentStage = -1;
		public int nextStageSuccess = -1;
		public int nextStageFailure = -1;

		public List<QuestConditionJSON> prerequisites = new List<QuestConditionJSON>();
		public List<QuestEffectJSON> effectsSuccess = new List<QuestEffectJSON>();
		public List<QuestEffectJSON> effectsFailure = new List<QuestEffectJSON>();
		public SkillCheckJSON skillCheck;

		public bool doSpellCheck = false;
		public string spellName = "";
	}

	public class EncounterConstants
	{
		public static List<string> availableSpellsInBard = new List<string>()
		{
			"None", 
			"Acid Blast", 
			"Air Pocket",
			"Arcane Insight", 
			"Arcane Shield", 
			"Cold Snap",
			"Daggerfall",
			"Dispel Magic",
			"Earth Grasp", 
			"Fireball",
			"Flame Shield", 
			"Force Push",
			"Frostbite",
			"Ice Lance",
			"Ice Shield",
			"Ignite",
			"Light",
			"Lightning Bolt",
			"Magic Missile",
			"Web"
		};
		public static List<string> availableItemsForBard = new List<string>()
		{
			"None", 
			"antidote",
			"bandages",
			"caltrops",
			"camp",
			"lockpick",
			"pickaxe", 
			"ten foot pole",
			"torches",
			"trail rations", 
			"work axe",
			"bow",
			"combat axe",
			"dagger",
			"mace",
			"sword"
		};
		/// <summary>
		/// Effect form types offered for encounters; any QuestEffectFormType not listed here is not
		/// offered.
		/// </summary>
		public static List<QuestEffectFormType> availableQuestEffectForms = new List<QuestEffectFormType>()
		{
			QuestEffectFormType.CustomQuestEffect,
			QuestEffectFormType.GainGold,
			QuestEffectFormType.LearnSpell,
			QuestEffectFormType.IncreaseStat,
			QuestEffectFormType.GainSchoolXP,
			QuestEffectFormType.GainItem
		};
		/// <summary>
		/// Both defaults return the first entry, "None", so that entry must stay first when the
		/// lists are edited.
		/// </summary>
		public static string DefaultSpell => availableSpellsInBard.First();
		public static string DefaultItem => availableItemsForBard.First();
	}
	
	
}
