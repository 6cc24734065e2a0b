using System;
using Defiance;


namespace Archmage
{
    /// <summary>
    /// Adds an int to a quest variable, starting from 0 when the variable is absent.
    /// </summary>
    public class QuestEffectVarInt : QuestEffect
    {
        protected int varInt = 999999;
        protected string varName = "";


        /// <summary>
        /// Set a variable within a quest.
        /// Its important to remember that "incrementInt" is just that - it increments whatever its target value is to.
        /// </summary>
        /// <param name="_varName">The name of the new variable to add to the quest</param>
        /// <param name="_varInt">The amount by which to increment the variable</param>
        public QuestEffectVarInt(string _varName, int _varInt)
        {
            // Names are upper-cased to match the keys used by the quest.
            varName = _varName.ToUpper();
            varInt = _varInt;
        }

        public override void Execute(Quest quest)
        {
            // Seeding with 0 means the first run stores varInt itself; for example, 5 is stored as
            // 5.
            if (!quest.variables.ContainsKey(varName))
                quest.variables[varName] = 0;

            int newVal = quest.GetVariable<int>(varName);
            quest.variables[varName] = newVal + varInt;

            DLogger.Log($"Quest Variable now: {varName} {quest.variables[varName]}", ProcessTag.QuestSystem);
        }
    }
}
