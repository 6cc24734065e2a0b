/*
 * Marker attribute whose constructor accepts version numbers and a date, storing nothing.
 */
using System;

namespace Defiance
{
	class ForBackwardsCompatabilityWithAttribute : Attribute
	{
		public ForBackwardsCompatabilityWithAttribute(int majorVersion, int minorVersion, int patchVersion, string dateCreated)
		{
		}
	}
}
