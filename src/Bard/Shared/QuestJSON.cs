/*
 * Defines the quest data model. A QuestJSON holds phases, prompts, variables, effects and
 * conditions. Dialogue options link to QuestDialogueJSON nodes, which hold further options, so
 * dialogue forms a graph of object references. Effects and conditions keep their arguments in one
 * untyped parameters list, which is read and written through ParameterizableJSON.Get and Set at
 * positions named in EffectParameters and ConditionParameters. Every element derives from
 * ElementJSON and carries a bardID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage.Bard.Shared
{
	public class QuestFileHeader
	{
		public float versionNumber;
		public bool isArchmageCompatible;
	}
	 
	public class QuestJSON : ElementJSON
	{
		public string guid;
		public bool enabled;
		public bool repeatable;
		public string title = "Example1";
		public List<string> tags = new List<string>();
		public List<QuestPhaseJSON> questPhases = new List<QuestPhaseJSON>();
		public string startingPhase;
		public QuestPromptJSON initialPrompt;

		public List<QuestEffectJSON> successEffects = new List<QuestEffectJSON>();
		public List<QuestEffectJSON> failureEffects = new List<QuestEffectJSON>();
		public List<QuestVariableJSON> variables = new List<QuestVariableJSON>();
		public List<RequirementItem> inventoryChecks = new List<RequirementItem>();
		public List<ScriptVariable> scriptVariables = new List<ScriptVariable>();
		public List<EventVariableSubscription> subscriptions = new List<EventVariableSubscription>();
		public List<QuestConditionJSON> prerequisites = new List<QuestConditionJSON>();

		public bool noDuration;
		public int durationAmount;
		public string durationType;
		public QuestPromptJSON extensionPrompt;
		public int extensionChance;
		public int extensionDuration;
		public string extensionDurationType;
		
		public int questNodeX;
		public int questNodeY;

		public QuestHeader prerequisiteQuestCompletion;
		
		/// <summary>
		/// Clears only initialPrompt; phases, effects, variables and all other fields keep their
		/// values.
		/// </summary>
		public void Reset()
		{
			initialPrompt = null;
		}

		/// <summary>
		/// Skips a phase that is already in the list. QuestPhaseJSON does not override Equals, so
		/// this compares references, and two separate phases with the same name are both kept.
		/// </summary>
		public void AddQuestPhase(QuestPhaseJSON phase)
		{
			if(questPhases.Contains(phase))
				return;
			questPhases.Add(phase);
		}
	}
	
	/// <summary>
	/// Base for all quest variables. Subclasses that do not override GetOverview (place, town, hex
	/// location and thing) report "Unimplemented".
	/// </summary>
	public class QuestVariableJSON : ElementJSON
	{
		public string variableName;
		public bool canGenerateNew;
		public List<string> modifications = new List<string>();
		public List<string> requirements = new List<string>();

		public virtual string GetOverview()
		{
			return "Unimplemented";
		}
	}
	
	public class QuestPersonVariableJSON : QuestVariableJSON
	{
		public PersonPool type;
		public GenderToggle gender;
		public AgeToggle age;
		public WealthToggle wealth;
		public BloodToggle blood;
		public JobType jobType;
		public TownToggle town = TownToggle.Same;
		public string townVariable = "Quest Giver Town";
		public string imagePath = "default.png";

		/// <summary>
		/// Builds an 'about' list from type and job and an 'attributes' list from gender, age,
		/// wealth and blood, skipping every Any value. If 'about' is empty, only the attributes are
		/// returned; otherwise both are returned, joined by a newline. Example: type Any, job Any
		/// and a set gender give just the gender list; with the job also set, the result is the
		/// job, a newline, then the gender.
		/// </summary>
		public override string GetOverview()
		{
			List<String> about = new List<string>();
			if (type != PersonPool.Any)
				about.Add(type.ToString());
			if (jobType != JobType.Any)
				about.Add(jobType.ToString());

			List<String> attributes = new List<string>();
			if(gender != GenderToggle.Any)
				attributes.Add(gender.ToString());
			if(age != AgeToggle.Any)
				attributes.Add(age.ToString());
			if(wealth != WealthToggle.Any)
				attributes.Add(wealth.ToString());
			if(blood != BloodToggle.Any)
				attributes.Add(blood.ToString());

			if (about.Count == 0)
				return attributes.ToStringList();
			else
				return about.ToStringList() + "\n" + attributes.ToStringList();
		}
	}
	
	public class QuestPlayerVariableJSON : QuestPersonVariableJSON
	{
		/// <summary>
		/// Fixes variableName to "Player", and GetOverview below returns an empty string, so the
		/// player has no summary text.
		/// </summary>
		public QuestPlayerVariableJSON()
		{
			variableName = "Player";
		}

		public override string GetOverview()
		{
			return "";
		}
	}
	
	public class QuestGiverVariableJSON : QuestPersonVariableJSON
	{
		/// <summary>
		/// Fixes variableName to "Giver"; the overview is inherited from the person variable.
		/// </summary>
		public QuestGiverVariableJSON()
		{
			variableName = "Giver";
		}
	}
	
	public class QuestPlaceVariableJSON : QuestVariableJSON
	{
		public LocationPool type;
		public bool isQuestGiverLocation;
	}
	
	public class QuestTownVariableJSON : QuestPlaceVariableJSON
	{
		public TownToggle townDistance;
		public bool allowDistanceFallback;
		public TownPopulation populationSize;
		public TownTheme requiredTownTheme;
		public List<BuildingType> requiredBuildings = new List<BuildingType>();
	}
	
	public class QuestHexLocationVariableJSON : QuestPlaceVariableJSON
	{
		public TownToggle townDistance;
		public bool allowDistanceFallback;
		public BaseEnvironmentType requiredEnvironmentType;
		public List<BaseEnvironmentType> excludedEnvironmentTypes = new List<BaseEnvironmentType>();
	}
	
	public class QuestThingVariableJSON : QuestVariableJSON
	{
		public ItemPool type;
	}
	
	
	public class QuestPhaseJSON : ElementJSON
	{
		public string name = "Quest Phase";
		public int x;
		public int y;
		public List<QuestDialogueOptionJSON> prompts = new List<QuestDialogueOptionJSON>();
		public List<QuestTriggerJSON> triggers = new List<QuestTriggerJSON>();
		public List<EventVariableSubscription> subscriptions = new List<EventVariableSubscription>();
		public string questLogDescription = "";
		public string altQuestLogDescription = "";
	}
	
	public class QuestPromptJSON : ElementJSON
	{
		public List<QuestDialogueOptionJSON> options = new List<QuestDialogueOptionJSON>();
	}
	
	public class QuestDialogueOptionJSON : ElementJSON
	{
		public string text = "";
		public string altText = "";
		public List<QuestEffectJSON> effects = new List<QuestEffectJSON>();
		/// <summary>
		/// These are direct object links. When written with BardShared.GetSerializer, options that
		/// share one dialogue node come back pointing at a single instance.
		/// </summary>
		public QuestDialogueJSON next;
		public QuestDialogueJSON nextFailed;
		public List<QuestConditionJSON> prerequisites = new List<QuestConditionJSON>();
		public List<RequirementItem> inventoryChecks = new List<RequirementItem>();
		public List<ScriptCheck> scriptVariableChecks = new List<ScriptCheck>();
		public SkillCheckJSON skillCheck;
		
		/// <summary>
		/// True if any effect is AcceptQuest; QuestCancelled does the same check for FailQuest.
		/// Both rescan effects on every read.
		/// </summary>
		public bool QuestAccepted => effects.Any(x => x.type == QuestEffectType.AcceptQuest);
		public bool QuestCancelled => effects.Any(x => x.type == QuestEffectType.FailQuest);
	}
	
	public class QuestDialogueJSON : ElementJSON
	{
		public QuestPersonVariableJSON speaker;
		public Emotion emotion;
		public string text = "";
		public string altText = "";
		public List<QuestDialogueOptionJSON> options = new List<QuestDialogueOptionJSON>();
		public string script = "";
		public QuestEffectJSON questEffect;
		public int x;
		public int y;
	}
	
	public class SkillCheckJSON : ElementJSON
	{
		public Stat stat;
		public float difficulty;
		public float baseModifier;
		public bool suppressSkillUp;
		public string cardImageOverride = "";
		public bool showSkillCheck = true;
	}
	
	public class ParameterizableJSON : ElementJSON
	{
		/// <summary>
		/// Values are plain objects. After a Json.NET round trip, whole numbers come back as long
		/// and enums as numbers or names, which is why Get converts ints and parses enums.
		/// </summary>
		public List<object> parameters = new List<object>();
		/// <summary>
		/// Returns default(T) when index fails the Between check against 0 and Count - 1. A missing
		/// parameter therefore reads as 0, null or the enum's zero value instead of throwing.
		/// </summary>
		public T Get<T>(int index)
		{
			if (index.Between(0, parameters.Count - 1))
			{
				if (typeof(T) == typeof(int))
				{
					// Convert.ToInt32 accepts both the boxed int stored before saving and the long
					// Json.NET yields after loading; a direct cast from a boxed long would throw.
					return (T)(object)Convert.ToInt32(parameters[index]);
				}
				else if (typeof(T).IsEnum)
				{
					// Parsing the ToString text works whether the stored value is an enum, a name
					// string or a number; an unknown name throws.
					return (T)Enum.Parse(typeof(T), parameters[index].ToString());
				}

				// Every other type is a plain cast, so the stored object must already be a T.
				return (T)parameters[index];
			}
			
			return default(T);
		}
		/// <summary>
		/// Overwrites an index in range. Beyond the end, it pads with nulls so that value lands
		/// exactly at index. Example: with Count 1, Set(3, v) adds nulls at 1 and 2, then v at 3. A
		/// negative index changes nothing.
		/// </summary>
		public void Set<T>(int index, T value)
		{
			if (index.Between(0, parameters.Count - 1))
			{
				parameters[index] = value;
			}
			else
			{
				if (index >= parameters.Count)
				{
					for (int i = parameters.Count; i < index; i++)
						parameters.Add(null);
					
					parameters.Add(value);
				}
			}
		}
	}
	
	public class QuestEffectJSON : ParameterizableJSON
	{
		public QuestEffectType type;
		public QuestEffectFormType formType;

		/// <summary>
		/// The params array replaces the default empty list, so values sit in argument order, where
		/// the EffectParameters indices for this type read them.
		/// </summary>
		public QuestEffectJSON(QuestEffectType type, params object[] parameters)
		{
			this.type = type;
			this.parameters = parameters.ToList();
		}

		public override string ToString()
		{
			return $"{type} - {parameters.ToStringList()}";
		}
	}
	
	/// <summary>
	/// Index constants into QuestEffectJSON.parameters. Each effect type has its own layout, so the
	/// same numbers repeat across types. For example, a screen fade uses 0 to 4 for fade-in, hold
	/// and fade-out times and its two effects, while RewardGold and RewardItem use 0 and 1.
	/// </summary>
	public class  EffectParameters
	{
		public static int RelationshipNPC = 0;
		public static int RelationshipAmount = 1;
		public static int RewardGold = 0;
		public static int RewardItem = 1;
		public static int PhaseToMoveTo = 0;
		public static int DLoggerMessage = 0;
		public static int DLoggerTags = 1;
		public static int ImpactSoulEthic = 0;
		public static int ImpactSoulAmount = 1;
		public static int JobExpNPC = 0;
		public static int JobExpAmount = 1;
		public static int LogMessage = 0;
		public static int NotificationMessage = 0;
		public static int NotificationPlaySound = 1;
		public static int ReceiveRewardValue = 0;
		public static int RemovePlayerItem = 0;
		public static int RemovePlayerItemQuantity = 1;
		public static int ScreenFadeInTime = 0;
		public static int ScreenFadeHoldTime = 1;
		public static int ScreenFadeOutTime = 2;
		public static int ScreenFadeEffect = 3;
		public static int ScreenFadeOutEffect = 4;
		public static int SendLetterNpc = 0;
		public static int SendLetterMessage = 1;
		public static int ModifySourcePriorityAmount = 0;
		public static int ModifyStaminaAmount = 0;
		public static int TriggerDialogue = 0;
		public static int CustomEffectType = 0;
		public static int FindableNPC = 0;
		public static int LearnStatType = 0;
		public static int LearnStatAmount = 1;
		public static int LearnSpellName = 0;
		public static int GainItem = 0;
		public static int GainXPType = 0;
		public static int GainXPAmount = 1;
		public static int GainXPRewardType = 2;
		public static int GainXPDelay = 3;
		public static int VarInt = 0;
		public static int VarName = 1;
		public static int RemoveItemsType = 0;
		public static int RemoveItemsAmount = 1;
		public static int SpawnCombatId = 0;
		public static int SpawnTowerLocationID = 0;
		public static int SetTowerLockLocationID = 0;
		public static int SetTowerLockBool = 1;
		public static int SpawnEncounterNumber = 0;
		public static int Mod_VarName = 0;
		public static int Mod_ModifierType = 1;
		public static int Mod_Value = 2;
		public static int SelectTeacherName = 0;
		public static int Rarity = 0;
		public static int School = 1;
	}
	
	public class QuestConditionJSON : ParameterizableJSON
	{
		public QuestConditionType type;
		public QuestConditionFormType formType;

		/// <summary>
		/// Only the type is set; parameters start empty and are filled through Set at the
		/// ConditionParameters indices.
		/// </summary>
		public QuestConditionJSON(QuestConditionType type)
		{
			this.type = type;
		}
	}

	/// <summary>
	/// Index constants into QuestConditionJSON.parameters, one layout per condition type; for
	/// example, HasItemName and HasItemQuantity use 0 and 1.
	/// </summary>
	public class  ConditionParameters
	{
		public static int HasItemName = 0;
		public static int HasItemQuantity = 1;
		public static int HasItemType = 0;
		public static int HasStaminaValue = 0;
		public static int IsAtLocationName = 0;
		public static int IsTalkingToNPC = 0;
		public static int IsTimeHour = 0;
		public static int IsTimeMinute = 1;
		public static int CustomConditionType = 0;
		public static int IsCharacterAlive = 0;
		public static int IsCharacterDead = 0;
		public static int CustomConstraint = 0;
		public static int InventoryCheck = 0;
		public static int IsMenuItemSelected = 0;
		public static int IsPlayerInLocation = 0;
	}
	
	public class QuestTriggerJSON : ElementJSON
	{
		public TriggerType trigger;
		/// <summary>
		/// Unlike most lists in this model, conditions and effects have no initializer and stay
		/// null until assigned.
		/// </summary>
		public List<QuestConditionJSON> conditions;
		public List<QuestEffectJSON> effects;
		public bool isRepeatable;
	}

	public class ElementJSON
	{
		public ulong bardID;
	}
	
	public class RequirementItems
	{
		public List<RequirementItem> requirements = new List<RequirementItem>();
	}

	public class RequirementItem
	{
		public string itemType;
		public int itemQty;

		public RequirementItem() { }

		public RequirementItem(string itemType, int itemQty)
		{
			this.itemType = itemType;
			this.itemQty = itemQty;
		}
	}
	
	public class ScriptVariable
	{
		public string name;
		public string type;
		public string defaultValue;
		
		/// <summary>
		/// Defaults to an empty name, a type stored as the text of typeof(int) ("System.Int32") and
		/// a default value of "0"; the type and the value are both kept as strings.
		/// </summary>
		public ScriptVariable()
		{
			name = "";
			type = typeof(int).ToString();
			defaultValue = "0";
		}
		
		public ScriptVariable(string name, string type, string defaultValue)
		{
			this.name = name;
			this.type = type;
			this.defaultValue = defaultValue;
		}
	}
	
	public class EventVariableSubscription
	{
		public string variableName;
		public string eventName;
		public string param1;
		public string param2;
		public List<QuestConditionJSON> prerequisites = new List<QuestConditionJSON>();
		
		public EventVariableSubscription()
		{
		}
		
		public EventVariableSubscription(string variableName, string eventName, string param1 = null, string param2 =null)
		{
			this.variableName = variableName;
			this.eventName = eventName;
			this.param1 = param1;
			this.param2 = param2;
		}
	}
	
	public class ScriptCheck
	{
		public string name;
		public string operation;
		public string value;
		
		/// <summary>
		/// Neither constructor sets this, so it stays false unless assigned.
		/// </summary>
		public bool valueIsVariable;

		public ScriptCheck()
		{
		}

		public ScriptCheck(string name, string operation, string value)
		{
			this.name = name;
			this.operation = operation;
			this.value = value;
		}

		public override string ToString()
		{
			return name + " " + operation + " " + value;
		}
	}
	
	public class QuestHeader
	{
		public string fileName;
		public string guid;
		public string title;

		public QuestHeader(string fileName, string guid, string title)
		{
			this.fileName = fileName;
			this.guid = guid;
			this.title = title;
		}
	}
}
