/*
 * Groups the spell, major and minor upgrade unlocks tied to one level.
 */
namespace Archmage {
public class CumilativeLevelUnlockData
{
	public SpellButtonUnlockData unlockableSpellData;
	
	public SchoolUpgradeUnlockData unlockableMajorUpgradesData;
	public MinorUpgradeDataObject minorUpgradeData;
	public int level;
}
}
