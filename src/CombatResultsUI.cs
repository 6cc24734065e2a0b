/*
 * Post-combat results window. Create loads the prefab under the window container and passes in the
 * battle's loot inventory. The window then shows the experience gained per school from the
 * player's delayed accrual, followed by the loot items; each panel is hidden when it has nothing
 * to show. It fades in on Awake, and closing it fades it out, destroys it and fires OnClose.
 */
using Archmage;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Archmage {
    public class CombatResultsUI : MonoBehaviour {
        public CanvasGroup CombatResultsPanel;
        
        public GameObject itemsPanelGO;
        public InventoryUIControler lootInventory;
        public Inventory combatLoot;

        public GameObject schoolExpPanel;
        public GameObject fireGo;
        public TMP_Text fireExpText;
        public GameObject arcaneGO;
        public TMP_Text arcaneExpText;
        public GameObject stormGO;
        public TMP_Text stormExpText;
        public GameObject earthGO;
        public TMP_Text earthExpText;
        public GameObject waterGO;
        public TMP_Text waterExpText;
        
        [SerializeField, GetByTag("Close")] private Button closeButton = default;
        
        private float fadeTime = 0.3f;

        public event System.Action OnClose;
        
        /// <summary>
        /// Starts the panel from fully transparent and fades it to opaque over fadeTime (0.3 s),
        /// then wires the close button.
        /// </summary>
        void Awake() {
            CombatResultsPanel.alpha = 0;
            CombatResultsPanel.DOFade(1, fadeTime);
            closeButton.onClick.AddListener(Close);
        }

        void Initialize(Inventory inventory) {
            combatLoot = inventory;
            SetExpGains();
            DisplayCombatLoot();
        }

        public void SetExpGains() {
            SetSchoolExpGain(Stat.Fire, fireGo, fireExpText);
            SetSchoolExpGain(Stat.Arcane, arcaneGO, arcaneExpText);
            SetSchoolExpGain(Stat.Storm, stormGO, stormExpText);
            SetSchoolExpGain(Stat.Earth, earthGO, earthExpText);
            // The Ice school's gain is shown in the water row.
            SetSchoolExpGain(Stat.Ice, waterGO, waterExpText);

            // The school panel appears only if at least one of the five school rows was switched
            // on above.
            if(fireGo.activeSelf || arcaneGO.activeSelf || stormGO.activeSelf || earthGO.activeSelf || waterGO.activeSelf) {
                schoolExpPanel.SetActive(true);
            }
            else {
                schoolExpPanel.SetActive(false);
            }
        }

        private void SetSchoolExpGain(Stat school, GameObject schoolGO, TMP_Text expGainText) {
            // A school row shows only when delayedAccrualExp has a key for that school with a
            // positive amount, for example 40 gives "+40 XP". A missing key or a value of 0 hides
            // the row.
            if(Game.Instance.player.statExp.delayedAccrualExp.ContainsKey(school) && Game.Instance.player.statExp.delayedAccrualExp[school] > 0) {
                schoolGO.SetActive(true);
                expGainText.text = string.Format("+{0} XP", Game.Instance.player.statExp.delayedAccrualExp[school]);
            }
            else {
                schoolGO.SetActive(false);
            }
        }

        /// <summary>
        /// Reads combatLoot, so it needs Initialize (or an assigned inventory) first; an empty
        /// inventory hides the items panel instead of setting up the grid.
        /// </summary>
        public void DisplayCombatLoot() {
            if(!combatLoot.IsEmpty()) {
                itemsPanelGO.SetActive(true);
                lootInventory.Setup(combatLoot);
            }
            else {
                itemsPanelGO.SetActive(false);
            }
        }

        /// <summary>
        /// The button is disabled first so a second click can't start another fade. After the fade
        /// the window is destroyed and subscribers are notified once; OnClose is then cleared so
        /// the handlers are released.
        /// </summary>
        public async void Close() {
            closeButton.interactable = false;
            await CombatResultsPanel.DOFade(0, fadeTime).AsyncWaitForCompletion();
            
            Destroy(gameObject);
            OnClose?.Invoke();
            OnClose = null;
        }
        
        /// <summary>
        /// Instantiates the results window prefab, fills it from the given loot inventory and
        /// returns it; callers can subscribe to OnClose on the result.
        /// </summary>
        public static CombatResultsUI Create(Inventory inventory) {
            var combatResultsWindow = ResourceLoader.GetPrefabInstance<CombatResultsUI>(WindowContainer.Get(), "Combat/CombatResultsWindow");
            combatResultsWindow.Initialize(inventory);
            return combatResultsWindow;
        }
    }
}
