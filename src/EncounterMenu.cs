/*
 * Keeps one static list of encounter menu options and asks the display to rebuild by broadcasting
 * a refresh event after changes. Every MenuAdd and SubMenuAdd overload builds a MenuOption and
 * funnels into MenuAdd(MenuOption), which appends it and redisplays. Submenu variants set the
 * option's submenu flag so ClearSubMenu can remove just those. Clicks arrive by option id, are
 * logged and then executed. A state string and a stored top-menu callback let callers return to a
 * top menu; setting that callback also calls ClearPayload on each listed interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
	public static class EncounterMenu
	{
		public static List<MenuOption> menuItems = new List<MenuOption>();
		public static Action<object> menuDisplay;
		public static Action<object> topMenu;

		public static List<Interaction> interactions = new List<Interaction>();

		private static string state = "";
		private static string previousState = "";

		public static void Refresh()
		{
			// Refresh does nothing until a display callback has been assigned.
			if (menuDisplay != null)
			{
				menuDisplay(null);
			}
		}

		public static void Clear()
		{
			ClearMenu();
			RedisplayMenu();
		}

		public static void ClearMenu()
		{
			menuItems.Clear();
		}

		public static void ClearSubMenu()
		{
			// Keeps non-submenu options in place and does not redisplay, so the caller must
			// trigger a refresh.
			menuItems.RemoveAll(x => x.subMenu == true);
		}

		public static void MenuAdd(string _title, Action<object> _method, object _payload = null, bool _active = true)
		{
			MenuAdd(new MenuOption(_title, "", "", _method, _active, _payload));
		}

		public static void MenuAdd(string _title, string _tooltip, Action<object> _method, bool _active = true, object _payload = null)
		{
			MenuAdd(new MenuOption(_title, "", _tooltip, _method, _active, _payload));
		}

		/// <summary>
		/// Add a menu option
		/// </summary>
		/// <param name="_title">Title.</param>
		/// <param name="_command">Command.</param>
		/// <param name="_method">Method.</param>
		/// <param name="_active">If set to <c>true</c> active.</param>
		/// <param name="_payload">Payload.</param>
		public static void MenuAdd(string _title, string _tooltip, string _command, Action<object> _method, bool _active = true, object _payload = null)
		{
			MenuAdd(new MenuOption(_title, _command, _tooltip, _method, _active, _payload));
		}

		public static void MenuAdd(MenuOption mo)
		{
			// Each addition rebroadcasts the refresh event, so adding five options triggers five
			// refreshes.
			menuItems.Add(mo);
			RedisplayMenu();
		}

		public static bool AlreadyExists(object payload)
		{
			foreach (MenuOption i in menuItems)
			{
				// Payloads are compared as object references, not with Equals.
				if (i.payload == payload)
				{
					return true;
				}
			}
			return false;
		}

		#region Submenus

		/// <summary>
		/// Adds a submenu item
		/// Submenu items are displayed separately from other menu items
		/// </summary>
		public static void SubMenuAdd(string _title, string _tooltip, string _command, Action<object> _method, bool _active = true, object _payload = null)
		{
			MenuAdd(new MenuOption(_title, _command, _tooltip, _method, _active, _payload, true));
		}

		public static void SubMenuAdd(string _title, string _tooltip, Action<object> _method, bool _active = true, object _payload = null)
		{
			MenuAdd(new MenuOption(_title, "", _tooltip, _method, _active, _payload, true));
		}

		public static void SubMenuAdd(string _title, string _tooltip, Action<object> _method, object _payload)
		{
			MenuAdd(new MenuOption(_title, "", _tooltip, _method, true, _payload, true));
		}
		#endregion

		/// <summary>
		/// Called when a player clicks on a UI button
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static void OnClick(string id)
		{
			// GetById returns null when no option has this id, for example a button left over
			// after the list was cleared.
			MenuOption menuOption = EncounterMenu.GetById(id);
			// Don't execute when invalid.
			if (menuOption != null)
			{
				Player.Log("Player selected '" + menuOption.title + "'.");
				menuOption.Execute();
			}
		}

		public static void RedisplayMenu()
		{
			Messenger.Broadcast(Events.EncounterMenuRefresh);
		}

		public static MenuOption GetById(string id)
		{
			return menuItems.Where(x => x.id == id).FirstOrDefault();
		}

		public static void RemoveOption(string command)
		{
			// Removes every option with this command, and redisplays even when none matched.
			menuItems.RemoveAll(x => x.command == command);
			RedisplayMenu();
		}

		public static void GeneralOptions()
		{
		}

		public static void SetState(string newstate)
		{
			// Only one level of history is kept; a second call overwrites the earlier previous
			// state.
			previousState = state;
			state = newstate;
		}

		public static void SetTopMenu(Action<object> menuDisplayMethod)
		{
			topMenu = menuDisplayMethod;
			// Clear the payload on all interactions
			foreach (Interaction interaction in interactions)
			{
				interaction.ClearPayload();
			}
		}

		public static string GetState()
		{
			return state;
		}

		public static void TopMenu(object payload)
		{
			// The incoming payload is ignored; the stored top-menu callback always receives null.
			topMenu(null);
		}
	}
}
