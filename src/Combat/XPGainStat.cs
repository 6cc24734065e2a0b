/*
 * Abstract stat base that adds a public School field, associatedSchool.
 */
namespace Archmage.Combat
{
    public abstract class XPGainStat : StatData
    {
        public School associatedSchool;
    }
}
