/*
 * Shows a summary panel when the town-ruins loot message is broadcast while this component is
 * enabled, and fills it from the RuinsLootData it carries. The gold, items, found-nothing and
 * bandit-attack sub-panels are switched on by the data. The first item reuses the items panel, and
 * each later item gets a copy of that panel, tracked for removal. The continue button's listener
 * is replaced on every summary. The peaceful handler destroys the copies and closes the panel, and
 * the bandit handler does the same, then starts an easy battle against a random monster primary
 * race on the player's current terrain.
 */
using Defiance;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class TownLootSummaryUI : MonoBehaviour
    {
        /// <summary>
        /// Holds the item-panel copies made by ShowSummary for the second and later items.
        /// HandlePeacefulContinue destroys and empties it, so copies from one summary never carry
        /// into the next.
        /// </summary>
        private List<GameObject> objectsToCleanUp = new List<GameObject>();

        //standard variables
        private GameObject townLootPanel, goldPanel, itemsPanel, lootChancePanel, foundNothingPanel, banditAttackPanel;
        private TMP_Text searchTimeText, goldText, itemsText, lootChanceText;
        private Button continueButton;

        void Awake()
        {
            // All lookups happen once, in Awake. ShowSummary dereferences every one of them
            // without a null check, so each custom tag must exist under this object.
            townLootPanel = gameObject.GetChildByCustomTag("Town Loot Summary Panel");
            goldPanel = gameObject.GetChildByCustomTag("Gold Panel");   
            itemsPanel = gameObject.GetChildByCustomTag("Items Panel");
            lootChancePanel =gameObject.GetChildByCustomTag("Loot Chance Panel");
            foundNothingPanel = gameObject.GetChildByCustomTag("Found Nothing Panel");
            banditAttackPanel = gameObject.GetChildByCustomTag("Bandit Attack Panel");

            searchTimeText = gameObject.GetChildByCustomTag<TMP_Text>("Search Time Text");
            goldText = gameObject.GetChildByCustomTag<TMP_Text>("Gold Text");
            itemsText = gameObject.GetChildByCustomTag<TMP_Text>("Items Text");
            lootChanceText = gameObject.GetChildByCustomTag<TMP_Text>("Loot Chance Text");

            continueButton = gameObject.GetChildByCustomTag<Button>("Continue Button");
        }

        void OnEnable()
        {
            // The listener is added in OnEnable and removed in OnDisable, so a summary broadcast
            // while this object is disabled is not shown.
            Messenger<RuinsLootData>.AddListener(Events.ShowTownLootSummary, ShowSummary);
        }
        void OnDisable()
        {
            Messenger<RuinsLootData>.RemoveListener(Events.ShowTownLootSummary, ShowSummary);
        }

        void ShowSummary(RuinsLootData data)
        {
            continueButton.gameObject.SetActive(true);
            // Clearing first keeps exactly one handler on the button. Without it, a second summary
            // would also run the previous summary's handler, for example starting a bandit battle
            // after a peaceful search.
            continueButton.onClick.RemoveAllListeners();
            if (data.criticalFail)
            {
                continueButton.onClick.AddListener(HandleBanditsContinue);
            }
            else
            {
                continueButton.onClick.AddListener(HandlePeacefulContinue);
            }

            bool hasGold = data.gold > 0;
            bool hasItems = data.items != null && data.items.Count > 0;

            lootChancePanel.SetActive(true);
            goldPanel.SetActive(hasGold);
            itemsPanel.SetActive(hasItems);
            // "Found nothing" needs all three conditions. For example, gold 0, null or empty items
            // and no critical fail shows it. A critical fail with no loot shows the bandit panel
            // instead.
            foundNothingPanel.SetActive(!hasGold && !hasItems && !data.criticalFail);
            banditAttackPanel.SetActive(data.criticalFail);

            searchTimeText.text = "You searched the ruins for " + TimeUIText.GetInDays(Constants.townRuinsLootTime);
            if (data.lootChancesLeft > 0)
            {
                // The count is passed to Pluralize so the word agrees with the number shown.
                lootChanceText.text = string.Format("You have {0} more {1} left to loot", data.lootChancesLeft, utility.Pluralize("chance", data.lootChancesLeft));
            }
            else
            {
                lootChanceText.text = "There is no more loot to find in these ruins.";
            }

            // This text is written even when gold is 0; in that case the panel holding it is
            // already hidden by hasGold.
            goldText.text = "You received " + Tag.Gold(data.gold) + " gold";

            if(data.items != null && data.items.Count > 0)
            {
                itemsText.text = "You found " + data.items[0].GetName();                
            }

            // The loop starts at index 1 because the first item went into the original panel. The
            // hasItems test in the condition keeps a null list from being read. For example, 3
            // items gives 2 copies, each added under the town loot panel.
            for (int i = 1; hasItems && i < (data.items.Count); i++)
            {
                GameObject dupe = Instantiate(itemsPanel, townLootPanel.transform);                
                dupe.GetChildByCustomTag<TMP_Text>("Items Text").text = "You found " + data.items[i].GetName();
                objectsToCleanUp.Add(dupe);
            }

            townLootPanel.SetActive(true);
        }

        void HandlePeacefulContinue()
        {
            // Every tracked copy is destroyed before the list is cleared, so none is left in the
            // panel.
            for (int i = objectsToCleanUp.Count - 1; i >= 0; i--)
            {
                Destroy(objectsToCleanUp[i]);
            }
            objectsToCleanUp.Clear();

            townLootPanel.SetActive(false);
            continueButton.gameObject.SetActive(false);
        }

        void HandleBanditsContinue()
        {
            // The bandit path first closes the summary exactly as the peaceful path does, then
            // starts the fight.
            HandlePeacefulContinue();
            Race race = Game.Instance.world.MonsterPrimaryRaces.ChooseOne();            
            // The battle is always "easy", and its terrain comes from the player's current
            // location. The value returned by SpawnBattle is passed to DLogMultithreadedExceptions
            // rather than awaited here.
            Game.Instance.SpawnBattle(race.GetBasicBattleFamilyGuid(), "easy", Game.Instance.player.currentLocation.GetBattleTerrainGuid()).DLogMultithreadedExceptions();
        }
    }
}
