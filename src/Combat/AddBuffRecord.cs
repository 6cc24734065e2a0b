/*
 * Battle record for a buff being added to a target: Dispatch and DispatchUX raise the buff-added
 * events, and GetLog writes a log line.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class AddBuffRecord : BuffRelatedRecord, IBattleLoggable
    {
        public AddBuffRecord(BattleBuff buff, BattleObject target)
        {
            this.buff = buff;
            this.target = target;
        }

        public override async Task Dispatch()
        {
            await EventCombatBuffAdded.Dispatch(target, buff);
        }

        public override async Task DispatchUX()
        {
            await EventCombatBuffAddedUX.Dispatch(target, buff);
        }

        public string GetLog(string indent)
        {
            // Hidden buffs produce an empty string, which BattleLog.GetLog skips, so they never
            // appear in the log.
            if (!buff.myTemplate.isVisible)
            {
                return "";
            }
            return $"{indent}{TargetName} gained {BuffName}.";
        }

        public override string ToString()
        {
            return "AddedBuff " + buff.name + " to " + target.name + $" (\"{tag}\")";
        }
    }
}
