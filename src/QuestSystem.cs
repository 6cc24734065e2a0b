/*
 * Tracks the player's quests and builds runtime quest objects from JSON resources. Templates are
 * parsed once from the Resources folder into static caches, and each request gets a fresh Quest
 * rebuilt from its stored QuestJSON. Accepted quests sit in activeQuests. Passing time, talking
 * and kills drive the triggers and subscriptions of each quest's current phase. CompleteQuest and
 * FailQuest run the quest's effects and record its guid. GetAvailableQuest chooses a quest for an
 * NPC from world and home-town quest sources, and CreateDataRow and FillReference carry the lists
 * through the game's save system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Archmage.Bard.Shared;
using Archmage.Combat;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using UnityEngine;
using Random = System.Random;

namespace Archmage 
{
	/// <summary>
	/// A single instance lives in Game.Instance.questSystem. The static helpers reach it through
	/// Instance, and ResetQuests clears that field so the next access builds a new one.
	/// </summary>
	public class QuestSystem : ISaveable
	{
		/// <summary>
		/// Creates the system lazily on first access and stores it on Game, so every caller shares
		/// one object until ResetQuests clears the field. Creating it also runs the constructor,
		/// which proposes the test and gather sources to the world.
		/// </summary>
		public static  QuestSystem Instance
		{
            get 
			{
                QuestSystem ret = Game.Instance.questSystem;
                if(ret == null)
                    ret = new QuestSystem();

                Game.Instance.questSystem = ret;
                return ret;
            }
		}
	    
		public Character        PotentialQuestGiverNPC { get; set; }
		/// <summary>
		/// Holds quests the player has accepted and not yet finished. ProcessTriggers, OnPassTime
		/// and OnKill walk this list. CompleteQuest, FailQuest and ResetQuestProgress remove from
		/// it, and FillReference rebuilds it on load.
		/// </summary>
		public List<Quest>      activeQuests           = new List<Quest>();
		/// <summary>
		/// Holds guids, not Quest objects. CompleteQuest appends without checking, so a repeatable
		/// quest completed twice appears twice; ResetQuestProgress removes every copy.
		/// </summary>
		public List<string>   completedQuests        = new List<string>();
		public List<string>   failedQuests           = new List<string>();

		public List<string>   abandonedQuests        = new List<string>();

		/// <summary>
		/// When set, GetAvailableQuest offers a copy of the quest with testQuestGUID to any NPC
		/// before every other check. MovePlayerToTestQuestLocation reads the same guid.
		/// </summary>
		public bool             hasTestQuest   = false;
		public string           testQuestGUID  = "";
		
		/// <summary>
		/// Per-conversation state. OnTalkTo replaces it, AcceptQuest flags it, and RollForQuest
		/// writes its pick into it, so a session must exist before RollForQuest runs.
		/// </summary>
		public ConversationSession session = null;

		/// <summary>
		/// Path under a Resources folder. LoadAllQuestTemplates loads every asset here and expects
		/// each one to be a TextAsset.
		/// </summary>
		public static readonly string questsFolder = "Data/Quests";
		
		/// <summary>
		/// Persuasion difficulty for the default time-extension prompt, which ImportFromJSON adds
		/// to timed quests whose extension chance is zero.
		/// </summary>
		private const int QuestDateExtensionDC = 20;
		/// <summary>
		/// ExcludeRivals leaves the quest with exactly this guid alone, so its character variables
		/// keep any rival candidates.
		/// </summary>
		public const  string MabrensTowerGuid  = "0fd81f2b16f34b3caf38e828fe50864c";
		/// <summary>
		/// Keyed by the dialogue JSON object, so a node reached from several options is built once
		/// and reused. ResetQuests clears it.
		/// </summary>
		private static Dictionary<ElementJSON, DialogueNode> dialogueNodeCache = new Dictionary<ElementJSON, DialogueNode>();

        /// <summary>
        /// Filled together on the first call to GetQuestTemplatesFromJSON, or when fullReload is
        /// set. Callers only ever receive re-imported copies of these templates.
        /// </summary>
        private static List<Quest> allQuestTemplates = null;
        private static List<string> disabledQuests = null;

		/// <summary>
		/// Runs on every construction, including the one in DataRow.Extract during load, so the
		/// test and gather sources are proposed to Game.Instance.worldQuestSources each time.
		/// ProposeSource decides how repeats are treated.
		/// </summary>
		public QuestSystem ()
		{
			// Create here an initial list of QuestSources that are generic for all towns
			// For example: test quests
			QuestSource testSource  = QuestSource.Create(QuestSourceType.Test);
			Game.Instance.worldQuestSources.ProposeSource(testSource);

			QuestSource gatherSource = QuestSource.Create(QuestSourceType.Gather);
			Game.Instance.worldQuestSources.ProposeSource(gatherSource);
		}

		#region Processing

		public void OnTalkTo(Character character)
		{
			// A new session clears flags from the previous conversation, such as
			// spawnedQuestThisConversation, before the OnTalkToPerson triggers fire.
			session = new ConversationSession();
			ProcessTriggers(TriggerType.OnTalkToPerson);
		}
		
		public void OnPassTime()
		{			
			// Walks from the end so that if CheckExpired takes the quest out of activeQuests, the
			// indices of the quests still to visit do not shift. Expiry is handled before the
			// OnPassTime triggers fire, so those triggers only see quests that are still active.
			for(int i = activeQuests.Count-1; i >=0 ; --i)
			{	
				activeQuests[i].CheckExpired();	
			}

			ProcessTriggers(TriggerType.OnPassTime);
		}

		/// <summary>
		/// For each active quest, runs the triggers of its current phase that list this trigger
		/// type and pass CanExecute. Non-repeatable triggers are then removed from the phase and
		/// their bardID is recorded, so a trigger with that bardID never fires again for that
		/// quest.
		/// </summary>
		public void ProcessTriggers(TriggerType type)
		{
			if(activeQuests.IsEmpty())
				return;

			// A trigger may complete or fail its quest, which removes it from activeQuests.
			foreach(Quest quest in activeQuests.ToList())
			{
				if(quest == null)
				{
					DLogger.Error("Quest in activeQuests was null.", ErrorSeverity.Minor, DTags.Quest);
					continue;
				}

                // A quest with no current phase has nothing to trigger and is skipped silently. A
                // null quest or a null trigger list is logged instead.
                if(quest.CurrentPhase == null)
                    continue;

				if(quest.CurrentPhase.triggers == null)
				{
					DLogger.Error("triggers was null.", ErrorSeverity.Major, DTags.Quest);
					continue;
				}

				//Process Triggers that are possible
				foreach(QuestTrigger trigger in quest.CurrentPhase.triggers
					.Where(x => x.types.Contains(type))
					.Where(x => x.CanExecute(quest))
					.ToList())
				{
					// The trigger list was copied by ToList before this loop, so removing fired
					// triggers below does not disturb iteration. CanExecute was evaluated for
					// every trigger while the copy was built, before any of them ran.
					if(trigger == null)
					{
						DLogger.Error("Trigger in triggers was null.", ErrorSeverity.Minor, DTags.Quest);
						continue;
					}

					// Blocks re-firing by bardID, which also covers a trigger that comes back when
					// a phase is re-entered.
					if(quest.untriggerableTriggers.Contains(trigger.bardID))
						continue;

					// Triggers later in the copied list still run after this one, even if its
					// effects moved the quest to another phase or ended it.
					trigger.Execute(quest, type);

					if(!trigger.repeatable)
					{
						quest.CurrentPhase.triggers.Remove(trigger);
						quest.untriggerableTriggers.Add(trigger.bardID);
					}
				}
			}
		}

		/// <summary>
		/// Records the quest as active and stamps its start with the game clock. A null npc keeps
		/// whatever questGiver the quest already holds. The session flag tells the ongoing
		/// conversation that a quest was handed out in it.
		/// </summary>
		public void AcceptQuest(Quest quest, Character npc)
		{
			if(npc != null)
				quest.questGiver = npc;
			activeQuests.Add(quest);
			quest.started = Game.Instance.Now;

			if(session != null)
				session.spawnedQuestThisConversation = true;
		}

		/// <summary>
		/// Order matters here. The quest giver's cooldown is set and the current phase's OnExit
		/// runs while the quest is still active. The quest is then removed before its success
		/// effects run, so those effects and anything they set off no longer see it among the
		/// active quests. Its guid is recorded and OnQuestCompleted is called last, then the menu
		/// refreshes.
		/// </summary>
		public void CompleteQuest(Quest quest)
		{
			// The giver is read from the "Quest Giver" variable, not from the questGiver field
			// that AcceptQuest sets.
			var questGiver = quest.GetVariable<Character>("Quest Giver");
			if(questGiver != null)
				questGiver.SetQuestCooldown();

			quest.CurrentPhase?.OnExit(quest);

			activeQuests.Remove(quest);
			foreach(var effect in quest.successEffects)
			{
				effect.Execute(quest);
			}
			completedQuests.Add(quest.guid);
            quest.OnQuestCompleted();
            Player.Log("Completed Quest: " + quest.title);
            LoggerEx.Log("Completed Quest: " + quest.title);

			Menu.Refresh();
		}

		/// <summary>
		/// Unlike CompleteQuest, this runs no phase OnExit and sets no quest-giver cooldown. It
		/// removes the quest, runs the failure effects, records the guid and refreshes the menu.
		/// </summary>
		public void FailQuest(Quest quest)
		{
			activeQuests.Remove(quest);
			foreach (var effect in quest.failureEffects)
			{
				effect.Execute(quest);
			}

			failedQuests.Add(quest.guid);
			Menu.Refresh();
		}

		public bool IsQuestComplete(string guid)
		{
			// Matches by guid, so any earlier completion of a repeatable quest counts.
			return completedQuests.Contains(guid);
		}

		/// <summary>
		/// Erases the guid from all three lists so the quest looks never taken. No effects run and
		/// no phase exits.
		/// </summary>
		public void ResetQuestProgress(string guid)
		{
			activeQuests.RemoveAll(x => x.guid == guid);
			completedQuests.RemoveAll(x => x == guid);
			failedQuests.RemoveAll(x => x == guid);
		}

		#endregion
		
		#region Import From JSON
		/// <summary>
		/// Parses the resource folder only when a cache is empty or fullReload is set. Every call
		/// then returns a new list of copies, each rebuilt by CloneQuest from its template's
		/// QuestJSON, so callers may change the returned quests without touching the cache.
		/// </summary>
		public static List<Quest> GetQuestTemplatesFromJSON(bool fullReload = false)
		{
            if(allQuestTemplates == null || disabledQuests == null || fullReload)
            {
                (List<Quest> canonQuests, List<string> disabledIDs) = LoadAllQuestTemplates();
                allQuestTemplates = canonQuests;
                disabledQuests = disabledIDs;
            }

            return allQuestTemplates.Select(x => CloneQuest(x)).ToList();
		}

        /// <summary>
        /// Each TextAsset holds several JSON values in sequence, read by MultiJsonTextReader: first
        /// a QuestFileHeader, then the QuestJSON. A compatible, enabled quest is imported. A
        /// disabled one contributes only its guid. An incompatible header is logged and skipped,
        /// and a header that fails to parse is logged as an error.
        /// </summary>
        public static (List<Quest>, List<string>) LoadAllQuestTemplates()
        {
			List<Quest> quests = new List<Quest>();
			List<string> disabledQuestIDs = new List<string>();

            // Cast throws if the folder contains any asset that is not a TextAsset.
            TextAsset[] jsonFiles = Resources.LoadAll(questsFolder).Cast<TextAsset>().ToArray();
            foreach (var jsonFile in jsonFiles)
            {
                string name = jsonFile.name;
                using(StringReader textReader = new StringReader(jsonFile.text))
				using(MultiJsonTextReader jsonReader = new MultiJsonTextReader(textReader, BardShared.GetSerializer()))
				{
                    QuestFileHeader header = jsonReader.Deserialize<QuestFileHeader>();
                    if (header != null && header.isArchmageCompatible)
                    {
                        QuestJSON json = jsonReader.Deserialize<QuestJSON>();

                        // Disabled guids are kept so that GetCloneQuestByGUID can report a quest
                        // as disabled rather than missing.
                        if (json.enabled == false)
                        {
                            disabledQuestIDs.Add(json.guid);
                            // This continue leaves both using blocks, so the readers are still
                            // disposed.
                            continue;
                        }

                        Quest quest = ImportFromJSON(json);
                        quests.Add(quest);
                    }
                    else if (header != null && !header.isArchmageCompatible)
                    {
                        DLogger.Log("Not ready for Archmage: " + name + ".", DTags.Quest);
                    }
                    else
                    {
                        DLogger.Error("Error: Couldn't import / parse" + name + ".", DTags.Quest);
                    }
                }
            }

            // An empty result does not throw. It logs a major error and returns empty lists, after
            // which GetCloneQuestByGUID returns null for every guid.
            if(quests.Any())
            {
                string disabledQuestsString = disabledQuestIDs.Count > 0 ? $"Disabled quests: {disabledQuestIDs.Count}." : "";
                DLogger.Log($"Successfully loaded {quests.Count} quests. {disabledQuestsString}", DTags.Quest);
            }
            else
            {
                DLogger.Error("Unable to load any quests.", severity: ErrorSeverity.Major, DTags.Quest);
            }

            return (quests, disabledQuestIDs);
        }

		/// <summary>
		/// Builds a runtime Quest from its JSON: phases, prompts, time limits, effects, variable
		/// factories and preset script variables. The JSON is kept on the quest so that CloneQuest
		/// can rebuild it and OnKill can read its subscriptions. A disabled quest gives null.
		/// </summary>
		public static Quest ImportFromJSON(QuestJSON json)
		{
            if (json.enabled == false)
                return null;

			Quest quest = new Quest();
			quest.title         = json.title;
			quest.guid          = json.guid;
			quest.startingPhase = json.startingPhase;
			// Each phase receives the quest under construction, so its prompts and dialogue
			// options can refer back to it.
			quest.phases        = json.questPhases.Select(x => ImportQuestPhaseFromJSON(x, quest)).ToList();

			if(json.initialPrompt != null)
				quest.initialPrompt = ImportQuestPromptFromJSON(json.initialPrompt, new QuestPrompt(), quest);

			if(json.extensionPrompt != null)
				quest.extensionPrompt = ImportQuestPromptFromJSON(json.extensionPrompt, new QuestPromptTimeExtension(), quest);

			quest.tags       = json.tags.ToList();
			quest.repeatable = json.repeatable;

			// A duration of zero or less leaves questDuration unset. That also rules out the
			// default extension below, which needs a duration.
			if(json.durationAmount > 0)
				quest.questDuration = new WorldTime(json.durationAmount, WorldTime.GetTimeType(json.durationType));

			// There are three cases. A positive extensionChance uses the JSON's extension length
			// and chance. Exactly zero on a timed quest grants a certain extension of half the
			// duration, with a default Persuasion prompt when the JSON gave none. A negative
			// chance, or zero on an untimed quest, gives no extension.
			if(json.extensionChance > 0)
			{
				quest.questDurationExtension       = new WorldTime(json.extensionDuration, WorldTime.GetTimeType(json.extensionDurationType));
				quest.questDurationExtensionChance = json.extensionChance;
			}
			else if(json.extensionChance == 0 && quest.questDuration != null)
			{
				// The duration is taken in minutes, truncated to int, then halved with integer
				// division. 90 minutes gives 45, and 91 minutes also gives 45.
				int dec = (int) quest.questDuration.GetTime(TimeType.Minutes) / 2;
				quest.questDurationExtension       = new WorldTime(dec, TimeType.Minutes);
				quest.questDurationExtensionChance = 100;
                quest.extensionPrompt = quest.extensionPrompt ?? CreateExtensionPrompt();
			}

			quest.successEffects   = json.successEffects.Select(ImportEffectFromJSON).ToList();
			quest.failureEffects   = json.failureEffects.Select(ImportEffectFromJSON).ToList();
			quest.variableFactories = json.variables.Select(ImportVariableFromJSON).ToList();

			// Must run after variableFactories is set, since it adds constraints to those
			// factories.
			ExcludeRivals(quest);

            // Reads the job template that ImportVariableFromJSON put on the Quest Giver variable.
            // RollForQuest filters quest sources with this value.
            quest.questGiverJob = GetJobRequirement(quest.variableFactories);

			foreach(ScriptVariable sv in json.scriptVariables)
            {
                // Names become upper-case keys, which matches the upper-casing OnKill applies to
                // counter names. Each default value is converted with Convert.ChangeType to the
                // type named by sv.type. Type.GetType returns null for a name it cannot resolve,
                // and ChangeType throws on a null type.
                quest.presetVariables.Add(sv.name.ToUpper(), (Convert.ChangeType(sv.defaultValue, Type.GetType(sv.type))));
            }

			quest.json = json;

			return quest;
		}

		/// <summary>
		/// Adds a not-rival constraint to every variable whose pool is a
		/// QuestVariableFactoryPoolCharacter, subclasses included, so generated characters are not
		/// rivals. The quest matching MabrensTowerGuid is skipped.
		/// </summary>
		private static void ExcludeRivals(Quest quest)
		{
			if (quest.guid == MabrensTowerGuid)
				return;

			List<QuestVariableFromFactoryPool> factoryPools = quest.variableFactories
				.OfType<QuestVariableFromFactoryPool>()
				.Where(x => x.factoryPool is QuestVariableFactoryPoolCharacter)
				.ToList();

			foreach(QuestVariableFromFactoryPool factoryPool in factoryPools)
			{
				ConstraintNotRival requirement = new ConstraintNotRival();
				factoryPool.requirements.Add(requirement);
			}
		}
		
		/// <summary>
		/// The default time-extension prompt has one option carrying a Persuasion check at
		/// QuestDateExtensionDC with base modifier 0. It sets no option text or follow-up nodes.
		/// </summary>
		private static QuestPromptTimeExtension CreateExtensionPrompt()
		{
			SkillCheck skillCheck = new SkillCheck(Stat.Persuasion, (float) QuestDateExtensionDC, 0);
			DialogueOption option = new DialogueOption
			{
				skillCheck = skillCheck
			};

			return new QuestPromptTimeExtension
			{
				options = {option}
			};
		}

		/// <summary>
		/// Each prompt JSON becomes a prompt holding exactly one option, so a phase ends up with
		/// one prompt per authored dialogue option.
		/// </summary>
		public static QuestPhase ImportQuestPhaseFromJSON(QuestPhaseJSON json, Quest quest)
		{
			return new QuestPhase
			{
				name                  = json.name,
				prompts               = json.prompts.Select(x => ImportQuestPrompt(x, quest)).ToList(), 
				triggers              = json.triggers.Select(x => ImportTriggerFromJSON(x)).ToList(), 
				questLogDescription   = json.questLogDescription,
                altQuestLogDescription = json.altQuestLogDescription,
				quest                 = quest,
			};
		}

		/// <summary>
		/// Fills a prompt supplied by the caller, so one method builds both plain QuestPrompt and
		/// QuestPromptTimeExtension and returns the concrete type.
		/// </summary>
		public static T ImportQuestPromptFromJSON<T>(QuestPromptJSON json, T prompt, Quest quest)
			where T : QuestPrompt
		{
			prompt.options = json.options.Select(x => ImportDialogueOption(x, quest)).ToList();
			prompt.quest   = quest;
			return prompt;
		}

		public static QuestPrompt ImportQuestPrompt(QuestDialogueOptionJSON json, Quest quest)
		{
			return new QuestPrompt
			{
				options = new List<DialogueOption> { ImportDialogueOption(json, quest) },
				quest   = quest,
			};
		}

		/// <summary>
		/// Follow-up nodes come through the shared dialogue cache. Inventory checks and
		/// script-variable checks become conditions appended after the explicit prerequisites, so
		/// all three kinds end up in one prerequisites list. GetQuestRelatedItemTypes later reads
		/// item requirements back out of that list.
		/// </summary>
		public static DialogueOption ImportDialogueOption(QuestDialogueOptionJSON json, Quest quest)
		{
			DialogueOption option = new DialogueOption();
			option.text    = json.text;
			option.altText = json.altText;
			
			if(json.next != null)
				option.next = ImportDialogueFromJSON(json.next, quest);
			
			if(json.nextFailed != null)
				option.nextFailed = ImportDialogueFromJSON(json.nextFailed, quest);
			
			option.effects = json.effects.Select(x => ImportEffectFromJSON(x)).ToList();
			option.prerequisites = json.prerequisites.Select(x => ImportConditionFromJSON(x)).ToList();
			
			List<QuestCondition> itemRequirementConditions = json.inventoryChecks.Select(x => ImportItemRequirementFromJSON(x)).ToList();
			option.prerequisites.AddRange(itemRequirementConditions);
			
			List<QuestCondition> variableCheckConditions = json.scriptVariableChecks.Select(x => ImportVariableCheckFromJSON(x)).ToList();
			option.prerequisites.AddRange(variableCheckConditions);

            if(json.skillCheck != null)
			    option.skillCheck = ImportSkillCheckFromJSON(json.skillCheck);

			return option;
		}

		public static DialogueNode ImportDialogueFromJSON(QuestDialogueJSON json, Quest quest)
		{
			// The node goes into the cache before its options are built. An option that leads back
			// to this node, directly or through a loop, therefore finds it instead of recursing
			// without end.
			if(!dialogueNodeCache.ContainsKey(json))
			{
				var node = new DialogueNode();
				node.text    = json.text;
				node.altText = json.altText;
				node.emotion = json.emotion;
				dialogueNodeCache[json] = node;

				node.options = json.options.Select(x => ImportDialogueOption(x, quest)).ToList();
			}

			// The cache is static and keyed by the JSON, so every copy rebuilt from the same
			// QuestJSON gets these same node objects. Their options stay tied to whichever quest
			// first imported them, until ResetQuests clears the cache.
			return dialogueNodeCache[json];
		}

		/// <summary>
		/// Maps each effect type to its effect class and reads that class's typed parameters from
		/// the JSON. A type with no case is logged and gives null, and that null lands in the
		/// caller's list.
		/// </summary>
		public static QuestEffect ImportEffectFromJSON(QuestEffectJSON json)
		{
			QuestEffect effect = null;
			switch(json.type)
			{
				case QuestEffectType.AcceptQuest: effect = new QuestEffectAcceptQuest(); break;
				case QuestEffectType.Branching: effect = new QuestEffectBranching(); break;
				case QuestEffectType.CompleteQuest: effect = new QuestEffectCompleteQuest(); break;
				case QuestEffectType.Custom: effect = new QuestEffectCustom(json.Get<QuestEffectTypeCustom>(EffectParameters.CustomEffectType)); break;
				case QuestEffectType.DLogger: effect = new QuestEffectDLogger(json.Get<string>(EffectParameters.DLoggerMessage), json.Get<ProcessTag[]>(EffectParameters.DLoggerTags)); break;
				case QuestEffectType.Encounter: effect = new QuestEffectDLogger($"Unimplemented {json.type}", Array.Empty<ProcessTag>()); break;
				case QuestEffectType.FailQuest: effect = new QuestEffectFailQuest(); break;
				case QuestEffectType.ImpactSoul: effect = new QuestEffectImpactSoul(json.Get<Ethic>(EffectParameters.ImpactSoulEthic), json.Get<SoulEffect>(EffectParameters.ImpactSoulAmount)); break;
				case QuestEffectType.JobExp: effect = new QuestEffectJobExp(json.Get<string>(EffectParameters.JobExpNPC), json.Get<int>(EffectParameters.JobExpAmount)); break;
				case QuestEffectType.RemoveItems: effect = new QuestEffectRemoveItems(json.Get<string>(EffectParameters.RemoveItemsType), json.Get<int>(EffectParameters.RemoveItemsAmount)); break;
				case QuestEffectType.SpawnCombat: effect = new QuestEffectSpawnCombat(json.Get<string>(EffectParameters.SpawnCombatId)); break;
				case QuestEffectType.SpawnEncounter: effect = new QuestEffectSpawnEncounter(json.Get<int>(EffectParameters.SpawnEncounterNumber)); break;
				case QuestEffectType.ModifyScriptVariable: effect = new QuestEffectModifyScriptVariable(json.Get<string>(EffectParameters.Mod_VarName), json.Get<string>(EffectParameters.Mod_ModifierType), json.Get<string>(EffectParameters.Mod_Value)); break;
				case QuestEffectType.Log: effect = new QuestEffectLog(json.Get<string>(EffectParameters.LogMessage)); break;
				case QuestEffectType.MoveToPhase: effect = new QuestEffectMoveToPhase(json.Get<string>(EffectParameters.PhaseToMoveTo)); break;
				case QuestEffectType.Notification: effect = new QuestEffectNotification(json.Get<string>(EffectParameters.NotificationMessage), json.Get<bool>(EffectParameters.NotificationPlaySound)); break;
				// A positive RewardGold becomes a reward. Zero or a negative value becomes a gold
				// loss of the negated amount: -50 loses 50, and 0 becomes a loss of 0.
				case QuestEffectType.ReceiveReward: effect = json.Get<int>(EffectParameters.RewardGold) <= 0 ? new QuestEffectLoseGold(-json.Get<int>(EffectParameters.RewardGold)) as QuestEffect : new QuestEffectReceiveReward(json.Get<int>(EffectParameters.RewardGold)); break;
				case QuestEffectType.RefreshMenu: effect = new QuestEffectRefreshMenu(); break;
				case QuestEffectType.Relationship: effect = new QuestEffectRelationship(json.Get<string>(EffectParameters.RelationshipNPC), json.Get<int>(EffectParameters.RelationshipAmount)); break;
				case QuestEffectType.RemovePlayerItem: effect = new QuestEffectRemovePlayerItem(json.Get<string>(EffectParameters.RemovePlayerItem), json.Get<int>(EffectParameters.RemovePlayerItemQuantity)); break;
				case QuestEffectType.RemoveSource: effect = new QuestEffectRemoveSource(); break;
				case QuestEffectType.ScreenFade: effect = new QuestEffectScreenFade(json.Get<float>(EffectParameters.ScreenFadeOutTime), json.Get<float>(EffectParameters.ScreenFadeHoldTime), json.Get<float>(EffectParameters.ScreenFadeInTime), json.Get<ScreenFadeEffect>(EffectParameters.ScreenFadeEffect), json.Get<ScreenFadeEffect>(EffectParameters.ScreenFadeOutEffect)); break;
				case QuestEffectType.SelectTeacher: effect = new QuestEffectSelectTeacher(json.Get<string>(EffectParameters.SelectTeacherName)); break;
				case QuestEffectType.SendLetter: effect = new QuestEffectSendLetter(json.Get<string>(EffectParameters.SendLetterNpc), json.Get<string>(EffectParameters.SendLetterMessage)); break;
				case QuestEffectType.SourcePriority: effect = new QuestEffectSourcePriority(json.Get<int>(EffectParameters.ModifySourcePriorityAmount)); break;
				case QuestEffectType.Stamina: effect = new QuestEffectStamina(json.Get<int>(EffectParameters.ModifyStaminaAmount)); break;
				case QuestEffectType.TriggerDialogue: effect = new QuestEffectTriggerDialogue(json.Get<DialogueOption>(EffectParameters.TriggerDialogue)); break;
				case QuestEffectType.LearnSpell: effect = new QuestEffectLearnSpell(json.Get<string>(EffectParameters.LearnSpellName)); break;
				case QuestEffectType.LearnStat: effect = new QuestEffectLearnStat(json.Get<Stat>(EffectParameters.LearnStatType), json.Get<int>(EffectParameters.LearnStatAmount)); break;
				case QuestEffectType.GainItem: effect = new QuestEffectGainEncounterItem(json.Get<string>(EffectParameters.GainItem)); break;
				case QuestEffectType.GainXP: effect = new QuestEffectGainXP(json.Get<School>(EffectParameters.GainXPType), json.Get<XPGainType>(EffectParameters.GainXPRewardType), json.Get<int>(EffectParameters.GainXPAmount), json.Get<bool>(EffectParameters.GainXPDelay)); break;
				case QuestEffectType.VariableInt: effect = new QuestEffectVarInt(json.Get<string>(EffectParameters.VarName), json.Get<int>(EffectParameters.VarInt)); break;
				case QuestEffectType.FindNPC:     effect = new QuestEffectNull(); break; //DEPRECATED
				case QuestEffectType.SpawnTower: effect = new QuestEffectSpawnTower(json.Get<string>(EffectParameters.SpawnTowerLocationID)); break;
				case QuestEffectType.SetTowerLock: effect = new QuestEffectSetTowerLock(json.Get<string>(EffectParameters.SetTowerLockLocationID), json.Get<bool>(EffectParameters.SetTowerLockBool)); break;
                case QuestEffectType.MagicXPBook: effect = new QuestEffectMagicXPBook(json.Get<Rarity>(EffectParameters.Rarity), json.Get<School>(EffectParameters.School)); break;
			}

			if(effect == null)
            {
				DLogger.Error($"Unable to import {json.type}.", DTags.Quest);
            }

			return effect;
		}

		/// <summary>
		/// Follows the same pattern as effects: each condition type maps to a class with its
		/// parameters, and a type with no case is logged and returns null.
		/// </summary>
		public static QuestCondition ImportConditionFromJSON(QuestConditionJSON json)
		{
			QuestCondition condition = null;
			switch(json.type)
			{
				case QuestConditionType.AlwaysTrue: condition = new ConditionAlwaysTrue(); break;
				case QuestConditionType.HasItem: condition = new ConditionHasItem(json.Get<string>(ConditionParameters.HasItemName), json.Get<int>(ConditionParameters.HasItemQuantity)); break;
				case QuestConditionType.HasItemOfType: condition = new ConditionHasItemOfType(json.Get<Type>(ConditionParameters.HasItemType)); break;
				case QuestConditionType.HasStamina: condition = new ConditionHasStamina(json.Get<int>(ConditionParameters.HasStaminaValue)); break;
				case QuestConditionType.IsAtLocation: condition = new ConditionIsAtLocation(json.Get<string>(ConditionParameters.IsAtLocationName)); break;
				case QuestConditionType.IsTalkingToNPC: condition = new ConditionIsTalkingToNPC(json.Get<string>(ConditionParameters.IsTalkingToNPC)); break;
				case QuestConditionType.IsCharacterAlive: condition = new ConditionIsCharacterAlive(json.Get<string>(ConditionParameters.IsCharacterAlive)); break;
				case QuestConditionType.IsCharacterDead: condition = new ConditionIsCharacterDead(json.Get<string>(ConditionParameters.IsCharacterDead)); break;
				case QuestConditionType.CustomConstraint: condition = new ConditionCustomConstraint(json.Get<string>(ConditionParameters.CustomConstraint)); break;
				case QuestConditionType.InventoryCheck: condition = new ConditionMeetsItemRequirements(json.Get<RequirementItems>(ConditionParameters.InventoryCheck)); break;
				case QuestConditionType.Custom: condition = new QuestConditionCustom(json.Get<QuestConditionTypeCustom>(ConditionParameters.CustomConditionType)); break;
				case QuestConditionType.MenuItemSelected: condition = new ConditionIsMenuItemSelected(json.Get<string>(ConditionParameters.IsMenuItemSelected)); break;
				case QuestConditionType.IsPlayerInLocation: condition = new ConditionIsPlayerInLocation(json.Get<string>(ConditionParameters.IsPlayerInLocation)); break;
			}

			if(condition == null)
            {
				DLogger.Error($"Unable to import {json.type}.", DTags.Quest);
            }

			return condition;
		}

		/// <summary>
		/// Turns one inventory check from an option's JSON into a condition on item type and
		/// quantity. GetQuestRelatedItemTypes later reads the type back through GetTypeToGenerate.
		/// </summary>
		public static QuestCondition ImportItemRequirementFromJSON(RequirementItem requirementItem)
		{
			return new ConditionMeetsItemRequirement(requirementItem.itemType, requirementItem.itemQty);
		}

		public static QuestCondition ImportVariableCheckFromJSON(ScriptCheck sc)
		{
			return new ConditionCheckScriptVariable(sc);
		}

		public static SkillCheck ImportSkillCheckFromJSON(SkillCheckJSON json)
		{
			// The image override and the visibility flag are set after construction through an
			// object initializer.
			return new SkillCheck(json.stat, json.difficulty, json.baseModifier, json.suppressSkillUp)
			{
				cardImageOverride = json.cardImageOverride,
				showSkillCheck = json.showSkillCheck
			};
		}

		public static QuestTrigger ImportTriggerFromJSON(QuestTriggerJSON json)
		{
			// Each trigger JSON names a single trigger type, wrapped in the list that
			// ProcessTriggers searches with Contains. bardID is the key that keeps one-shot
			// triggers from firing again.
			return new QuestTrigger
			{
				types       = new List<TriggerType> { json.trigger }, 
				conditions  = json.conditions.Select(x => ImportConditionFromJSON(x)).ToList(), 
				effects     = json.effects.Select(x => ImportEffectFromJSON(x)).ToList(),
				repeatable  = json.isRepeatable,
				bardID      = json.bardID,
			};
		}

		/// <summary>
		/// Player variables need nothing further. Every other kind becomes a pool-based factory
		/// whose pool depends on the JSON subtype. Its filters are collected in two forms:
		/// requirement template strings such as "[self.FactAge] between [25, 60]", added through
		/// AddIfNeccessary, and constraint objects in queuedRequirements.
		/// </summary>
		public static QuestVariableFactory ImportVariableFromJSON(QuestVariableJSON json)
		{
			switch(json)
			{
				case QuestPlayerVariableJSON _:
					return new QuestVariableFactoryPlayer();
				
				default:
					QuestVariableFromFactoryPool variable = new QuestVariableFromFactoryPool()
					{ 
						variableName          = json.variableName,
						modificationTemplates = json.modifications.ToList(),
						requirementTemplates  = json.requirements.ToList(),
						canGenerate           = json.canGenerateNew,
					};
					
					switch(json)
					{
						case QuestPersonVariableJSON jsonPerson:
						{
							// Chooses the person pool. An enum value without a case throws
							// ArgumentOutOfRangeException and aborts the import.
							variable.factoryPool = jsonPerson.type switch
							{
								PersonPool.Any     => (QuestVariableFactoryPool) new PoolAnyPerson(),
								PersonPool.Extra   => new QuestVariableFactoryPoolCharacterExtra(),
								PersonPool.Star    => new QuestVariableFactoryPoolCharacterStar(),
								PersonPool.Teacher => new QuestVariableFactoryPoolCharacterTeacher(),
								PersonPool.Rival   => new QuestVariableFactoryPoolCharacterRival(),
								_                  => throw new ArgumentOutOfRangeException(nameof(jsonPerson.type), $"Unexpected value for enum ${jsonPerson.type.GetType()}: {jsonPerson.type}"),
							};

							// An empty string means no job filter, because AddIfNeccessary drops
							// empty templates. A Healer job produces "[self.FactJob] ==
							// JobType.Healer", which GetJobRequirement later parses back into a
							// job.
							string jobReq = "";
							if(jsonPerson.jobType != Bard.Shared.JobType.Any)
							{
								string jobType = Enum.GetName(typeof(Bard.Shared.JobType), jsonPerson.jobType);
								jobReq = $"[self.FactJob] == JobType.{jobType}";
							}

							//Town Requirement
							if(jsonPerson.town != TownToggle.Any)
							{
								ConstraintTownIsWithinRange town = new ConstraintTownIsWithinRange
								{
									type = jsonPerson.town switch
									{
										TownToggle.Same     => ConstraintTownIsWithinRange.Distance.Same,
										TownToggle.Nearby   => ConstraintTownIsWithinRange.Distance.Nearby,
										TownToggle.Far      => ConstraintTownIsWithinRange.Distance.FarAway,
										TownToggle.VeryFar  => ConstraintTownIsWithinRange.Distance.VeryFarAway,
										_                   => throw new ArgumentOutOfRangeException(nameof(jsonPerson.town), $"Unexpected value for enum ${jsonPerson.town.GetType()}: {jsonPerson.town}")
									},
									baseLocationVariable = jsonPerson.townVariable,
								};
								variable.queuedRequirements.Add(town);
							}

							// Male maps to FactGender true and Female to false. Any other toggle
							// adds no gender filter.
							string genderReq = "";
							if(jsonPerson.gender == GenderToggle.Male)
							{
								genderReq = "[self.FactGender] == true";
							}

							if(jsonPerson.gender == GenderToggle.Female)
							{
								genderReq = "[self.FactGender] == false";
							}

							// Age and wealth each add at most one template. Any, or a value
							// without a case, adds none.
							string ageReq = jsonPerson.age switch
							{
								AgeToggle.Adult  => "[self.FactAge] between [16, 99]",
								AgeToggle.Child  => "[self.FactAge] between [2, 16]",
								AgeToggle.Young  => "[self.FactAge] between [16, 25]",
								AgeToggle.Middle => "[self.FactAge] between [25, 60]",
								AgeToggle.Old    => "[self.FactAge] between [60, 99]",
								AgeToggle.Any    => "",
								_                => "",
							};
							string wealthReq = jsonPerson.wealth switch
							{
								WealthToggle.Destitute => "[self.FactWealthLevel] == WealthLevel.Destitute",
								WealthToggle.Poor      => "[self.FactWealthLevel] == WealthLevel.Poor",
								WealthToggle.Average   => "[self.FactWealthLevel] == WealthLevel.Average",
								WealthToggle.High      => "[self.FactWealthLevel] == WealthLevel.High",
								WealthToggle.Affluent  => "[self.FactWealthLevel] == WealthLevel.Affluent",
								WealthToggle.Any       => "",
								_                      => "",
							};
							string bloodReq = jsonPerson.blood switch
							{
								BloodToggle.Any    => "",
								BloodToggle.Noble  => "",
								BloodToggle.Common => "",
								_                  => "",
							};
							AddIfNeccessary(jobReq, variable);
							AddIfNeccessary(genderReq, variable);
							AddIfNeccessary(ageReq, variable);
							AddIfNeccessary(wealthReq, variable);
							AddIfNeccessary(bloodReq, variable);

							// A quest-giver variable keeps the filters built so far, but the
							// person pool chosen above is moved into a ConstraintFromPool
							// requirement and the draw comes from PoolQuestGiver instead. For
							// PoolAnyPerson that extra constraint is not added.
							if(json is QuestGiverVariableJSON)
							{
								//Start by adding the criteria we've generated
								if(!(variable.factoryPool is PoolAnyPerson))
									variable.queuedRequirements.Add(new ConstraintFromPool { factoryPool = variable.factoryPool });

								variable.factoryPool = new PoolQuestGiver();
							}
						}
						break;

						case QuestThingVariableJSON jsonThing:
						{
							variable.factoryPool = jsonThing.type switch
							{
								ItemPool.Any    => throw new NotImplementedException(),
								ItemPool.Weapon => throw new NotImplementedException(),
								ItemPool.Armor  => throw new NotImplementedException(),
								ItemPool.Gear   => throw new NotImplementedException(),
								ItemPool.Food   => throw new NotImplementedException(),
								ItemPool.Drink  => throw new NotImplementedException(),
								_               => throw new ArgumentOutOfRangeException(nameof(jsonThing.type), $"Unexpected value for enum ${jsonThing.type.GetType()}: {jsonThing.type}"),
							};
						}
						break;
						
						case QuestTownVariableJSON jsonTown:
						{
							variable.factoryPool = new PoolTowns();

							// The distance constraint is skipped for a variable named "Quest Giver
							// Town", whose pool is also replaced after this switch.
							if(json.variableName != "Quest Giver Town" && jsonTown.townDistance != TownToggle.Any)
							{
								ConstraintTownIsWithinRange townDistance = new ConstraintTownIsWithinRange
								{
									type = jsonTown.townDistance switch
									{
										TownToggle.Same   => ConstraintTownIsWithinRange.Distance.Same,
										TownToggle.Nearby => ConstraintTownIsWithinRange.Distance.Nearby,
										TownToggle.Far    => ConstraintTownIsWithinRange.Distance.FarAway,
										TownToggle.VeryFar=> ConstraintTownIsWithinRange.Distance.VeryFarAway,
										_                 => throw new ArgumentOutOfRangeException(nameof(jsonTown.townDistance), $"Unexpected value for enum ${jsonTown.townDistance.GetType()}: {jsonTown.townDistance}")
									},
									
									allowFallback = jsonTown.allowDistanceFallback,
								};
								variable.queuedRequirements.Add(townDistance);
							}

							// Population size adds at most one template, and Any adds none. The
							// theme filter applies only when a theme other than None is required.
							string townPopReq = jsonTown.populationSize switch
							{
								TownPopulation.Village    => "[self.size] == TownSize.Village",
								TownPopulation.SmallTown  => "[self.size] == TownSize.SmallTown",
								TownPopulation.LargeTown  => "[self.size] == TownSize.LargeTown",
								TownPopulation.SmallCity  => "[self.size] == TownSize.SmallCity",
								TownPopulation.LargeCity  => "[self.size] == TownSize.LargeCity",
								TownPopulation.Any        => "",
								_                         => "",
							};

							string townThemeReq = "";
							if(jsonTown.requiredTownTheme != Bard.Shared.TownTheme.None)
							{
								townThemeReq = $"[self.theme] == TownThemeType.{jsonTown.requiredTownTheme.ToString()}";
							}

							AddIfNeccessary(townPopReq, variable);
							AddIfNeccessary(townThemeReq, variable);

							// Each shared building type is converted by name into the local
							// BuildingType enum, so every name used must exist in both enums.
							foreach(Bard.Shared.BuildingType requiredBuilding in jsonTown.requiredBuildings)
							{
								ConstraintTownHasBuilding buildingType = new ConstraintTownHasBuilding
								{
									type = requiredBuilding.ToString().ToEnum<BuildingType>()
								};
								variable.queuedRequirements.Add(buildingType);
							}
						}
						break;

						// An optional distance constraint is queued, then environment filters are
						// added: one equality template for a required environment and one
						// inequality template for each excluded environment.
						case QuestHexLocationVariableJSON jsonLocation:
						{
							variable.factoryPool = new PoolHexLocations();

							if(jsonLocation.townDistance != TownToggle.Any)
							{
								ConstraintTownIsWithinRange townDistance = new ConstraintTownIsWithinRange
								{
									type = jsonLocation.townDistance switch
									{
										TownToggle.Same     => ConstraintTownIsWithinRange.Distance.Same,
										TownToggle.Nearby   => ConstraintTownIsWithinRange.Distance.Nearby,
										TownToggle.Far    => ConstraintTownIsWithinRange.Distance.FarAway,
										TownToggle.VeryFar=> ConstraintTownIsWithinRange.Distance.VeryFarAway,
										_                 => throw new ArgumentOutOfRangeException(nameof(jsonLocation.townDistance), $"Unexpected value for enum ${jsonLocation.townDistance.GetType()}: {jsonLocation.townDistance}")
									},
									
									allowFallback = jsonLocation.allowDistanceFallback,
								};
								variable.queuedRequirements.Add(townDistance);
							}

							string locationTypeReq = "";
							if(jsonLocation.requiredEnvironmentType != Bard.Shared.BaseEnvironmentType.Any)
							{
								locationTypeReq = $"[self.baseEnvironment] == BaseEnvironments.{jsonLocation.requiredEnvironmentType.ToString()}";
							}
							AddIfNeccessary(locationTypeReq, variable);

							foreach(Bard.Shared.BaseEnvironmentType excludedEnvironment in jsonLocation.excludedEnvironmentTypes)
							{
								AddIfNeccessary($"[self.baseEnvironment] != BaseEnvironments.{excludedEnvironment.ToString()}", variable);
							}
						}
						break;

						case QuestPlaceVariableJSON jsonLocation:
						{
							variable.factoryPool = jsonLocation.type switch
							{
								LocationPool.Any      => throw new NotImplementedException(),
								LocationPool.Building => throw new NotImplementedException(),
								LocationPool.Lair     => throw new NotImplementedException(),
								LocationPool.Dungeon  => throw new NotImplementedException(),
								_                     => throw new ArgumentOutOfRangeException(nameof(jsonLocation.type), $"Unexpected value for enum ${jsonLocation.type.GetType()}: {jsonLocation.type}")
							};
						}
						break;
					}

					// This runs after the switch, so a variable with this name ends up with
					// PoolQuestGiverTown whatever pool its subtype branch chose.
					if(json.variableName == "Quest Giver Town")
					{
						variable.factoryPool = new PoolQuestGiverTown();
					}

					return variable;
			}
		}

		/// <summary>
		/// Adds a template only if it is non-empty and not already present. Matching is exact
		/// string equality, so two spellings of the same filter are both kept.
		/// </summary>
		private static void AddIfNeccessary(string template, QuestVariableFromFactoryPool variable)
		{
			if(string.IsNullOrEmpty(template))
				return;
			
			if(variable.requirementTemplates.Contains(template))
				return;
			
			variable.requirementTemplates.Add(template);
		}

		/// <summary>
		/// Reverses the job template. It takes the first Quest Giver template containing "JobType",
		/// keeps the text from there to the end, and drops the eight characters of "JobType.". For
		/// "[self.FactJob] == JobType.Healer" the match is "JobType.Healer" and Substring(8) gives
		/// "Healer". Any text after the job name would stay in the parsed string. It returns None
		/// when there is no Quest Giver variable or no template mentions JobType.
		/// </summary>
		private static JobType GetJobRequirement(List<QuestVariableFactory> factories)
		{
			QuestVariableFromFactoryPool questGiver = factories.OfType<QuestVariableFromFactoryPool>().FirstOrDefault(factory => factory.variableName == "Quest Giver");
			if(questGiver == null)
			{
				return JobType.None;
			}

			foreach(string template in questGiver.requirementTemplates)
			{
				string jobType = System.Text.RegularExpressions.Regex.Match(template, "JobType.*").Value;
				if(!string.IsNullOrWhiteSpace(jobType))
				{
					return jobType.Substring(8).ToEnum<JobType>();
				}
			}

			return JobType.None;
		}
		#endregion
		
		#region Extra Actions
		/// <summary>
		/// For each active quest, quest-level OnKill subscriptions apply unconditionally.
		/// Subscriptions on the JSON phase named like the current phase apply only when all of
		/// their prerequisites are met. Those prerequisite conditions are rebuilt from JSON on
		/// every kill.
		/// </summary>
		public void OnKill(BattleObject enemy)
		{
			for(int i = 0; i < activeQuests.Count; i++)
			{
				var quest = activeQuests[i];
				
				//Handle initial phase subscriptions
				foreach(var subscription in quest.json.subscriptions.Where(x => x.eventName == "OnKill"))
				{
					ProcessOnKillSubscription(quest, subscription, enemy);
				}

				//Handle between-phase subscriptions
				var phase = quest.json.questPhases.FirstOrDefault(phase => IsCurrentPhase(quest, phase));
				if(phase != null)
				{
					foreach(var subscription in phase.subscriptions.Where(x => x.eventName == "OnKill"))
					{
						if(subscription.prerequisites.Select(x => ImportConditionFromJSON(x)).Any(x => !x.IsMet(this, quest)))
							continue;

						ProcessOnKillSubscription(quest, subscription, enemy);
					}
				}
			}
		}

		/// <summary>
		/// Phases are matched by name alone, so OnKill uses the first JSON phase whose name equals
		/// the current phase's name.
		/// </summary>
		internal static bool IsCurrentPhase(Quest quest, QuestPhaseJSON phase)
		{
			if(phase == null || quest?.CurrentPhase == null)
				return false;

			return phase.name == quest.CurrentPhase.name;
		}
		
		private void ProcessOnKillSubscription(Quest quest, EventVariableSubscription subscription, BattleObject enemy)
		{
			// param1 must equal the enemy's race string exactly. param2 is either "Any" or a class
			// name compared with the enemy's runtime type after prefixing the Archmage namespace,
			// so a param2 of X matches only an enemy of type Archmage.X. On a match, the
			// upper-cased counter named by variableName goes up by one.
			string raceReq  = enemy.template.GetRace();
			bool   raceTest = subscription.param1 == raceReq;
			bool   typeTest = subscription.param2 == "Any" || $"Archmage.{subscription.param2}" == enemy.GetType().ToString();

			if(raceTest && typeTest)
			{
				string trackerID = subscription.variableName.ToUpper();
				quest.variables[trackerID] = quest.GetVariable<int>(trackerID) + 1;
			}
		}

		/// <summary>
		/// Sends the player to where the test quest can begin. If the quest's giver needs a job,
		/// the player goes to the nearest town that has, or is given, a building owned by that job.
		/// Otherwise the player goes to an inn in the nearest town, and one is built if the town
		/// has none.
		/// </summary>
		public static void MovePlayerToTestQuestLocation()
		{
			Quest quest = GetCloneQuestByGUID(Instance.testQuestGUID);
			if(quest == null)
			{
				DLogger.Error($"No quest was found to move to.", DTags.Quest);
				return;
			}

			Building targetBuilding = null;
			JobType jobType = GetJobRequirement(quest.variableFactories);
			if(jobType != JobType.None)
			{
				float distance = float.PositiveInfinity;
				foreach(Town town in Game.Instance.world.towns)
				{
					// An existing building wins when its town is closer than the best found so
					// far. The continue then skips building anything new in that town.
					Building existingBuilding = town.Buildings.FirstOrDefault(building => building.OwnerJobType == jobType);
					if(existingBuilding != null)
					{
						float distanceTo = Game.Instance.player.currentLocation.DistanceTo(town);
						if(distanceTo < distance)
						{
							distance = distanceTo;
							targetBuilding = existingBuilding;
							continue;
						}
					}

					// Otherwise the town's listed building types are checked for one owned by the
					// job, and it is force-built only if this town beats the current best
					// distance. A later, closer town can get its own new building, so one scan may
					// build in several towns.
					foreach (var buildingType in town.buildingTypes)
					{
						Building building = Building.GetBuildingInstance(buildingType, useCached: true);
						if(building.OwnerJobType != jobType)
							continue;

						if(Game.Instance.player.currentLocation.DistanceTo(town) >= distance)
						{
							continue;
						}

						// The cached instance only serves to read the owner job; a fresh instance
						// is built for the town.
						building = Building.GetBuildingInstance(buildingType, useCached: false);
						town.ForceBuildBuilding(building, town);
						targetBuilding = building;
						break;
					}
				}
			}
			//For non-job specific quests (e.g. quests that require an item), let's send the Player to an inn in the nearest Town
			else
			{
				Town targetTown = null;
				targetTown = Game.Instance.world.GetNearestTowns(Game.Instance.player.currentLocation, 1).FirstOrDefault();
				if(targetTown == null)
				{
					DLogger.Error($"Couldn't find a town to travel to.");
					return;
				}
				
				targetBuilding = targetTown.Buildings.FirstOrDefault(building => building.buildingType == BuildingType.Inn);
				if(targetBuilding == null)
				{
					// Building is only attempted, so the inn is looked up again afterwards and a
					// missing inn ends the method with an error.
					targetTown.AttemptBuildBuilding(new Inn(), targetTown);
					targetBuilding = targetTown.Buildings.FirstOrDefault(building => building.buildingType == BuildingType.Inn);
				}
				if(targetBuilding == null)
				{
					DLogger.Error($"Couldn't find a building to travel to.");
					return;
				}
			}
			
			Game.Instance.TravelTo(targetBuilding, isPassingTime: false);
		}
		#endregion
		
		#region Quest Grab
        public static Quest GetQuestByTags(HashSet<string> requestedTags)
		{
			// Requested tags are lower-cased, but template tags are compared as stored. A template
			// tag therefore has to be lower case to match. The result is a fresh copy of the first
			// template whose tags contain every requested tag.
			requestedTags = requestedTags.Select(x => x.ToLower()).ToHashSet();
			foreach(var quest in GetQuestTemplatesFromJSON())
			{
                if(quest.tags.ContainsAll(requestedTags.ToList()))
                {
                    return quest;
                }
            }
			return null;
		}
		
		// Pick a quest type for this npc
		#region source picking
		public static Quest GetAvailableQuest(Random random, Character npc)
		{
			//Test Quest (will bypass npc availability if set)
			if(Instance.hasTestQuest)
			{
				Quest quest = GetCloneQuestByGUID(Instance.testQuestGUID);
				if(quest != null)
					return quest;
			}

			if(HasActiveQuestFor(npc))
				return null;

			List<QuestSource> possibleSources = new List<QuestSource>();
			List<QuestSource> worldSources    = GetAvailableQuestSources(Game.Instance.worldQuestSources);
			List<QuestSource> townSources     = GetAvailableQuestSources(npc.Hometown.townQuestSources);

			possibleSources.AddRange(worldSources);
			possibleSources.AddRange(townSources);

			if(possibleSources.None())
				return null;

            // Only the first starter-tagged source is tried. If it yields nothing for this NPC,
            // the general roll runs over all sources, starter sources included.
            QuestSource starterQuestSource  = possibleSources.FirstOrDefault(source => source.tagsRequired.Contains("starter"));
            Quest       starterQuest        = null;

            if(starterQuestSource != null)
            {
                starterQuest = GetStarterQuest(starterQuestSource, npc);
            }

			if(starterQuest != null)
            {
                return starterQuest;
            }
            else
            {
                return RollForQuest(random, possibleSources, npc);
            } 
        }

        /// <summary>
        /// Takes the first valid quest from the source that is tagged for the NPC's job, whose
        /// variables initialise successfully when given this NPC, and whose resulting Quest Giver
        /// is this NPC. It returns null if none qualifies.
        /// </summary>
        private static Quest GetStarterQuest(QuestSource starterQuestSource, Character npc)
        {
            DLogger.Log($"[GetStarterQuest] Considering quest source {starterQuestSource} with NPC {npc} as quest-giver", DTags.Quest);

            Quest        quest        = null;
            List<Quest>  validQuests  = starterQuestSource.GetValidQuests();

            DLogger.Log($"[GetStarterQuest] Valid quests from source: {validQuests.ToStringList(", ")}", DTags.Quest);

            foreach(var vQuest in validQuests)
            {
                if(HasTagForJob(vQuest.tags, npc.Job))
                {
                    if(vQuest.InitializeQuestVariables(npc))
                    {
                        if(vQuest.GetVariable<Character>("Quest Giver") == npc)
                        {
                            quest =  vQuest;
                            break;
                        }
                    }
                }
            }

            if(quest != null)
            {
                DLogger.Log($"[GetStarterQuest] Picked starter quest {quest} for NPC {npc}!", DTags.Quest);
            }
            else
            {
                DLogger.Log($"[GetStarterQuest] Could not find a starter quest for NPC {npc}!", DTags.Quest);
            }

            return quest;
        }

        /// <summary>
        /// Maps each of eight jobs to one tag; for example an Innkeeper needs "inn" and a Mayor
        /// needs "towncenter". Any other job, a null job or an empty tag list gives false.
        /// </summary>
        private static bool HasTagForJob(List<string> tags, Job job)
        {
            if(job == null)
            {
                return false;
            }

            if(tags.Count == 0)
            {
                return false;
            }

            if(job.JobType == JobType.Armorer && tags.Contains("armorer"))
            {
                return true;
            }

            if (job.JobType == JobType.ConclaveChapterHead && tags.Contains("conclave"))
            {
                return true;
            }

            if (job.JobType == JobType.Healer && tags.Contains("healer"))
            {
                return true;
            }
            
            if (job.JobType == JobType.Innkeeper && tags.Contains("inn"))
            {
                return true;
            }

            if (job.JobType == JobType.Mayor && tags.Contains("towncenter"))
            {
                return true;
            }

            if (job.JobType == JobType.Merchant && tags.Contains("market"))
            {
                return true;
            }

            if (job.JobType == JobType.Outfitter && tags.Contains("outfitter"))
            {
                return true;
            }

            if (job.JobType == JobType.Weaponsmith && tags.Contains("weaponsmith"))
            {
                return true;
            }

            return false;
        }

        private static Quest RollForQuest(System.Random random, List<QuestSource> questSources, Character npc)
        {
            // Failing the chance roll means no quest at all, and in that case the session's
            // cachedQuest is left as it was.
            if (!Constants.NPCQuestChance.Roll(random))
				return null;
		
			DLogger.Log($"[RollForQuest] Original quest source list: {questSources.ToStringList(", ")}", DTags.Quest);

			//How to handle quest givers who don't have a quest? I think the handling below allows them to act normally
			questSources.RemoveAll(source => source.questPool.None(quest => quest.questGiverJob == JobType.None || (npc.Job != null && npc.Job.JobType == quest.questGiverJob)));

			// The weights stay index-aligned with questSources, so the two lists must always be
			// edited together. For example, a generic source and a specific source with priority 3
			// get weights [1, 3].
			List<int> questSourcePriorities = new List<int>();
			foreach(QuestSource questSource in questSources)
			{
				if(questSource is QuestSourceSpecific specificSource)
				{
					questSourcePriorities.Add(specificSource.priority);
				}
				else
				{
					questSourcePriorities.Add(1);
				}
			}

			// The first draw happens before the loop. The loop treats a null source by logging and
			// stopping.
			QuestSource source = random.ChooseWeightedCustom(questSources, questSourcePriorities);
			QuestRequest request = new QuestRequest { payload = npc }; // This is where we can pass a str8 up Character object to the QuestVariableFactories, to be used in requirements and modifications
			Quest quest = null;
			
			// At most 50 attempts. Each failed source is removed, so the loop also ends once the
			// sources run out.
			for(int i = 0; i < 50; i++)
			{
				DLogger.Log($"[RollForQuest] [i = {i}] Final quest source list: {questSources.ToStringList(", ")}", DTags.Quest);
				DLogger.Log($"[RollForQuest] [i = {i}] Corresponding weights of the final quest source list: {questSourcePriorities.ToStringList(", ")}", DTags.Quest);
			
				if(source != null)
					DLogger.Log($"[RollForQuest] [i = {i}] Considering quest source {source} with NPC {npc} as quest-giver", DTags.Quest);
				else
					DLogger.Log($"[RollForQuest] [i = {i}] We have no available quest source with NPC {npc} as quest-giver", DTags.Quest);

				quest = source?.PickQuest(random, request);

				if(quest == null)
				{
					//Remove the source and the weight from the list, then pick a new source, or just break
					if(source == null)
						break;
					// The same index is removed from both lists, which keeps sources and weights
					// paired for the next draw.
					int idx = questSources.IndexOf(source);
					questSources.RemoveAt(idx);
					questSourcePriorities.RemoveAt(idx);
					
					if(questSources.None())
						break;
					
					source = random.ChooseWeightedCustom(questSources, questSourcePriorities);
					continue;
				}

				//Actually found a quest
				DLogger.Log($"[RollForQuest] [i = {i}] Picked quest {quest} for NPC {npc}!", DTags.Quest);
				break;
			}

			if(quest == null)
			{
				DLogger.Log($"[RollForQuest] Could not find a quest for NPC {npc}", DTags.Quest);
			}

			// The result, null included, is stored on the current session. This requires
			// Instance.session to be set, as OnTalkTo does.
			Instance.session.cachedQuest = quest;
			return quest;
		}

		/// <summary>
		/// Copies the active sources and drops nulls, giving the caller a list it can trim without
		/// touching the source list itself.
		/// </summary>
		private static List<QuestSource> GetAvailableQuestSources(QuestSourceList sourceList)
		{
			List<QuestSource> sources = new List<QuestSource>();

			foreach(QuestSource source in sourceList.ActiveSources)
			{
				if(source == null)
					continue;

				sources.Add(source);
			}

			return sources;
		}

		#endregion 

		#endregion
		
		#region Accessors
		public static List<Quest> GetActiveQuests(Character npc)
		{
			// Matches on the "Quest Giver" variable. HasActiveQuestFor matches the questGiver
			// field set in AcceptQuest instead, so the two agree only when both point at the same
			// character.
			return Instance.activeQuests.Where(x => x.GetVariable<Character>("Quest Giver") == npc).ToList();
		}

		public static bool HasActiveQuestFor(Character npc)
		{
			return Instance.activeQuests.Any(quest => quest.questGiver == npc);
		}
		
		/// <summary>
		/// Quest Prompts consist of an optional hint, as well as any additional quest prompts 
		/// </summary>
		/// <param name="npc"></param>
		/// <returns></returns>
		public static List<QuestPrompt> GetQuestPrompts(Character npc)
		{
			List<QuestPrompt> result = new List<QuestPrompt>();
			IEnumerable<QuestPrompt> prompts = GetCurrentQuestActions(npc);

			// At most one hint is kept, picked by ChooseOne from all available hints, and placed
			// first. Every non-hint prompt follows in the order GetCurrentQuestActions produced.
			QuestHint       hint       = prompts.OfType<QuestHint>().ChooseOne();
			prompts = prompts.Where(x => !(x is QuestHint));

			if(hint != null)
				result.Add(hint);
				
			result.AddRange(prompts);
			return result;
		}

		/// <summary>
		/// Return the quest relevant item types. Null values are ignored. List may be empty.
		/// Parses the array of quest conditions in the current quest phase.
		/// </summary>
		/// <param name="quest"></param>
		/// <returns></returns>
		public static IEnumerable<Type> GetQuestRelatedItemTypes(Quest quest)
		{
			return GetQuestRelatedItemTypes(quest, quest.CurrentPhase);
		}

		/// <summary>
		/// Return the quest relevant item types. Null values are ignored. List may be empty.
		/// Parses the array of quest conditions in the current quest phase.
		/// </summary>
		/// <param name="quest"></param>
		/// <param name="phase">The phase of the quest we want to check</param>
		/// <returns></returns>
		public static IEnumerable<Type> GetQuestRelatedItemTypes(Quest quest, QuestPhase phase)
		{
            // A null phase, as for a quest with no current phase, yields no options and therefore
            // an empty result.
            var options = (phase?.prompts ?? new List<QuestPrompt>()).SelectMany(p => p.options);
            var conditions = options.SelectMany(o => o.prerequisites);

			var cgs = conditions.OfType<ConditionHasCollectedX>();
			var crs = conditions.OfType<ConditionMeetsItemRequirement>().Concat(conditions.OfType<ConditionMeetsItemRequirements>().SelectMany(x => x.requirements));
			var chs = conditions.OfType<ConditionHasItem>();
			var cts = conditions.OfType<ConditionHasItemOfType>();
			
			List<Type> types = new List<Type>();
			// Gather conditions carry no item type of their own. Every gather tracker in the
			// quest's variables contributes its type, whether or not it belongs to this phase.
			if(cgs.Any())
			{
				types.AddRange(quest.variables.Values.OfType<QuestGatherTracker>().Select(t => t.type));
			}
			types.AddRange(crs.Select(x => x.GetTypeToGenerate()).Where(x => x != null));
			// A HasItem condition names a quest variable. The type comes from the item stored
			// under that name, and unset variables are skipped.
			types.AddRange(chs.Select(x => quest.GetVariable<Item>(x.itemVariable)?.GetType()).Where(x => x != null));
			types.AddRange(cts.Select(x => x.itemType).Where(x => x != null));

			// Several conditions can name the same type, so duplicates are removed.
			return types.Distinct();
		}
		
		/// <summary>
		/// Return the quest relevant Creatures. Null values are ignored. List may be empty.
		/// Parses the array of quest conditions in the current quest phase.
		/// </summary>
		/// <param name="quest"></param>
		/// <returns></returns>
		public static IEnumerable<RaceType> GetQuestRelatedCreatures(Quest quest)
		{
			return GetQuestRelatedCreatures(quest, quest.CurrentPhase);
		}

		/// <summary>
		/// Return the quest relevant Creatures. Null values are ignored. List may be empty.
		/// Parses the array of quest conditions in the current quest phase.
		/// </summary>
		/// <param name="quest"></param>
		/// <param name="phase">The phase of the quest we want to check</param>
		/// <returns></returns>
		public static IEnumerable<RaceType> GetQuestRelatedCreatures(Quest quest, QuestPhase phase)
		{
            var options = (phase?.prompts ?? new List<QuestPrompt>()).SelectMany(p => p.options);
            var conditions = options.SelectMany(o => o.prerequisites);

			var cks = conditions.OfType<ConditionHasKilledX>();
			
			var races = new List<RaceType>();
			// Any kill condition in the phase pulls in the race of every kill tracker held in the
			// quest's variables.
			if(cks.Any())
			{
				races.AddRange(quest.variables.Values.OfType<QuestKillTracker>().Select(t => t.race));
			}

			// Further races come from OnKill subscriptions, both quest-level and this phase's,
			// whose counter variable is compared by a variable-valued script check in this phase.
			// param1 is turned into a race through Race.GenerateByType, and names it cannot
			// resolve are dropped.
			List<EventVariableSubscription> allSubscriptions = quest.json.subscriptions.ToList();
			allSubscriptions.AddRange(quest.json.questPhases.FirstOrDefault(p => p.name == phase.name)?.subscriptions ?? new List<EventVariableSubscription>());
			allSubscriptions.RemoveAll(x => x.eventName != "OnKill");

			HashSet<string> phaseKillTrackerVariableNames = conditions.OfType<ConditionCheckScriptVariable>()
				.Where(x => x.check.valueIsVariable)
				.Select(x => x.check.name)
				.ToHashSet();

			races.AddRange(allSubscriptions
				.Where(x => phaseKillTrackerVariableNames.Contains(x.variableName))
				.Select(x => Race.GenerateByType(x.param1))
				.Where(x => x != null)
				.Select(x => x.type));

			return races.Distinct();
		}

		/// <summary>
		/// Pairs each menu item of every active quest's current phase with its quest, so a
		/// selection can be traced back to the quest it belongs to.
		/// </summary>
		public static List<(Quest, QuestMenuItem)> GetAvailableMenuItems()
		{
			List<(Quest, QuestMenuItem)> result = new List<(Quest, QuestMenuItem)>();

			foreach(QuestPhase phase in Instance.ActiveQuestPhases)
			{
				foreach(QuestMenuItem qmi in phase.menuItems)
				{
					result.Add((phase.quest, qmi));
				}
			}
			return result;
		}

		/// <summary>
		/// Collects prompts whose IsAvailable passes for this NPC and the owning quest, following
		/// the order of activeQuests.
		/// </summary>
		private static IEnumerable<QuestPrompt> GetCurrentQuestActions(Character npc)
		{
			List<QuestPrompt> prompts = new List<QuestPrompt>();
			foreach(QuestPhase phase in Instance.ActiveQuestPhases)
			{
				foreach(QuestPrompt prompt in phase.prompts)
				{
					if(prompt.IsAvailable(npc, phase.quest))
						prompts.Add(prompt);
				}
			}

			return prompts;
		}

		/// <summary>
		/// Quests without a current phase are left out. The property reads through Instance rather
		/// than this object.
		/// </summary>
		private IEnumerable<QuestPhase> ActiveQuestPhases => Instance.activeQuests.Where(x => x.CurrentPhase != null).Select(x => x.CurrentPhase);
		#endregion

		#region Quest Reactions
		
		/* Handles Reactions for a quest. These are listed in the QuestPhaseJSON as a
		 * listref of "reactions"
		 */
		
		public static List<QuestReaction> GetQuestReactions(Character npc, ReactionType type)
		{
			// Gathers the reactions of every active phase, then keeps those of the requested type
			// that report themselves available for the NPC.
			return Instance.ActiveQuestPhases.SelectMany(x => x.reactions).Where(x => x.type == type).Where(x => x.IsAvailable(npc)).ToList();
		}

		#endregion

		/// <summary>
		/// Drops the system so the next Instance access builds a new one and runs the constructor
		/// again, and clears the dialogue node cache. The static template and disabled-quest caches
		/// are kept.
		/// </summary>
		public static void ResetQuests()
		{
			Game.Instance.questSystem = null;
			dialogueNodeCache.Clear();
		}

		public static List<Quest> GetCurrentInvolvedQuests(Character npc)
		{
			return Instance.activeQuests.Where(quest => quest.GetCurrentInvolvedNPCs().NpcList.Contains(npc)).ToList();
		}
		
		/// <summary>
		/// Fetches the templates first, which also fills disabledQuests, so the disabled check that
		/// follows has data. A disabled guid is reported as disabled rather than missing. The
		/// matching quest is then copied once more through CloneQuest.
		/// </summary>
		public static Quest GetCloneQuestByGUID(string guid)
		{	
			List<Quest> quests = GetQuestTemplatesFromJSON();
			if(quests == null || quests.Count == 0)
			{
				DLogger.Error("No quests have been loaded in. This list should never be null or empty. Will return null.", DTags.Quest);
				return null;
			}
			
			if(disabledQuests.Contains(guid))
			{
				DLogger.Error($"The quest with GUID {guid} has been disabled.", ErrorSeverity.Minor, DTags.Quest);
				return null;
			} 

			Quest quest = quests.Find(x => x.guid == guid);
			if(quest == null)
			{
				DLogger.Error($"No quest found with the GUID {guid}.", ErrorSeverity.Minor, DTags.Quest);
				return null;
			}

			return CloneQuest(quest);
		}

		/// <summary>
		/// A copy is a full re-import of the stored QuestJSON. It shares no phases, triggers,
		/// effects or variable factories with the source quest, but it does share the QuestJSON
		/// itself and any dialogue nodes served from dialogueNodeCache.
		/// </summary>
		private static Quest CloneQuest(Quest quest)
		{
			Quest clone = ImportFromJSON(quest.json);
			if(clone == null)
			{
				DLogger.Error($"Even though we found a quest matching the title {quest.title}, we could not recreate it from the original quest.json. Will return null. Original quest.json: {quest.json}", DTags.Quest);
				return null;
			}

			return clone;
		}
		
		public static Quest GetActiveQuestByGUID(string guid)
		{
			// With the null-conditional operator, a null list gives null instead of throwing.
			return Instance.activeQuests?.Find(x => x.guid == guid);
		}
		
		/// <summary>
		/// Save form of the system: active quests are stored as save ids, and completed and failed
		/// quests as guid lists.
		/// </summary>
		[Serializable]
		public class DataRow : BaseDataRow
		{
			public List<ulong>          activeQuests        = new List<ulong>();
			public List<string>       completedQuests     = new List<string>();
			public List<string>       failedQuests        = new List<string>();

			/// <summary>
			/// Each row takes the next save id and records its own type name in rowType.
			/// </summary>
			public DataRow()
			{
				id          = GameSaveSystem.GetNextId();
				rowType     = typeof(DataRow).ToString();
			}

			/// <summary>
			/// Builds a new system from the guid lists only. Active quests are restored later by
			/// FillReference, once their rows can be resolved. The lists are assigned rather than
			/// copied, and the constructor proposes its default sources again.
			/// </summary>
			public override ISaveable Extract()
			{
				var original = new QuestSystem();
				original.completedQuests      = completedQuests;
				original.failedQuests         = failedQuests;
				return original;
			}
		}

		/// <summary>
		/// If this object was already written during this save pass, the existing id is returned,
		/// so the system is written only once even when several objects refer to it. The row is
		/// saved before the active quests are converted to ids.
		/// </summary>
		public virtual ulong CreateDataRow()
		{
			if(GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.activeQuests.ToID(activeQuests);

			// The guid lists are shared with the row rather than copied.
			row.completedQuests     = completedQuests;
			row.failedQuests        = failedQuests;

			return row.id;
		}

		/// <summary>
		/// Turns the saved ids back into Quest objects, then keeps only quests whose guid is not
		/// empty.
		/// </summary>
		public virtual void FillReference(BaseDataRow row)
		{
			DataRow      quest = (DataRow) row;

			activeQuests.ToReferencedObject(quest.activeQuests);

			activeQuests = activeQuests.Where(x => !x.guid.IsEmpty()).ToList();
		}		
	}
}
