/*
 * Holds one menu entry: its display title, command, tooltip, active and submenu flags, and a
 * callback with its payload. New options are active and not in a submenu by default. Execute calls
 * method with the stored payload; the encounter menu's number shortcuts make the same call
 * directly.
 */
using System;

namespace Archmage
{
	/// <summary>
	/// MenuOption for use with the MenuManager
	/// </summary>
	public class MenuOption : MenuElement
	{
		public Action<object> method;
		public object payload;
		public string title;
		public string command;
		public string tooltip;
		public bool active;
		public bool subMenu;
		public string prefab;
		public string image;

		public MenuOption(string _title, string _command, string _tooltip, Action<object> _method, bool _active = true, object _payload = null, bool _subMenu = false, string _prefab = null, string _image = null)
		{
			title = _title;
			command = _command;
			tooltip = _tooltip;
			method = _method;
			payload = _payload;
			active = _active;
			subMenu = _subMenu;
			prefab = _prefab;
			image = _image;
		}

		public void Execute()
		{
			method(payload);
		}

		public override string ToString()
		{
			return title;
		}
	}
}
