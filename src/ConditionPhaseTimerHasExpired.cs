/*
 * Met once game time reaches the phase start plus the given number of hours.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionPhaseTimerHasExpired : QuestCondition
    {
        WorldDate timeOfPhaseStart;
        int timeInHoursTillExpiration;
        public ConditionPhaseTimerHasExpired(WorldDate timeOfPhaseStart, int timeInHoursTillExpiration)
        {
            this.timeOfPhaseStart = timeOfPhaseStart;
            this.timeInHoursTillExpiration = timeInHoursTillExpiration;
        }

        public override bool IsMet(object self, Quest quest)
        {
            // The deadline is recomputed on each call; a phase started at 08:00 with 6 hours is
            // met from 14:00 on.
            WorldDate expirationTime = timeOfPhaseStart.AddHours(timeInHoursTillExpiration);
            return Game.Instance.Now.CompareTo(expirationTime) >= 0; //Expired if Now is past the expiration time
        }
    }
}
