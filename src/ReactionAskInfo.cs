/*
 * Builds a two-step menu for asking someone about a third person. Step 0 lists every character in
 * the asker's relationships, and step 1 lists up to three question topics. Each entry's action
 * stores the choice in about or question. The question menu is built once and cached, so later
 * calls get the same entries. DataRow and CreateDataRow write the reaction to the shared save
 * system and rebuild it.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;
using Random = System.Random;

namespace Archmage
{
    public class ReactionAskInfo : Reaction
    {
        /// <summary>
        /// Set by a step 0 action; it stays null until one of those actions runs.
        /// </summary>
        public Character about;
        public Question question;

        public enum Question
        {
            Job,
            Family,
            Birthday,
            Skills,
            FavoriteFood,
            ReasonHere,
            Reputation
        }

        public override string GetDescription()
        {
            return "Ask Info About...";
        }

        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Callers pass the step index, and any index other than 0 or 1 yields null.
        /// </summary>
        public override Dictionary<string, Action> GetPrepStep(int id)
        {
            switch (id)
            {
                case 0: return GetCharactersActionList();
                case 1: return GetQuestionsActionList();
            }
            return null;
        }

        private Dictionary<string, Action> GetCharactersActionList()
        {
            Dictionary<string, Action> actionList = new Dictionary<string, Action>();

            foreach (Character characterAskAbout in character.relationships.Keys)
            {
                string name = characterAskAbout.FullName;
                // The person being spoken to is labelled "you" rather than by full name.
                if (characterAskAbout == target)
                {
                    name = "you";
                }

                actionList.Add(string.Format("Ask about {0}", name),
                    () => { about = characterAskAbout;});
            }

            return actionList;
        }

        private Dictionary<string, Action> actionCache;
        private Dictionary<string, Action> GetQuestionsActionList()
        {
            // Once built, the same dictionary is returned, so the questions offered never change
            // for this reaction object.
            if (actionCache != null)
            {
                return actionCache;
            }

            actionCache = new Dictionary<string, Action>();
            Array allQuestions = Enum.GetValues(typeof(Question));

            List<Question> questions = new List<Question>();
            foreach (Question question in allQuestions)
            {
                questions.Add(question);
            }
                
            // At most three questions are offered, and the count check ends the loop early if the
            // list runs out first.
            for (int i = 0; i < 3; i++)
            {
                if (questions.Count == 0)
                {
                    break;
                }
                
                // Declared inside the loop, so each lambda captures its own question; it also
                // shadows the field, which is why this.question is used below.
                Question question = questions.Take();
                    
                actionCache.Add(string.Format("{0}", question.ToSpacedString()), () =>
                {
                    this.question = question;
                });
            }
            
            return actionCache;
        }

        public override void OnDo()
        {
            base.OnDo();
        }
        
        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ReactionAskInfo reaction = new ReactionAskInfo();
                SetBaseReaction(reaction);

                return reaction;
            }
        }        
        
        public override ulong CreateDataRow()
        {
            // An object already written during this save returns its existing row id, so shared
            // references reuse one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
        }

    }
}
