/*
 * Shows a section header row in the NPC trade list. SetItemData displays the text from
 * NPCMenuHeaderData and ignores item data of any other type.
 */
using TMPro;
using UnityEngine;

namespace Archmage
{
    public class NPCMenuHeader : NPCMenuItem
    {
        public TMP_Text headerText;

        public override void SetItemData(NPCMenuItemData itemData, WindowTradeData menuData)
        {
            NPCMenuHeaderData data = itemData as NPCMenuHeaderData;

            if (data == null)
            {
                return;
            }

            headerText.text = data.headerText;
        }
    }

    public class NPCMenuHeaderData : NPCMenuItemData
    {
        public string headerText;
    }
}
