/*
 * Holds a quest's design data and its live state: which phase is active, the named variables the
 * quest's text and conditions read, and an optional due date. InitializeQuestVariables must run
 * before the quest is played; it fills the variables from factories and presets in a fixed
 * priority order. Phase movement goes through MoveToPhase, which calls exit on the old phase and
 * then enter on the new one. The quest-log helpers read the resolved current phase and the
 * variables to build descriptions. Saving flattens the live state into a nested QuestDataRow.
 * Loading clones the quest's design by guid, then FillReference restores references and migrates
 * old kill-tracker variables.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Archmage.Bard.Shared;
using Defiance;
using Defiance.SaveSystem;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Archmage
{
	public class Quest : ITextGenContext, ISaveable
	{
		public string title;
		public string guid;
		public string startingPhase;
		public QuestPrompt initialPrompt;
		public QuestPromptTimeExtension extensionPrompt;
		public bool repeatable = false;
		public WorldTime questDuration;
		public WorldTime questDurationExtension;
		public int questDurationExtensionChance = 0;
		public List<QuestPhase> phases = new List<QuestPhase>();

		// Tags are only used as QuestRequirements; Handle removing one-time use tags manually.
		public List<string> tags = new List<string>();
		public List<QuestEffect> successEffects = new List<QuestEffect>();
		public List<QuestEffect> failureEffects = new List<QuestEffect>();
		public List<ulong> untriggerableTriggers = new List<ulong>();
		public List<QuestAddendum> availableQuestAddendums = new List<QuestAddendum>();
		public List<QuestVariableFactory> variableFactories = new List<QuestVariableFactory>();
		public Dictionary<string, object> variables = new Dictionary<string, object>();
		public Dictionary<string, object> presetVariables = new Dictionary<string, object>();
		public QuestSource source;
		public Character questGiver;
		public JobType questGiverJob;
		public string currentPhase;
		public bool questCompleted = false;
		public List<string> questFlags = new List<string>();
		public WorldDate started;
		public WorldDate dueDate;
		public QuestJSON json;
		public bool initialized = false;

		#region Locational Data

		/// <summary>
		/// Empty when there is no due date. Otherwise it is the remaining time in its largest unit,
		/// or "Expired" once the date has passed, followed by a newline and the due date itself.
		/// </summary>
		public string TimeRemaining
		{
			get
			{
				if (dueDate == null)
				{
					return "";
				}
				string toRet = "";
				if (dueDate > Game.Instance.Now)
					toRet = TimeUIText.GetAgeInLargestTimeUnit(dueDate - Game.Instance.Now, false);
				else
				{
					toRet = "Expired";
				}

				toRet = toRet + "\n" + dueDate.ToString();
				return toRet;
			}
		}

		public string extensionDuration
		{
			get
			{
				// Null when the quest has no extension duration.
				return questDurationExtension?.GetTimeInLargest();
			}
		}

		/// <summary>
		/// Resolves the phase from the stored name, trying each phase in list order. A phase
		/// matches on an exact name, or when both names are equal after the regex strips dotted
		/// suffixes inside brackets. For example, "[Quest Giver.name]" reduces to "[Quest Giver]".
		/// Null when no phase name is set or nothing matches.
		/// </summary>
		public QuestPhase CurrentPhase
		{
			get
			{
				if (currentPhase == null)
				{
					return null;
				}

				Regex argRegex = new("(\\[[^\\.]+)(\\.[^\\]]+)+(\\])");
				for (int i = 0; i < phases.Count; i++)
				{
					QuestPhase phase = phases[i];
					if (phase.name == currentPhase)
					{
						return phase;
					}

					if (argRegex.Replace(currentPhase, "$1$3") == argRegex.Replace(phase.name, "$1$3"))
					{
						Debug.Log($"Matching phase found is ({i}) \"{phase.name}\"");
						return phase;
					}
				}
				return null;
			}
			set
			{
				// A phase with an empty name leaves currentPhase unchanged.
				if (value.name != "")
				{
					currentPhase = value.name;
				}
			}
		}

		/// <summary>
		/// Exact name match only, unlike CurrentPhase, which also accepts bracket-normalized names;
		/// null when no phase has that name.
		/// </summary>
		public QuestPhase GetPhase(string name)
		{
			return phases.Where(x => x.name == name).FirstOrDefault();
		}

		public void MoveToPhase(QuestPhase next)
		{
			if (next == null)
			{
				DLogger.Error(TweakersWeaknesses.PHASE_CANNOT_BE_NULL, "Tried to move to a nonexistent Quest Phase.", ProcessTag.Quests);
				return;
			}

			// OnExit runs before the name changes so CurrentPhase still resolves the old phase;
			// OnEnter runs after, so the new phase sees itself as current.
			CurrentPhase?.OnExit(this);
			currentPhase = next.name;
			next.OnEnter(this);
		}

		public void OnQuestCompleted()
		{
			// Clearing the due date makes CheckExpired do nothing, and resetting to the starting
			// phase leaves the quest ready for another run.
			questCompleted = true;
			dueDate = null;

			currentPhase = startingPhase;
		}

		/// <summary>
		/// Starts from the current phase's log description, or "???" when no phase resolves, and
		/// appends one line break for each addendum that lists the current phase's name.
		/// </summary>
		public string GetLogEntry()
		{
			StringBuilder sb = new StringBuilder();
			string description = CurrentPhase?.QuestLogDescription ?? "???";

			sb.Append(description);

			foreach (var questAddendum in availableQuestAddendums)
			{
				// Addendums are matched only when the current phase resolves.
				if (CurrentPhase != null && questAddendum.associatedQuestPhases.Contains(CurrentPhase.name))
				{
					sb.AppendLine();
				}
			}

			return $"{sb}";
		}

		public override string ToString()
		{
			// This form appears in error messages such as the one in InitializeQuestVariables.
			return "Quest_" + title + "_" + guid;
		}

		/// <summary>
		/// Gets the list of characters the giver needs to talk to next
		/// </summary>
		/// <returns>Tuple with NleQuestGiver and List of involved NPCs</returns>
		public (Character NleQuestGiver, List<Character> NpcList) GetCurrentInvolvedNPCs()
		{
			Character QGiver = GetVariable<Character>("Quest Giver");
			// Walks every option prerequisite of the current phase's prompts, keeps the
			// talk-to-NPC conditions, and resolves their variable names to characters, dropping
			// nulls and duplicates. The list is empty when no phase resolves.
			var NpList = CurrentPhase?.prompts
				.SelectMany(x => x.options)
				.SelectMany(x => x.prerequisites)
				.OfType<ConditionIsTalkingToNPC>()
				.Select(x => GetVariable<Character>(x.npcVariable))
				.Where(x => x != null)
				.Distinct()
				.ToList() ?? new List<Character>();
			return (QGiver, NpList);
		}


		/// <summary>
		/// Builds one "name: hometown" line per involved NPC and records both the person and the
		/// place with the knowledge manager as it goes. When there are none, it falls back to the
		/// quest giver's line, or an empty string if there is no giver either.
		/// </summary>
		public string GetLocationDescription()
		{
			string desc = "";
			var (npcQuestGiver, npcList) = GetCurrentInvolvedNPCs();
			foreach (var NpcSubject in npcList)
			{
				desc = desc + NpcSubject.name + ": " + NpcSubject.Hometown.name + "\n";

				Game.Instance.subjectKnowledgeManager.LearnKeyword(NpcSubject.FullName, SubjectCategory.Person, NpcSubject.characterId);
				Game.Instance.subjectKnowledgeManager.LearnKeyword(NpcSubject.Hometown.name, SubjectCategory.Place, (int)NpcSubject.Hometown.id);
			}
			desc = desc.Trim();

			if (string.IsNullOrWhiteSpace(desc) && npcQuestGiver != null)
			{
				desc = npcQuestGiver.name + ": " + npcQuestGiver.Hometown.name;
			}

			return desc;
		}

		public string GetLocationDescription(QuestLogLocationDescription locationDescriptionType, Location from, Location to)
		{
			string direction = "";
			// Returns an empty string when the current phase names no location variable.
			if (CurrentPhase.locationVariableName == null)
				return direction;

			float distance = Game.Instance.world.DistanceInHexs(from, to);
			string distanceDirection = Game.Instance.world.GetDirectionBetweenHexs(from, to);
			switch (locationDescriptionType)
			{
				case QuestLogLocationDescription.Direction:
					if (distance > 0)
					{
						// For example, a distance of 3 and a direction of "North" gives "3 hexes
						// north".
						direction = $"{distance} hexes {distanceDirection.ToLower()}";
					}
					else
					{
						direction = "Close by";
					}
					break;
				case QuestLogLocationDescription.Name:
					direction = CurrentPhase.QuestLocation.name;
					break;
				case QuestLogLocationDescription.NameAndDirection:
					direction = CurrentPhase.QuestLocation.name;
					if (distance > 0)
					{
						direction += $": {distance} hexes {distanceDirection.ToLower()}";
					}
					else
					{
						direction += ": Close by";
					}
					break;
				case QuestLogLocationDescription.None:
				default:
					break;
			}

			return direction;
		}

		#endregion

		#region Prompts
		public List<QuestPrompt> CurrentPrompts
		{
			get
			{
				// Before any phase resolves, the initial prompt is offered alone.
				return CurrentPhase?.prompts ?? new List<QuestPrompt>() {initialPrompt};
			}
		}

		#endregion

		#region Data Manipulation

		/// <summary>
		/// Returns the type's default when the name is absent. Otherwise the stored object is cast
		/// to T, which throws InvalidCastException on a type mismatch.
		/// </summary>
		public T GetVariable<T>(string name)
		{
			if (!variables.ContainsKey(name))
			{
				return default(T);
			}
			// This major jenk handles the case where something gets serialized as an int and cast back to long.
			// Then the quest expects an int and dies with an invalid cast exception.
			if (typeof(T) == typeof(int))
			{
				// Int requests are converted rather than cast, so a stored long 5 comes back as
				// int 5; a value outside the int range throws OverflowException.
				return (T)(object)Convert.ToInt32(variables[name]);
			}
			return (T)variables[name];
		}

		public bool InitializeQuestVariables(Character questGiver)
		{
			// Both are cleared up front so any early return leaves the quest marked uninitialized
			// and without a giver.
			initialized = false;
			this.questGiver = null;
			if (guid == "" || initialPrompt == null)
			{
				DLogger.Error(TweakersWeaknesses.INSUFFICIENT_QUEST_DATA,
					$"The quest {this} has insufficient data filled in to run correctly in-game.", ProcessTag.Quests);
				return false;
			}

			// Set before the factories run so they can read the giver through this quest.
			this.questGiver = questGiver;
			variables.Clear();
			// Make sure the Quest Giver and Quest Giver Town always get set first
			// Helps ensure the cloned quests have the correct variables in them
			// without overriding cached data, especially useful for player created quests
			variableFactories.Sort(SortVariableFactoriesForInitialization);

			foreach (var variableFactory in variableFactories)
			{
				// A null result aborts initialization and leaves the variables partly filled.
				// Dictionary.Add throws if two factories share a variable name.
				var newVar = variableFactory.Create(this);
				if (newVar == null)
				{
					return false;
				}

				variables.Add(variableFactory.variableName, newVar);
			}

			foreach (var (name, var) in presetVariables)
			{
				// A preset gather tracker whose required resources are not nearby rejects the
				// whole quest. A preset name that repeats a factory name makes Add throw.
				if (var is QuestGatherTracker qgt && !qgt.AreRequiredResourcesNearby())
				{
					return false;
				}
				variables.Add(name, var);
			}

			initialized = true;
			return true;
		}

		/// <summary>
		/// Sorting helper to order quest variable factories. Enforces certain variables to come first
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private static int SortVariableFactoriesForInitialization(QuestVariableFactory x, QuestVariableFactory y)
		{
			// Always force Quest Giver and Quest Giver Town to be first
			// Quest Giver may be null however and other variables will handle the null quest
			if (x.variableName == "Quest Giver")
			{
				// List.Sort is not stable, so factories that compare as 0 may come out in any
				// relative order.
				return -1;
			}

			if (y.variableName == "Quest Giver")
			{
				return 1;
			}

			if (x.variableName == "Quest Giver Town")
			{
				return -1;
			}

			if (y.variableName == "Quest Giver Town")
			{
				return 1;
			}

			// Special care needs to be given to special variables
			if (x is QuestVariableFromFactoryPool p1 && y is QuestVariableFromFactoryPool p2)
			{
				// Give priority to variables that use QuestVariableFactoryPoolLocation so that
				// Character pools can find a proper home setting based on the location being 
				// created here
				if (p1.factoryPool is QuestVariableFactoryPoolLocation)
				{
					return -1;
				}

				if (p2.factoryPool is QuestVariableFactoryPoolLocation)
				{
					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Checks only the factory-created variables. Each must exist, and any character must be
		/// alive and any town not destroyed. Preset variables are not checked.
		/// </summary>
		public bool QuestVariablesAreValid()
		{
			foreach (var variableFactory in variableFactories)
			{
				var key = variableFactory.variableName;

				if (!variables.ContainsKey(key))
				{
					return false;
				}

				var questVariable = variables[key];
				// NPC died or left the opportunity area
				if (questVariable is Character c && !c.IsAlive)
				{
					return false;
				}

				// Destroyed town
				if (questVariable is Town t && t.isDestroyed)
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		public QuestContext GetContext(object self = null) => new QuestContext(this, self);
		public List<string> ContextTags => new List<string>() { "quest" };

		/// <summary>
		/// Sets the due date for the quest, based on the defined time from the quest data
		/// </summary>
		public void SetDueDate()
		{
			// The due date is set only when the duration is positive in hours. A null duration
			// makes the lifted comparison false, so an earlier due date stays as it is.
			if(questDuration?.GetTime(TimeType.Hours) > 0)
			{
				dueDate = Game.Instance.Now.AddTime(questDuration);
			}
		}

		/// <summary>
		/// Fails the quest if we expired
		/// </summary>
		public void CheckExpired()
		{
			if (dueDate == null)
				return;
			// Due counts as reached at the exact due time as well, and the failure itself is
			// handled by QuestSystem.
			if (Game.Instance.Now >= dueDate)
				QuestSystem.Instance.FailQuest(this);
		}

		/// <summary>
		/// Does this quest advance the player to the correct techtree tier?
		/// </summary>
		/// <returns></returns>
		public bool IsRequiredQuest()
		{
			// Any tag equal to "starter" or "character-creation" qualifies.
			return tags.Any(tag => tag.IsOneOf("starter", "character-creation"));
		}

		public bool IsJobSkillQuest()
		{
			return tags.Contains("skill");
		}

        #region ISaveable stuff

        [RunAfterLoading]
        public void RunAfterLoading()
        {
	        // Throws on every call, so the save system must not reach this hook for a Quest.
	        throw new Exception("Tried to load design data?!");
        }

        public virtual ulong CreateDataRow()
		{
			// A quest reached through several references is written once, and later calls reuse
			// the id assigned on the first visit.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			QuestDataRow row = new QuestDataRow();
			//fill basic strucure of the row
			GameSaveSystem.SaveRow(row, this);

			// Quest-specific fields are written after the base row, and their nested CreateDataRow
			// calls save the referenced objects.
			row.SetBaseQuestRow(this);

			return row.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			QuestDataRow typedRow = row as QuestDataRow;

			// Ids of 0, written for null references, are resolved through GetById like any other
			// id.
			questGiver = GameSaveSystem.GetById(typedRow.questGiver) as Character;

			source = GameSaveSystem.GetById(typedRow.source) as QuestSource;

			started = GameSaveSystem.GetById(typedRow.started) as WorldDate;

			dueDate = GameSaveSystem.GetById(typedRow.dueDate) as WorldDate;

			variables = new Dictionary<string, object>();
			// Rows without variable keys leave the variables empty and skip both migrations below.
			if(typedRow.variableKeys == null)
			{
				return;
			}

			for (int i=0;i< typedRow.variableKeys.Count;i++)
			{
				if (typedRow.valueIsReference[i])
				{
					// The stored id must be a boxed long at this point; it is unboxed as long and
					// then converted to ulong.
					ISaveable savedThing = GameSaveSystem.GetById((ulong)(long) typedRow.variableValues[i]);
					variables.Add(typedRow.variableKeys[i], savedThing);
				}
				else
				{
					variables.Add(typedRow.variableKeys[i], typedRow.variableValues[i]);
				}
			}

			// Sandbox to test backwards compatibility behaviors
			if (this.guid == "96c88da483ff44cda2a65d580d2698de")
			{
				// Convert to variables
				foreach (var variable in json.scriptVariables)
				{
					// Script variables are keyed by their upper-cased names. Missing ones get
					// their default value converted to the type named in the data.
					string key = variable.name.ToUpper();
					if (!variables.ContainsKey(key))
					{
						object value = Convert.ChangeType(variable.defaultValue, Type.GetType(variable.type));
						variables.Add(key, value);
					}
				}
			}

			// Convert QuestKillTracker into individual variables
			var convertTheseTracker = variables.Values.OfType<QuestKillTracker>().ToList();
			if (convertTheseTracker.Any())
			{
				// With more than one tracker, an error is logged and all trackers stay in place
				// unconverted.
				if (convertTheseTracker.Count > 1)
				{
					DLogger.Error(TweakersWeaknesses.QUEST_KILL_TRACKER_REFACTOR_TOO_COMPLEX,
						$"Unable to migrate { title }. Has too many trackers. GUID: { guid }", ProcessTag.DataMigration);
					return;
				}

				// Convert
				var killTracker = convertTheseTracker[0];
				foreach (var variable in json.scriptVariables)
				{
					string key = variable.name.ToUpper();
					// A name containing "KILLS" takes the tracker's current count, and one
					// containing "KILLGOAL" takes its declared default. Names that already exist
					// are kept.
					if (key.Contains("KILLS"))
					{
						if (!variables.ContainsKey(key))
						{
							variables.Add(key, killTracker.current);
						}
					}
					else if (key.Contains("KILLGOAL"))
					{
						if (!variables.ContainsKey(key))
						{
							// Load default value
							object value = Convert.ChangeType(variable.defaultValue, Type.GetType(variable.type));
							variables.Add(key, value);
						}
					}
				}

				// Remove the old one
				var keyToRemove = variables.Where(x => x.Value == killTracker).Select(x => x.Key).First();
				variables.Remove(keyToRemove);
			}
		}

		/// <summary>
		/// Flat save form of a quest. References are stored as ids, and the variables as three
		/// parallel lists that share one index per entry.
		/// </summary>
		public class QuestDataRow : BaseDataRow
		{
			public string guid;
			public string currentPhase;
			public bool questCompleted;
			public ulong questGiver;
			public ulong source;
			public ulong started;
			public ulong dueDate;
			public List<ulong> untriggerableTriggers = new List<ulong>();
			public List<string> questFlags = new List<string>();

			public List<string> variableKeys;
			public List<object> variableValues;
			public List<bool> valueIsReference;
			public bool initialized;

			public QuestDataRow() : base()
			{
				// Every row receives a fresh id on construction, and rowType records the concrete
				// row class.
				id = GameSaveSystem.GetNextId();
				rowType = typeof(QuestDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// A guid with no matching design yields a placeholder quest titled "disabled "
				// plus the guid, which has no phases.
				Quest quest = QuestSystem.GetCloneQuestByGUID(guid);
				if (quest == null)
				{
					return new Quest { title = "disabled " + guid };
				}

				SetBaseQuest(quest);

				return quest;
			}

			/// <summary>
			/// Copies only plain fields; references and variables are restored later in
			/// FillReference. The lists are assigned, so the quest and the row share the same list
			/// objects.
			/// </summary>
			public virtual void SetBaseQuest(Quest quest)
			{
				quest.currentPhase = currentPhase;
				quest.questCompleted = questCompleted;
				quest.untriggerableTriggers = untriggerableTriggers;
				quest.questFlags = questFlags;
				quest.initialized = initialized;
			}

			public virtual void SetBaseQuestRow(Quest quest)
			{
				guid = quest.guid;
				currentPhase = quest.currentPhase;
				questCompleted = quest.questCompleted;
				// A null reference is stored as id 0.
				questGiver = quest.questGiver != null ? quest.questGiver.CreateDataRow() : 0;
				source = quest.source != null ? quest.source.CreateDataRow() : 0;
				started = quest.started != null ? quest.started.CreateDataRow() : 0;
				dueDate = quest.dueDate != null ? quest.dueDate.CreateDataRow() : 0;

				untriggerableTriggers = quest.untriggerableTriggers;
				questFlags = quest.questFlags;
				initialized = quest.initialized;

				variableKeys = new List<string>();
				variableValues = new List<object>();
				valueIsReference = new List<bool>();
				if (quest.variables == null)
					return;
				foreach (var (name, var) in quest.variables)
				{
					variableKeys.Add(name);
					// Saveable values are stored as their row id with the reference flag set. Any
					// other value is stored as-is with the flag cleared.
					if (var is ISaveable savedThing)
					{
						valueIsReference.Add(true);
						variableValues.Add(savedThing != null ? savedThing.CreateDataRow() : 0L);
					}
					else
					{
						valueIsReference.Add(false);
						variableValues.Add(var);
					}
				}
			}
		}
		#endregion
	}

    /// <summary>
    /// Carries addendum text and the phase names it applies to; GetLogEntry matches those names
    /// against the current phase.
    /// </summary>
    public class QuestAddendum
    {
	    private string addendumText;

	    public List<string> associatedQuestPhases = new();

	    public QuestAddendum(string addedText = "")
	    {
		    addendumText = addedText;
	    }
    }
}
