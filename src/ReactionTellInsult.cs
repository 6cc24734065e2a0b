/*
 * Lets a character insult a target. Before the reaction runs, prep step 0 offers a cached set of
 * three generated insults, and choosing one stores its text. OnDo may award Perform experience. It
 * then derives a negative relationship change from the actor's Perform total and records an Insult
 * memory on the target. Finally it resets the target's timeForPlayer fact and lowers the
 * reputation of the target's hometown by 2.
 */
using System.Collections.Generic;
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class ReactionTellInsult : Reaction
    {
        public string insult;
        /// <summary>
        /// Number of insults generated for the prep step. It is also the d3 value that earns
        /// Perform experience.
        /// </summary>
        const int insultOptions = 3;

        public override string GetDescription()
        {
            return $"Insult";
        }

        /// <summary>
        /// Maps each insult's text to the action that selects it. It stays null until step 0 is
        /// first requested.
        /// </summary>
        Dictionary<string, System.Action> actionCache;
        public override Dictionary<string, System.Action> GetPrepStep(int id)
        {
            // Only step 0 exists here; any other id returns null.
            if (id == 0)
            {
                return GetInsultsAsActionList();
            }
            
            return null;
        }

        Dictionary<string, Action> GetInsultsAsActionList()
        {
            // Built once per instance, so a repeated request offers the same insults instead of
            // generating new ones.
            if (actionCache != null)
                return actionCache;
            
            actionCache = new Dictionary<string, Action>();

            List<string> insults = InsultEngine.GenerateMultiple(target, insultOptions);
            // Dictionary.Add throws if two generated insults have the same text.
            foreach (var insult in insults)
            {
                actionCache.Add(insult, () =>
                {
                    // Each lambda captures its own foreach variable, so picking an option stores
                    // that option's text. The this. prefix separates the field from the loop
                    // variable.
                    this.insult = insult;
                });
            }

            return actionCache;
        }

        public override void OnDo()
        {
            base.OnDo();

            // Experience is granted only when the d3 roll equals insultOptions, which is 3.
            if (utility.d3() == insultOptions)
            {
                character.GetStats().AddStatExp(Stat.Perform, 1);
            }

            // calculate effects
            var reactionEffects = CalculateReactionEffects(0, Stat.Perform);
            ApplyReactionEffects(reactionEffects);
            
            // Reset after the memory is recorded, followed by a fixed reputation loss of 2 for the
            // target's hometown.
            target.Set(Facts.timeForPlayer, 0);
            int reputationChange = -2;
            target.Hometown.UpdateReputation(reputationChange);
        }

        int CalculateActionStrength(Stat stat)
        {
            // The cast truncates the total before it is multiplied. A total of 4.6 gives -(20 + 4
            // * 5) = -40, and a total of 0 gives -20.
            return -(20 + (int)character.GetTotalStatValue(stat) * 5);
        }

        public override ReactionEffects CalculateReactionEffects(int roll, Stat stat)
        {
            // The outcome is fixed at Success. Only the stat total shapes the effect, and the
            // interaction modifier stays at 0.
            SkillTestResult skillTestResult = new SkillTestResult()
            {
                testResult = TestResult.Success
            };

            int memoryStrengthModifier = CalculateActionStrength(stat);
            int interactionStrengthModifier = 0;

            return new ReactionEffects(memoryStrengthModifier, interactionStrengthModifier, skillTestResult);
        }

        public override void ApplyReactionEffects(ReactionEffects reactionEffects)
        {
            string insultDescription = "test";
            target.Interact(MemoryType.Insult, $"Insulted {insultDescription}", Game.Instance.player, reactionEffects.relationshipChange, true);
        }

        public override ReactionEffectRange GetReactionEffectRange()
        {
            return new ReactionEffectRange()
            {
                relationshipMin = -(20 + (int)Game.Instance.player.GetTotalStatValue(Stat.Persuasion) * 5),
                relationshipMax = 0,
                wellbeingMin = 0,
                wellbeingMax = 0
            };
        }

        public override ulong CreateDataRow()
        {
            // Returns the id this reaction already has in the current save rather than writing
            // another row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseReactionRow(this);
            return row.id;
        }

        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Records Archmage.ReactionTellInsult+DataRow as the row type.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellInsult();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
