/*
 * Cast option preset of type Stealth with the athletics icon, unlocked as soon as it is created.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionStealth : CastOption
	{
		public CastOptionStealth() : base()
		{
			this.name = "Stealth";
			this.description = "Attempt to use stealth to hide your cast";
			this.icon = "athletics";
			this.type  = CastOptionType.Stealth;
			this.unlocked = true;
		}
	}
}
