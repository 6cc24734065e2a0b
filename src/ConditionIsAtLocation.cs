/*
 * Met when the player's current location equals the Location held in the named quest variable; the
 * variable name is used exactly as given.
 */
using Archmage.Bard.Shared;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsAtLocation : QuestCondition
    {
        public string variableName;

        public ConditionIsAtLocation(string variableName)
        {
            this.variableName = variableName;
        }

        public override bool IsMet(object self, Quest quest)
        {
            Location loc = quest.GetVariable<Location>(variableName);
            return Game.Instance.player.currentLocation == loc;
        }
    }
}
