using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Base class for a single entry shown in an NPC menu.
    /// </summary>
    public abstract class NPCMenuItem : MonoBehaviour
    {
        /// <summary>
        /// Used to update the menu itme when it is activated.
        /// </summary>
        public abstract void SetItemData(NPCMenuItemData itemData, WindowTradeData menuData);

        /// <summary>
        /// Used by parent libraries to properly set up one-time menu behaviours.
        /// </summary>
        public virtual void Init() { }
    }
}
