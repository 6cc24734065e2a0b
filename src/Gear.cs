/*
 * Serves as the base for consumable and tool items and as their factory. Every Gear starts with a
 * 2-to-3 effect duration range that subclasses such as LiquidFire read in their own constructors.
 * CreateGear maps each GearType value to a new instance of the matching subclass.
 */
namespace Archmage
{
	public class Gear : Item
	{
		public enum GearType { Acid, Caltrops, ClimbingKit, Crowbar, DispelGem, LiquidFire, Lockpick, Manacle, Net, Oil, Pickaxe, Prisoner, Purse, Rope, Smokesticks, TanglefootBag, TenFootPole, ThievesTools, Torch, Towel };

		/// <summary>
		/// Set before any subclass constructor body runs, so subclasses can read it while building
		/// their text.
		/// </summary>
		protected Range durationOfEffectRange;

		public Gear()
		{
			durationOfEffectRange = new Range(2, 3);
		}

		/// <summary>
		/// Returns a new object on each call; a value not listed in the switch gives null, so
		/// callers must check for it.
		/// </summary>
		public static Gear CreateGear(Gear.GearType type)
		{
			Gear gear;
			switch (type)
			{
				case Gear.GearType.Acid:
					gear = new Acid();
					break;
				case Gear.GearType.Caltrops:
					gear = new Caltrops();
					break;
				case Gear.GearType.ClimbingKit:
					gear = new ClimbingKit();
					break;
				case Gear.GearType.Crowbar:
					gear = new Crowbar();
					break;
				case Gear.GearType.DispelGem:
					gear = new DispelGem();
					break;
				case Gear.GearType.LiquidFire:
					gear = new LiquidFire();
					break;
				case Gear.GearType.Lockpick:
					gear = new Lockpick();
					break;
				case Gear.GearType.Manacle:
					gear = new Manacle();
					break;
				case Gear.GearType.Net:
					gear = new Net();
					break;
				case Gear.GearType.Oil:
					gear = new Oil();
					break;
				case Gear.GearType.Pickaxe:
					gear = new Pickaxe();
					break;
				case Gear.GearType.Prisoner:
					gear = new Prisoner();
					break;
				case Gear.GearType.Purse:
					gear = new Purse();
					break;
				case Gear.GearType.Rope:
					gear = new Rope();
					break;
				case Gear.GearType.Smokesticks:
					gear = new Smokesticks();
					break;
				case Gear.GearType.TanglefootBag:
					gear = new TanglefootBag();
					break;
				case Gear.GearType.TenFootPole:
					gear = new TenFootPole();
					break;
				case Gear.GearType.ThievesTools:
					gear = new ThievesTools();
					break;
				case Gear.GearType.Torch:
					gear = new Torch();
					break;
				case Gear.GearType.Towel:
					// The Towel entry creates a FluffyTowel.
					gear = new FluffyTowel();
					break;
				default:
					// Reached, for example, by an integer cast to GearType that matches no named
					// member.
					gear = null;
					break;
			}
			return gear;
		}
	}
}
