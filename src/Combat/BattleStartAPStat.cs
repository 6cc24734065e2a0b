/*
 * Starting-AP stat bound to Stat.BattleStartAP; Stats.Find(Stat.BattleStartAP) matches its name
 * "BattleStartAPStat".
 */
namespace Archmage.Combat
{
    public class BattleStartAPStat : StatData
    {
        public override string GetName() => "BattleStartAPStat";
        public override string GetDisplayName() => "Starting AP";

        public BattleStartAPStat()
        {
            stat = Stat.BattleStartAP;
            showInCoreTab = false;
        }
    }
}
