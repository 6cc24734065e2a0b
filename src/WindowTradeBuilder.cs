using Archmage.Services;
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    /// <summary>
    /// The base class for all trade window builders. Each provides a different implementation of the start menu. Builders must inherit from this class.
    /// </summary>
    public abstract class WindowTradeBuilder
    {
        /// <summary>
        /// Callback used by builders to redisplay the start menu, invoked with null.
        /// </summary>
        public Action<object> showStartMenu;

        [Design]
        public bool canSell;

        protected abstract void StartMenu();

        /// <summary>
        /// Order matters: the window is set up first, the subclass adds its items, then they are
        /// displayed.
        /// </summary>
        public void BuildStartMenu()
        {
            HUDController.Instance.SetUpWindowTrade(canSell, false);
            StartMenu();
            HUDController.Instance.DisplayMenuItems();
        }
    }
}
