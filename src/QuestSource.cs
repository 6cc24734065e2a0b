/*
 * Holds a pool of quest templates whose tags include every required tag, and picks one at random
 * that can still be offered. Create turns a source type into required tags, swapping in an
 * expiring QuestSourceSpecific for lair types, then fills the pool. PickQuest filters the pool
 * through IsValid, which reads the shared QuestSystem instance's active, completed and failed
 * quests, then optionally narrows by the requesting NPC's job. Saving writes a row of the source
 * list id, pool ids and tag sets; loading creates a bare object in Extract and restores fields in
 * FillReference.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class QuestSource : ISaveable
    {
        /// <summary>
        /// List of Quests available from this source.
        /// </summary>
        public List<Quest> questPool = new List<Quest>();

        /// <summary>
        /// List of tags required in a quest for it to be in our questPool.
        /// </summary>
        public List<string> tagsRequired = new List<string>();

        /// <summary>
        /// Tags to identify NPCs who will use this source.
        /// </summary>
        public HashSet<string> npcTags = new HashSet<string>();

        /// <summary>
        /// QuestSourceList containing this source.
        /// </summary>
        public QuestSourceList sourceList;

        public override string ToString()
        {
            return $"QuestSource_{{" +
                $"Tags: {tagsRequired.ToStringList()}" +
                $"|NpcTags: {npcTags.ToStringList()}" +
                $"|QuestPool: {questPool.ToStringList()}" +
                $"}}";
        }

        /// <summary>
        /// Returns whatever ChooseOne yields from the filtered candidates; only a non-null result
        /// gets its source set to this instance.
        /// </summary>
        public virtual Quest PickQuest(System.Random random, QuestRequest request = null)
        {
            if (request?.payload is Character npc)
            {
                DLogger.Log($"[PickQuest] Considering quest source {this} with NPC {npc} as quest-giver", Tags.QuestSources);
            }
            else
            {
                DLogger.Log($"[PickQuest] Considering quest source {this}", Tags.QuestSources);
            }

            Quest result;

            // Validity is checked first, so job matching and variable initialization only ever
            // touch quests that are still offerable.
            List<Quest> validQuests = GetValidQuests();
            DLogger.Log($"[PickQuest] Valid quests from source: {validQuests.ToStringList()}", Tags.QuestSources);

            if (request?.payload is Character character)
            {
                List<Quest> validQuestsSpecificToNpc = new List<Quest>();
                foreach (Quest quest in validQuests)
                {
                    // Universal quests are added without calling InitializeQuestVariables.
                    if (quest.questGiverJob == JobType.None) // quest is universal
                    {
                        validQuestsSpecificToNpc.Add(quest);
                    }
                    else if (character.Job != null && character.Job.JobType == quest.questGiverJob)
                    {
                        // Initialization runs during filtering, not after the choice, so every
                        // job-matching quest is initialized with this NPC even if another quest is
                        // picked; a false return drops it.
                        if (quest.InitializeQuestVariables(character))
                        {
                            validQuestsSpecificToNpc.Add(quest);
                        }
                    }
                }
                DLogger.Log($"[PickQuest] Valid quests specifically for NPC {character}: {validQuestsSpecificToNpc.ToStringList()}", Tags.QuestSources);
                result = validQuestsSpecificToNpc.ChooseOne(random);
            }
            else
            {
                // Without a Character payload, quest-giver jobs are ignored and any valid quest
                // can be chosen.
                result = validQuests.ChooseOne(random);
            }

            if (result != null)
            {
                DLogger.Log($"[PickQuest] We found an appropriate quest: {result}", Tags.QuestSources);
                result.source = this;
            }

            return result;
        }

        /// <summary>
        /// A quest with a null guid or one already active is never valid. Repeatable quests pass
        /// once those two checks pass; completion, failure and prerequisites are only checked for
        /// non-repeatable ones.
        /// </summary>
        internal static bool IsValid(Quest quest)
        {
            if (quest.guid == null)
            {
                return false;
            }

            // Check if it's in our active quests
            if (QuestSystem.Instance.activeQuests.Any(x => x.guid == quest.guid))
            {
                return false;
            }

            if (!quest.repeatable)
            {
                // It's complete or failed
                if (quest.questCompleted || QuestSystem.Instance.completedQuests.Contains(quest.guid))
                {
                    return false;
                }

                // We've failed this quest
                if (QuestSystem.Instance.failedQuests.Contains(quest.guid))
                {
                    return false;
                }

                // There's a prerequisite quest, but it's not completed
                if (quest.json.prerequisiteQuestCompletion != null)
                {
                    // The prerequisite is matched by its guid against the completed-quest guids,
                    // so a completed prerequisite unlocks this quest.
                    if (!QuestSystem.Instance.completedQuests.Contains(quest.json.prerequisiteQuestCompletion.guid))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public virtual List<Quest> GetValidQuests()
        {
            // Recomputed on every call, so changes in QuestSystem state show up immediately.
            return questPool.Where(quest => IsValid(quest)).ToList();
        }

        /// <summary>
        /// Pick the quests from the database that carry all of the tags
        /// required by this quest source.
        /// </summary>
        public void PopulatePool()
        {
            // The pool is rebuilt from scratch, so calling this again never leaves stale or
            // duplicate templates.
            questPool = new List<Quest>();

            foreach (Quest template in QuestSystem.GetQuestTemplatesFromJSON(false))
            {
                // For tags "kill" and "bandit", a template tagged only "kill" is skipped, while
                // one tagged "kill", "bandit" and "forest" is kept.
                if (template.tags.ContainsAll(tagsRequired))
                {
                    questPool.Add(template);
                }
            }
        }

        /// <summary>
        /// Remove this quest source from its quest source list, stopping
        /// the flow of new quests.
        /// </summary>
        public void Remove()
        {
            // A source that was never proposed to a list has no sourceList, and removal does
            // nothing.
            if (sourceList == null)
            {
                return;
            }
            sourceList.RemoveSource(this);
        }

        /// <summary>
        /// For example, NearbyWolfLair yields a QuestSourceSpecific with a one-month duration and
        /// tags "kill" and "wolf", while Gather yields a plain QuestSource tagged "gather".
        /// </summary>
        public static QuestSource Create(QuestSourceType type)
        {
            QuestSource source = new QuestSource();
            List<string> tagsRequired = new List<string>();
            HashSet<string> npcTags = new HashSet<string>();
            bool specificSource = false;

            switch (type)
            {
                case QuestSourceType.Test:
                    tagsRequired.Add("test");
                    // Only the Test type fills npcTags; every other type leaves it empty.
                    npcTags.Add("test");
                    break;
                case QuestSourceType.TownDefaultState:
                    tagsRequired.Add("gather");
                    break;
                case QuestSourceType.Gather:
                    tagsRequired.Add("gather");
                    break;
                case QuestSourceType.NearbyBanditLair:
                    specificSource = true;
                    tagsRequired.Add("kill");
                    tagsRequired.Add("bandit");
                    break;
                case QuestSourceType.NearbyGoblinLair:
                    specificSource = true;
                    tagsRequired.Add("kill");
                    tagsRequired.Add("goblin");
                    break;
                case QuestSourceType.NearbySkeletonLair:
                    specificSource = true;
                    tagsRequired.Add("kill");
                    tagsRequired.Add("skeleton");
                    break;
                case QuestSourceType.NearbySpiderLair:
                    specificSource = true;
                    tagsRequired.Add("kill");
                    tagsRequired.Add("spider");
                    break;
                case QuestSourceType.NearbyWolfLair:
                    specificSource = true;
                    tagsRequired.Add("kill");
                    tagsRequired.Add("wolf");
                    break;
                case QuestSourceType.StarterQuests:
                    tagsRequired.Add("starter");
                    break;
                default:
                    // An unsupported type still returns a plain source, with no required tags,
                    // after its pool is populated.
                    DLogger.Error(742, $"Create({type}) is unsupported.", Tags.QuestSources);
                    break;
            }

            if (specificSource)
            {
                // duration must be set before SetExpiration, which computes the date from it at
                // that moment; priority is left at zero.
                QuestSourceSpecific specific = new QuestSourceSpecific() { duration = 1 };
                specific.SetExpiration();
                source = specific;
            }

            // Tags are assigned after the possible swap so they land on the returned object, and
            // PopulatePool must come last because it reads tagsRequired.
            source.tagsRequired = tagsRequired;
            source.npcTags = npcTags;
            source.PopulatePool();

            return source;
        }

        #region Saving

        public virtual ulong CreateDataRow()
        {
            // An object already written returns its existing row id, so a source shared by several
            // owners is saved once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            QuestSourceDataRow row = new QuestSourceDataRow();
            // The row is saved before SetBaseQuestSourceRow because filling it recurses into the
            // source list, whose CreateDataRow saves its active sources, this one included.
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseQuestSourceRow(this);

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            QuestSourceDataRow questSourceRow = row as QuestSourceDataRow;

            // Restored after Extract, since the referenced list row may not have been turned into
            // an object when Extract ran.
            sourceList = GameSaveSystem.GetById(questSourceRow.sourceListID) as QuestSourceList;

            questPool.ToReferencedObject(questSourceRow.questPoolIDs);
            // The tag collections are taken from the row by reference, not copied.
            tagsRequired = questSourceRow.tagsRequired;
            npcTags = questSourceRow.npcTags;
        }

        public class QuestSourceDataRow : BaseDataRow
        {
            public ulong sourceListID;

            public List<ulong> questPoolIDs = new List<ulong>();

            public List<string> tagsRequired = new List<string>();

            public HashSet<string> npcTags = new HashSet<string>();

            public QuestSourceDataRow() : base()
            {
                // Each row takes its id when constructed, and CreateDataRow returns that id.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(QuestSourceDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Returns an empty source; every field is filled in later by FillReference.
                return new QuestSource();
            }

            public virtual void SetBaseQuestSourceRow(QuestSource questSource)
            {
                // Zero is written when the source belongs to no list.
                this.sourceListID = questSource.sourceList?.CreateDataRow() ?? 0;

                this.questPoolIDs.ToID(questSource.questPool);

                this.tagsRequired = questSource.tagsRequired;
                this.npcTags = questSource.npcTags;
            }
        }

        #endregion Saving
    }
}
