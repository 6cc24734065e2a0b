/*
 * Holds global state for the side menu: one shared list of menu elements, the delegates that fill
 * the top menu and the submenu, the leave callbacks, and the registered interactions. Screens call
 * SetTopMenu or SetSubMenu to install a display delegate, which clears the old items first but
 * does not draw anything. Refresh empties the list and re-runs the delegates, which re-add items
 * through MenuAdd and SubMenuAdd. Each change queues a SideMenu update on HUDController instead of
 * redrawing. Clicks come back as ids through OnClick, which finds the option, logs it, runs it and
 * fires quest triggers.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Archmage.ChunkyMageTower;

namespace Archmage {
public static class Menu
{
    #region MainMenu stuffs
    /// <summary>
    /// Top-menu and submenu items share this list; submenu entries are MenuOptions with subMenu
    /// set, which is what ClearSubmenu removes.
    /// </summary>
    public static List<MenuElement> menuItems = new List<MenuElement>();


    #endregion

    #region Interactions
    public static List<Interaction> interactions = new List<Interaction>();

    /// <summary>
    /// Each interaction is asked whether it shows for the current NPC, with a null first argument.
    /// Only those that agree add a command for the HUD's current scene.
    /// </summary>
    public static void ProcessInteractions()
    {
        foreach (Interaction i in interactions)
        {
            Character target = Game.Instance.CurrentNPC;

            if (i.ShowInMenu(null, target))
            {
                i.GenerateMenuCommand(HUDController.Instance.currentScene, target);
            }
        }
    }
    #endregion

    #region Misc
    private static Action<object> onMenuLeave = null;
    private static Action<object> onSubMenuLeave = null;

    /// <summary>
    /// Runs before the first use of Menu, registering Explore then Harvest; ProcessInteractions
    /// visits them in that order.
    /// </summary>
    static Menu()
    {
        //register all command

        interactions.Add(new Explore());
        interactions.Add(new Harvest());
    }

    /// <summary>
    /// Something happened that updated the Top menu and the sub menu
    /// </summary>
    public static void Refresh()
    {
        // Both top and sub items are dropped before the delegates re-add theirs. A submenu with no
        // subMenuDisplay delegate therefore disappears on Refresh.
        menuItems.Clear();
        menuDisplay?.Invoke(null); //add the menu items       
        subMenuDisplay?.Invoke(null);
        HUDController.QueueUpdates(UIUpdate.SideMenu);
    }

    /// <summary>
    /// Unlike Refresh, this also drops the delegates and leave callbacks, so a later Refresh shows
    /// nothing until a new SetTopMenu.
    /// </summary>
    public static void Clear()
    {
        menuItems.Clear();
        menuDisplay = null;
        subMenuDisplay = null;
        onMenuLeave = null;
        onSubMenuLeave = null;
        HUDController.QueueUpdates(UIUpdate.SideMenu);
    }

    public static void ClearSubmenu()
    {
        // Removes only MenuOptions whose subMenu flag is set; other elements, including top-menu
        // options, stay.
        menuItems.RemoveAll((item) => item is MenuOption && ((MenuOption)item).subMenu);
        subMenuDisplay = null;
        onSubMenuLeave = null;
        HUDController.QueueUpdates(UIUpdate.SideMenu);
    }

    /// <summary>
    /// Note the parameter order: this overload takes the payload before the active flag, while the
    /// others take the active flag first. Command and tooltip are left empty.
    /// </summary>
    public static void MenuAdd(string _title, Action<object> _method, object _payload = null, bool _active = true)
    {
        MenuAdd(new MenuOption(_title, "", "", _method, _active, _payload, false));
    }

    public static void MenuAdd(string _title, string _tooltip, Action<object> _method,
        bool _active = true, object _payload = null)
    {
        MenuAdd(new MenuOption(_title, "", _tooltip, _method, _active, _payload, false));
    }

    public static void MenuAdd(string _title, string _tooltip, string _command, Action<object> _method,
        bool _active = true, object _payload = null)
    {
        MenuAdd(new MenuOption(_title, _command, _tooltip, _method, _active, _payload, false));
    }

    /// <summary>
    /// Adds an item to the main side menu.
    /// </summary>
    /// <param name="element"></param>
    public static void MenuAdd(MenuElement element)
    {
        // No duplicate check, so adding the same title twice gives two entries.
        menuItems.Add(element);
        HUDController.QueueUpdates(UIUpdate.SideMenu);
    }

    /// <summary>
    /// Add an item to the sub menu.
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_tooltip"></param>
    /// <param name="_command"></param>
    /// <param name="_method"></param>
    /// <param name="_active"></param>
    /// <param name="_payload"></param>
    public static void SubMenuAdd(string _title, string _tooltip, string _command, Action<object> _method,
        bool _active = true, object _payload = null)
    {
        // Sub menu items go into the same shared list, marked with subMenu true.
        MenuAdd(new MenuOption(_title, _command, _tooltip, _method, _active, _payload, true));
    }

    /// <summary>
    /// Add an item to the sub menu.
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_tooltip"></param>
    /// <param name="_method"></param>
    public static void SubMenuAdd(string _title, string _tooltip, Action<object> _method,
        bool _active = true, object _payload = null)
    {
        MenuAdd(new MenuOption(_title, "", _tooltip, _method, _active, _payload, true));
    }

    public static void AddDivider()
    {
        MenuAdd(new MenuDivider());
    }

    #endregion

    #region triggered
    public static void RegisterMenuLeaveCallback(Action<object> _method)
    {
        // Only one callback is held; a new one replaces the old, and Clear resets it to null.
        onMenuLeave = _method;
    }

    /// <summary>
    /// The player left this top menu.
    /// </summary>
    public static void OnMenuLeave()
    {
        onMenuLeave?.Invoke(null);
    }

    /// <summary>
    /// The player left this submenu
    /// </summary>
    public static void OnSubMenuLeave()
    {
        // A registered submenu leave callback runs instead of the default, which clears the
        // submenu items and delegate.
        if (onSubMenuLeave != null)
            onSubMenuLeave(null);
        else
        {
            Debug.Log("Cleared submenu");
            ClearSubmenu();
        }
    }

    public static void OnClick(string id)
    {
        // An unknown id does nothing. With duplicate ids, the first item added wins.
        MenuOption option = GetById<MenuOption>(id);
        if (option != null)
        {
            Player.Log("Player selected '" + option.title + "'.");
            // Set before Execute, so code run by the option already sees the new title.
            lastMenuItemSelected = option.title;
            option.Execute();
            // Quest triggers run after the option's action; if Execute throws, they do not run.
            QuestSystem.Instance.ProcessTriggers(TriggerType.OnMenuItemSelected);
        }
    }
    #endregion

    #region getters
    public static T GetById<T>(string id) where T : MenuElement
    {
        // OfType filters by element type first, so a divider sharing an id with an option is never
        // returned as a MenuOption.
        return menuItems.OfType<T>().Where(x => x.id == id).FirstOrDefault();
    }
    #endregion

    #region Global Menu
    private static Action<object> menuDisplay = null;
    public static Action<object> subMenuDisplay = null;

    /// <summary>
    /// Besides clearing, every interaction's payload is reset. The new delegate is not invoked
    /// here, so items appear on the next Refresh.
    /// </summary>
    public static void SetTopMenu(Action<object> menuDisplayMethod)
    {
        Clear();
        menuDisplay = menuDisplayMethod;
        subMenuDisplay = null;
        foreach (Interaction i in interactions)
        {
            i.ClearPayload();
        }
    }


    /// <summary>
    /// Clears the current submenu items and its leave callback, then stores the delegate without
    /// invoking it.
    /// </summary>
    public static void SetSubMenu(Action<object> submenuDisplayMethod)
    {
        ClearSubmenu();
        subMenuDisplay = submenuDisplayMethod;
    }

    public static string lastMenuItemSelected = "";

    public static void AddOptionTower()
    {
        // The option is added only when a tower stands at the player's current location, and that
        // tower is passed as the payload to GoToMageTower.
        MageTower tower = MageTowers.GetMageTower(Game.Instance.player.currentLocation);
        if (tower != null)
        {
            MenuAdd("Tower", "Home sweet home.", Game.Instance.GoToMageTower, true, tower);
        }
    }

    public static void AddOptionTowerNearby()
    {
        // Searches the hexes adjacent to the current top-level location. GetMageTower is called
        // twice for each hex that has a tower, and only the first tower found, in GetAdjacentHexes
        // order, is offered.
        List<MageTower> maybeTowers =
            Game.Instance.player.currentLocation.GetTopLevelLocation().GetAdjacentHexes()
                .Where(hex => MageTowers.GetMageTower(hex.x, hex.y) != null)
                .Select(hex => MageTowers.GetMageTower(hex.x, hex.y))
                .ToList();

        if (maybeTowers.Any())
        {
            var tower = maybeTowers.First();
            MenuAdd("Go To Tower", "Home sweet home.", Game.Instance.GoToMageTower, true, tower);
        }
    }

    #endregion
}
}
