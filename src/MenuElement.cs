/*
 * Gives each menu element a new GUID id, written as 32 hex digits without hyphens.
 */
using System;

namespace Archmage
{
	public abstract class MenuElement
	{
		public string id;

		public MenuElement()
		{
			this.id = Guid.NewGuid().ToString("N");
		}
	}
}
