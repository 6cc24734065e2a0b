/*
 * The score comes from values[1], not the template, so values needs at least two entries.
 */
namespace Archmage.Legacy
{
    public class LegacyActivityKillRival : LegacyActivity
    {
        public override int GetScore()
        {
            return values[1];
        }
    }
}
