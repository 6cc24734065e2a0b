/*
 * Keeps the player's buff icons, in a container found by tag, in step with two sources. Outside
 * combat, the UpdateActiveBuffs message, heard only while the sidebar is enabled, removes buttons
 * whose buff is no longer active, then refreshes or creates buttons for the active buffs. In
 * combat, HookUpToCombat subscribes to a battle object's buff updates, and each update destroys
 * and recreates labels for its visible buffs.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage.Combat;
using Archmage.Combat.UI;
using Archmage.UI;
using Defiance;
using UnityEngine;

namespace Archmage;

public class UIPlayerBuffSidebar : MonoBehaviour
{
    /// <summary>
    /// Buttons for buffs outside combat, matched back to their buff through ActiveBuffButton.buff.
    /// </summary>
    private List<BaseUIElement> activeBuffListPlayer = new List<BaseUIElement>();
    /// <summary>
    /// Combat labels, rebuilt from scratch on every battle buff update.
    /// </summary>
    private List<BaseUIElement> battleBuffUIElements = new List<BaseUIElement>();
    private BuffComponent buffComponent;

    [SerializeField]
    [GetByTag("BuffContainer")]
    private Transform activeBuffsParentGo;

    private void OnEnable()
    {
        Messenger.AddListener(Events.UpdateActiveBuffs, UpdateActiveBuffs);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(Events.UpdateActiveBuffs, UpdateActiveBuffs);
    }

    public void HookUpToCombat(BattleObject battleObject)
    {
        // The stored buff component is what UpdateBattleBuffData reads on each later event.
        buffComponent = battleObject.Get<BuffComponent>();

        var graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
        graphicBattleObject.UpdateBuffs();
        graphicBattleObject.EventUpdateBuffs += UpdateBattleBuffData;
    }

    void UpdateBattleBuffData()
    {
        // Iterates over a copy made by ToList and clears the list only after every label object
        // has been destroyed.
        foreach (var buffUIElement in battleBuffUIElements.ToList())
        {
            Destroy(buffUIElement.gameObject);
        }
        
        battleBuffUIElements.Clear();

        foreach (var battleBuff in buffComponent.buffs)
        {
            if (!battleBuff.myTemplate.isVisible)
            {
                continue;
            }
            
            var buffButton = LabelElement.Create(activeBuffsParentGo,
                battleBuff.myTemplate.instanceIconTooltip, battleBuff.context,
                "PlayerBattleBuffButton");
            // Each new label moves to the front of the container, so the last buff in the
            // component's list is shown first.
            buffButton.transform.SetAsFirstSibling();
            battleBuffUIElements.Add(buffButton);
        }
        
    }

    public void UpdateActiveBuffs()
    {
        var playerBuffs = Game.Instance?.player?.buffs;
        if (playerBuffs == null)
        {
            return;
        }

        // Removal runs before adding, so AddActiveBuffs only finds buttons for buffs that are
        // still active.
        RemoveExpiredBuffs(playerBuffs.ActiveBuffs);
        AddActiveBuffs(playerBuffs.ActiveBuffs);
    }

    private void AddActiveBuffs(List<Buff> activeBuffs)
    {
        foreach (var buff in activeBuffs)
        {
            var buffButton = GetBuffButtonIfExists(buff);

            // A Unity object converts to false when it is null or destroyed. An existing button is
            // refreshed, while new buttons are made only for buffs whose showIcon is set.
            if (buffButton)
            {
                buffButton.Refresh();
            }
            else if (buff.showIcon)
            {
                buffButton = ActiveBuffButton.Create(activeBuffsParentGo, buff);
                buffButton.transform.SetAsFirstSibling();
                activeBuffListPlayer.Add(buffButton);
            }
        }
    }

    private void RemoveExpiredBuffs(List<Buff> activeBuffs)
    {
        // Buttons are collected first and removed afterwards, because a list cannot be changed
        // while it is being enumerated.
        var buffButtonsToRemove = new List<ActiveBuffButton>();

        // Find buttons that no longer have an active buff
        foreach (var buffButton in activeBuffListPlayer)
        {
            if (buffButton is ActiveBuffButton activeBuff && !activeBuffs.Contains(activeBuff.buff))
            {
                buffButtonsToRemove.Add(activeBuff);
            }
        }

        // Destroy and remove those buttons
        foreach (var eachButton in buffButtonsToRemove)
        {
            eachButton.DestroyBuff();
            activeBuffListPlayer.Remove(eachButton);
        }
    }

    private BaseUIElement GetBuffButtonIfExists(Buff buff)
    {
        foreach (var eachButton in activeBuffListPlayer)
        {
            if (eachButton is ActiveBuffButton activeBuffButton)
            {
                if (activeBuffButton.buff == buff)
                {
                    return eachButton as ActiveBuffButton;
                }
            }
        }

        return null;
    }
}
