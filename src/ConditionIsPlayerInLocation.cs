/*
 * Met when the player's current location is the Location held in the named quest variable.
 */
using Archmage.Bard.Shared;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsPlayerInLocation : QuestCondition
    {
        public string locationVariable;

        public ConditionIsPlayerInLocation(string locationVariable)
        {
            this.locationVariable = locationVariable;
        }

        public override bool IsMet(object self, Quest quest)
        {
            Location loc = quest.GetVariable<Location>(locationVariable);
            // An unset location variable fails here instead of being compared.
            if (loc == null)
            {
                return false;
            }
            return (Game.Instance.player.currentLocation == loc);
        }
    }
}
