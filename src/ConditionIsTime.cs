/*
 * Met only while game time shows the exact stored hour and minute, on any day; 14 and 30 match
 * 14:30 alone.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsTime : QuestCondition
    {
        public int hour;
        public int minute;

        public ConditionIsTime(Quest quest, int hour, int minute)
        {
            this.hour = hour;
            this.minute = minute;
        }

        public override bool IsMet(object self, Quest quest)
        {
            return ((Game.Instance.Now.Hour == hour) && (Game.Instance.Now.Minute == minute));
        }
    }
}
