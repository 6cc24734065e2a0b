/*
 * Cast option preset of type NoStealth with the fist icon, unlocked as soon as it is created.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionNoStealth : CastOption
	{
		public CastOptionNoStealth() : base()
		{
			this.name = "No Stealth";
			this.description = "Cast spell openly";
			this.icon = "fist";
			this.type = CastOptionType.NoStealth;
			this.unlocked = true;
		}
	}
}
