/*
 * A quest prompt that offers a hint at most once per session, and never in a conversation where a
 * quest was already spawned. OnReceivedHint records the hint in the session's hintsAsked list, and
 * IsAvailable checks that list.
 */
using Defiance.SaveSystem;
using System;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class QuestHint : QuestPrompt
    {
        [ForSerializationOnly]
        private QuestHint() { }
        public QuestHint(Quest quest)
        {
            
        }

        /// <summary>
        /// Both session checks run first; the base dialogue-option check applies only when neither
        /// blocks.
        /// </summary>
        public override bool IsAvailable(Character npc, Quest quest)
        {
            var session = QuestSystem.Instance.session;
            if (session.hintsAsked.Contains(this))
            {
                return false;
            }
            if (session.spawnedQuestThisConversation)
            {
                return false;
            }
            return base.IsAvailable(npc, quest);
        }

        public void OnReceivedHint()
        {
            QuestSystem.Instance.session.hintsAsked.Add(this);
        }

        /// <summary>
        /// The row holds only id and row type, so Extract returns a new hint with no options.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }

        public class DataRow : QuestPrompt.QuestPromptDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new QuestHint();
            }
        }
    }
}
