/*
 * Drives the battle HUD: bars and text that mirror the player's health, protection, stamina,
 * wellbeing, action points, ara, gold and date, plus the menu buttons. Create either reactivates
 * the existing window, active or not, or instantiates the prefab. Initialize then draws the
 * current values, rebinds the buttons and subscribes to game, player and battle-object events,
 * whose handlers keep the display in step. Deactivating the window, through Dispose or the
 * player's death, runs OnDisable, which removes those subscriptions again.
 */
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.Combat.UI
{
    public class WindowGameHUDBattle : MonoBehaviour
    {
        [GetByTag("HealthBar")]
        [SerializeField] private UIFillBar healthBar;
        [GetByTag("StaminaBar")]
        [SerializeField] private UIFillBar staminaBar;
        [GetByTag("WellbeingBar")]
        [SerializeField] private UIFillBar wellbeingBar;
        [GetByTag("ArmorBar")]
        [SerializeField] private UIFillBar armorPointsBar;
        [GetByTag("ManaBar")]
        [SerializeField] private ManaBarUI manaBar;
        [GetByTag("APBar")]
        [SerializeField] private ActionPointsUI actionPointsBar;

        [GetByTag("DateText")]
        [SerializeField] private TMP_Text dateText;
        [GetByTag("GoldText")]
        [SerializeField] private TMP_Text goldText;

        [GetByTag("SpellbookButton")]
        [SerializeField] private Button spellbookButton;
        [GetByTag("InventoryButton")]
        [SerializeField] private Button inventoryButton;
        [GetByTag("CharacterButton")]
        [SerializeField] private Button characterButton;
        [GetByTag("QuestButton")]
        [SerializeField] private Button questButton;
        [GetByTag("MagicButton")]
        [SerializeField] private Button magicButton;
        [GetByTag("RelationshipButton")]
        [SerializeField] private Button relationshipButton;
        [GetByTag("TimeButton")]
        [SerializeField] private Button timeButton;
        [GetByTag("MenuButton")]
        [SerializeField] private Button menuButton;

        [GetByTag("BuffSidebar")]
        [SerializeField] private UIPlayerBuffSidebar buffSidebar; 

        /// <summary>
        /// These are set only in Initialize and are read by both AddListeners and RemoveListeners;
        /// on a window that was never initialized they are null.
        /// </summary>
        Game game;
        Player player;
        BattleObject playerBattleObject;

        /// <summary>
        /// Only called from Create, which may reuse an existing window.
        /// </summary>
        private void Initialize(Game game, Player player, BattleObject playerBattleObject)
        {
            this.game = game;
            this.player = player;
            this.playerBattleObject = playerBattleObject;

            // The health and protection bars start from the HealthComponent's current and maximum
            // values, with a minimum of 0.
            HealthComponent healthComponent = playerBattleObject.Get<HealthComponent>();
            healthBar.Initialize(healthComponent.hp, 0, healthComponent.GetMaxHP(), "floatingtext-player");
            armorPointsBar.Initialize(healthComponent.protection, 0, healthComponent.maxProtection, "floatingtext-player");

            // Stamina values are cast to int, which drops any fraction, and wellbeing uses a fixed
            // maximum of 100.
            staminaBar.Initialize((int)player.Stamina, 0, (int)player.maxStamina, "floatingtext-player");
            wellbeingBar.Initialize((int)player.Wellbeing, 0, 100, "floatingtext-player");

            // The character is null when the battle object has no CharacterComponent; it is passed
            // to Stats.Get as it is.
            var maxAP = Stats.Get<MaxAP>(playerBattleObject, playerBattleObject.Get<CharacterComponent>()?.character, game.ownerContext);
            PayloadNumberData actionPointsPacket = new PayloadNumberData(playerBattleObject.ap, playerBattleObject.ap, 0, maxAP);
            // The first draw goes through the same handler that OnAPChanged calls later, so both
            // paths update the bar the same way.
            SetActionPointsUI(actionPointsPacket);

            var maxAra = Stats.Get<MaxAra>(playerBattleObject, playerBattleObject.Get<CharacterComponent>()?.character, game.ownerContext);
            PayloadNumberData onAraPacket = new PayloadNumberData(playerBattleObject.ara, playerBattleObject.ara, 0, maxAra);
            SetOnAraBarUI(onAraPacket);

            UpdateWorldDateDisplay(game.Now);
            // This first draw uses plain ToString and raises no events or logging, while later
            // updates through SetGoldUI use N0 formatting. So 1500 shows as 1500 here, and with a
            // group separator, such as 1,500, after the first change.
            UpdateGoldDisplay(new PayloadNumberData(player.inventory.Gold));

            // Button listeners are not removed in RemoveListeners, so each is removed here before
            // it is added again.
            characterButton.onClick.RemoveListener(ToggleTabCore);
            characterButton.onClick.AddListener(ToggleTabCore);
            magicButton.onClick.RemoveListener(ToggleTabMagic);
            magicButton.onClick.AddListener(ToggleTabMagic);
            questButton.onClick.RemoveListener(ToggleTabQuest);
            questButton.onClick.AddListener(ToggleTabQuest);
            relationshipButton.onClick.RemoveListener(ToggleTabRelationship);
            relationshipButton.onClick.AddListener(ToggleTabRelationship);
            timeButton.onClick.RemoveListener(OnClickTimeButton);
            timeButton.onClick.AddListener(OnClickTimeButton);
            menuButton.onClick.RemoveListener(OnClickMenuButton);
            menuButton.onClick.AddListener(OnClickMenuButton);
            spellbookButton.onClick.RemoveListener(ToggleTabMagic);
            spellbookButton.onClick.AddListener(ToggleTabMagic);
            inventoryButton.onClick.RemoveListener(InventorySystemWindow.ToggleInventory);
            inventoryButton.onClick.AddListener(InventorySystemWindow.ToggleInventory);

            buffSidebar.UpdateActiveBuffs();
            // The sidebar is refreshed from the current buffs before it is hooked to the battle
            // object.
            buffSidebar.HookUpToCombat(playerBattleObject);

            // Subscriptions come after the three fields are set, because AddListeners reads them.
            AddListeners();

            InitDataDependentFields();
        }

        /// <summary>
        /// Each subscription here has its mirror in RemoveListeners; adding one without the other
        /// leaves that handler attached twice after the next Create.
        /// </summary>
        private void AddListeners()
        {
            Archmage.GameSaveSystems.DataLoader.OnLoad += InitDataDependentFields;
            game.DateTimeUpdate += UpdateWorldDateDisplay;
            player.inventory.OnGoldUpdated += SetGoldUI;
            player.StaminaChanged += SetStaminaUI;
            player.WellbeingChanged += SetWellbeingUI;
            player.OnAdjustDeathDate += OnPlayerAdjustDeathDate;
            player.OnChangeEquipment += OnChangeEquipment;
            playerBattleObject.OnAPChanged += SetActionPointsUI;
            playerBattleObject.OnAraChanged += SetOnAraBarUI;

            HealthComponent healthComponent = playerBattleObject.Get<HealthComponent>();
            healthComponent.TakeDamage += OnPlayerTakeDamage;
            healthComponent.Heal += OnPlayerHeal;
            healthComponent.OnProtectionChanged += OnPlayerProtectionChanged;
            healthComponent.OnMaxProtectionChanged += OnPlayerMaxProtectionChanged;
            healthComponent.OnDie += OnPlayerDie;
        }

        private void RemoveListeners()
        {
            Archmage.GameSaveSystems.DataLoader.OnLoad -= InitDataDependentFields;
            game.DateTimeUpdate -= UpdateWorldDateDisplay;
            player.inventory.OnGoldUpdated -= SetGoldUI;
            player.StaminaChanged -= SetStaminaUI;
            player.WellbeingChanged -= SetWellbeingUI;
            player.OnAdjustDeathDate -= OnPlayerAdjustDeathDate;
            player.OnChangeEquipment -= OnChangeEquipment;
            playerBattleObject.OnAPChanged -= SetActionPointsUI;
            playerBattleObject.OnAraChanged -= SetOnAraBarUI;

            HealthComponent healthComponent = playerBattleObject.Get<HealthComponent>();
            // Unlike AddListeners, removal tolerates a battle object that has no HealthComponent.
            if (healthComponent != null)
            {
                healthComponent.TakeDamage -= OnPlayerTakeDamage;
                healthComponent.Heal -= OnPlayerHeal;
                healthComponent.OnProtectionChanged -= OnPlayerProtectionChanged;
                healthComponent.OnMaxProtectionChanged -= OnPlayerMaxProtectionChanged;
                healthComponent.OnDie -= OnPlayerDie;
            }
        }

        /// <summary>
        /// Every deactivation unsubscribes, so a hidden HUD stops reacting to game, player and
        /// battle events until Create initializes it again.
        /// </summary>
        private void OnDisable()
        {
            RemoveListeners();
        }

        void InitDataDependentFields()
        {
        }

        public void ToggleTabCore() { CharacterSheet.OpenToTab(CharacterSheet.MenuState.Core, false); }

        public void ToggleTabMagic() { CharacterSheet.OpenToTab(CharacterSheet.MenuState.Magic, false); }

        public void ToggleTabQuest() { CharacterSheet.OpenToTab(CharacterSheet.MenuState.Quest, false); }

        public void ToggleTabRelationship() { CharacterSheet.OpenToTab(CharacterSheet.MenuState.Relationships, false); }

        private void OnClickTimeButton()
        {
            // During battle the time button only posts a notice; no time passes.
            WindowNotificationPanel.AddNotice("Can not pass time during a battle.", true);
        }

        /// <summary>
        /// The menu button toggles settings: it opens a window when none exists and otherwise
        /// cancels the open one.
        /// </summary>
        private void OnClickMenuButton()
        {
            if (WindowSettings.instance == null)
            {
                WindowSettings.Create();
            }
            else
            {
                WindowSettings.instance.CancelSettings();
            }
        }

        private void SetGoldUI(PayloadNumberData payload)
        {
            // A change of +30 broadcasts OnPlayerEarnGold with 30, and a change of -30 broadcasts
            // OnPlayerRemoveGold with a positive 30; a change of zero only updates the text.
            var goldChange = payload.GetChange();
            if (goldChange > 0)
            {
                Messenger<int, bool>.Broadcast(Events.OnPlayerEarnGold, goldChange, true);
                LoggerEx.Log("Gained {0}", Tag.Gold(goldChange));
                Player.Log($"Player gained {goldChange} gold.");
            }

            if (goldChange < 0)
            {
                Messenger<int>.Broadcast(Events.OnPlayerRemoveGold, -goldChange);
                LoggerEx.Log("Lost {0}", Tag.Gold(-goldChange));
                Player.Log($"Player lost {-goldChange} gold.");
            }

            goldText.text = payload.value.ToString("N0");
        }

        private void UpdateWorldDateDisplay(WorldDate worldDate)
        {
            dateText.text = worldDate.GetDateDisplay();
        }

        private void UpdateGoldDisplay(PayloadNumberData numberData)
        {
            goldText.text = numberData.value.ToString();
        }

        private void OnChangeEquipment(Equipment equipment)
        {
            // No notice is shown for null equipment or for the FISTS item.
            if (equipment == null)
                return;

            if (equipment.id == "FISTS")
            {
                return;
            }

            Game.Instance.Notice("Equipped: " + equipment.DisplayName);
        }

        void OnPlayerAdjustDeathDate(int minutes)
        {
            // Minutes are negated before the cast to ulong, so the descriptive time gets the size
            // of the change; zero minutes shows no notice.
            if (minutes > 0)
            {
                Game.Instance.NoticeNonBlocking("Added " + TimeUIText.GetDescriptiveTime((ulong)minutes) + " to your life.");
            }

            if (minutes < 0)
            {
                Game.Instance.NoticeNonBlocking("Lost " + TimeUIText.GetDescriptiveTime((ulong)-minutes) + " of your life.");
            }
        }

        private void OnPlayerTakeDamage(TookDamage record)
        {
            // The hit counts as critical if any damage type in it was a crit, and then both the
            // health and the protection numbers get a trailing !.
            bool isCrit = false;
            foreach (var damageEntry in record.damage.GetDamagesByType())
            {
                var type = damageEntry.Key;
                if (record.damage.IsCrit(type))
                {
                    isCrit = true;
                    break;
                }
            }

            Messenger.Broadcast(Events.PlayerTookDamage);
            // The shown amounts are the drops from before to after the hit: original HP 20 and
            // resulting HP 14 show 6, or 6! on a crit.
            int damageTakenHealth = (record.originalHP - record.resultingHP);
            int damageTakenProtection = (record.originalProtection - record.resultingProtection);

            // A bar changes and shows floating text only when its own value changed, so a hit that
            // changes only protection leaves the health bar alone.
            if (damageTakenHealth != 0)
            {
                string numDisplay = damageTakenHealth.ToString();
                if (isCrit)
                    numDisplay += "!";

                healthBar.UpdateValueRaw(record.resultingHP);
                healthBar.CreateFloatyText(numDisplay);
            }
            
            if (damageTakenProtection != 0)
            {
                string numDisplay = damageTakenProtection.ToString();
                if (isCrit)
                    numDisplay += "!";

                armorPointsBar.UpdateValueRaw(record.resultingProtection);
                armorPointsBar.CreateFloatyText(numDisplay);
            }

            // The HP tutorial check uses the damage's final amount, not the HP difference above.
            var finalDamage = record.damage.GetFinalDamageAmount();
            if (finalDamage > 0)
                Game.Instance.CheckTutorial(Tutorial.HP);
        }

        private void OnPlayerHeal(PayloadNumberData payload)
        {
            // Healing logs the change and moves the health bar to the payload's value, without
            // floating text.
            LoggerEx.Log($"Healed {payload.GetChange()} hp");
            healthBar.UpdateValue(payload.value);
        }

        private void OnPlayerProtectionChanged(int value)
        {
            armorPointsBar.UpdateValue(value);
        }

        private void OnPlayerMaxProtectionChanged(int value)
        {
            armorPointsBar.UpdateMax(value);
        }

        private void OnPlayerProtectionMaxChanged(int value)
        {
            armorPointsBar.UpdateMax(value);
        }

        public void OnPlayerDie()
        {
            // Ends the turn first, then hides the window, whose OnDisable removes all the
            // subscriptions, including this one.
            SceneCombat.EndTurn();
            Dispose();
        }

        public void SetStaminaUI(int value)
        {
            staminaBar.UpdateValue(value);
        }

        public void SetWellbeingUI(int value)
        {
            wellbeingBar.UpdateValue(value);
        }

        public void SetActionPointsUI(PayloadNumberData payload)
        {
            actionPointsBar.UpdateActionPoints(payload.value, payload.maxValue);
        }

        public void SetOnAraBarUI(PayloadNumberData payload)
        {
            manaBar.UpdateManaPoints(payload.value, payload.maxValue);
        }

        public static void Create(Transform parentTransform, Game game, Player player, BattleObject playerBattleObject)
        {
            // Passing true lets the search find an inactive window, so a window hidden by Dispose
            // is reused instead of a second prefab instance.
            var window = GameObject.FindObjectOfType<WindowGameHUDBattle>(true);
            if (window != null)
            {
                // An active window that has been initialized still has live subscriptions, which
                // are removed here before Initialize adds them again. An inactive window already
                // lost them in OnDisable, and one with no game never had any.
                if (window.isActiveAndEnabled && window.game != null)
                    window.RemoveListeners();
                window.gameObject.SetActive(true);
            }
            else
            {
                window = GameSaveSystems.ResourceLoader.GetPrefabInstance<WindowGameHUDBattle>(parentTransform, "UI/Windows/WindowGameHUDBattle");
            }
            window.Initialize(game, player, playerBattleObject);
        }

        public static void Dispose()
        {
            // This search skips inactive objects, so calling Dispose on a window that is already
            // hidden does nothing.
            var window = GameObject.FindObjectOfType<WindowGameHUDBattle>();
            if (window != null)
            {
                window.gameObject.SetActive(false);
            }
        }
    }
}
