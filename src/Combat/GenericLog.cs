/*
 * Log with no headline and unindented record lines, so only the records appear.
 */
namespace Archmage.Combat
{
    public class GenericLog : BattleLog
    {
        public GenericLog()
        {
            indentForRecords = "";
        }
        
        protected override string GetOverview()
        {
            return "";
        }
    }
}
