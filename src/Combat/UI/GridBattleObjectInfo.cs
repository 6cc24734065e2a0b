/*
 * Floating panel for one battle object that shows a health bar, buff icons that pulse when stacks
 * change, and a hover tooltip. Create instantiates the prefab and calls Initialize, which
 * subscribes to the graphic object's buff and visibility events. It then calls Setup, and
 * SetupInternal reads the battle object from the evaluate value and wires health, buffs, morale
 * and hover. RemoveHookups undoes each of these subscriptions and drops both references.
 * buffStackCounts carries stack counts from one icon rebuild to the next, so changes can be
 * animated.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

namespace Archmage.Combat.UI
{
    public class GridBattleObjectInfo : BaseUIElement
    {
        [GetByTag("Canvas")]
        [SerializeField] private Canvas canvas;
        [GetByTag("CanvasGroup")]
        [SerializeField] private CanvasGroup canvasGroup;
        [GetByTag("MoveTransform")]
        [SerializeField] private Transform moveTransform;
        [GetByTag("HealthBar")]
        [SerializeField] private UIFillBar healthBar;
        [GetByTag("BuffIconContainer")]
        [SerializeField] private Transform buffIconContainer;
        [GetByTag("EnemyDetailsContainer")]
        [SerializeField] private Transform enemyDetailsContainer;
        [GetByTag("HoverTarget")]
        [SerializeField] private HoverTarget hoverTarget;

        private Transform targetTransform;
        private BattleObject battleObject;
        private GraphicBattleObject graphicBattleObject;

        /// <summary>
        /// Punch size for the buff-stack animations, set in Initialize to 0.2 on every axis and
        /// negated for decreases.
        /// </summary>
        private Vector3 scaleChange;

        /// <summary>
        /// Stacks per buff as of the previous SetBuffs call, empty until the first call.
        /// </summary>
        private Dictionary<BattleBuff, int> buffStackCounts = new Dictionary<BattleBuff, int>();

        /// <summary>
        /// Returns false, because the tooltip is opened from hoverTarget through ShowTooltip.
        /// </summary>
        protected override bool IsAbleToShowTooltipOnSelf()
        {
            return false;
        }

        private void Initialize(GraphicBattleObject graphicBattleObject)
        {
            this.graphicBattleObject = graphicBattleObject;

            graphicBattleObject.EventUpdateBuffs += UpdateBuffs;
            graphicBattleObject.MadeTransparent += MakeSeeThrough;
            graphicBattleObject.MadeVisible += StopSeeThrough;

            canvas.worldCamera = Camera.main;
            scaleChange = new Vector3(0.2f, 0.2f, 0.2f);
        }

        private void Update()
        {
        }

        protected override void SetupInternal()
        {
            // The evaluate value must resolve to UIBattleObjectData. Its battle object is the one
            // every later lookup and unsubscription uses.
            UIBattleObjectData uiBattleObjectData = evaluateValue.Get<UIBattleObjectData>(context);
            evaluateValueTooltip = uiBattleObjectData.tooltipEvaluate;
            battleObject = uiBattleObjectData.battleObject;
            
            // Health Bar
            HealthComponent healthComponent = battleObject.Get<HealthComponent>();
            // An object without a HealthComponent gets no health bar wiring, and OnDie does not
            // destroy this panel.
            if (healthComponent != null)
            {
                // The bar spans 0 to max HP and starts at the current hp. The number starts hidden
                // and appears only while advanced data is shown.
                healthBar.Initialize(healthComponent.hp, 0, healthComponent.GetMaxHP(), null);
                healthComponent.OnHealthChanged += healthBar.UpdateValue;
                healthComponent.OnDie += DestroySelf;
                healthBar.HideNumberInstant();
                battleObject.OnShowAdvancedData += healthBar.ShowNumber;
                battleObject.OnHideAdvancedData += healthBar.HideNumber;
            }
            
            // Buffs
            BuffComponent buffComponent = battleObject.Get<BuffComponent>();
            if (buffComponent != null)
            {
                // On this first call the snapshot is empty, so every buff with positive stacks
                // pulses outward as it appears.
                SetBuffs(buffComponent);
            }
            
            // Morale
            int battleObjectMorale = battleObject.GetMorale();
            SetMorale(battleObjectMorale);
            battleObject.OnMoraleChanged += SetMorale;
            hoverTarget.OnHoverActive += ShowTooltip;
        }

        /// <summary>
        /// Fetches the BuffComponent again on each update instead of keeping the one from setup.
        /// </summary>
        private void UpdateBuffs()
        {
            BuffComponent buffComponent = battleObject.Get<BuffComponent>();
            SetBuffs(buffComponent);
        }

        private void SetBuffs(BuffComponent buffComponent)
        {
            // Icons are rebuilt from scratch each time, and only the punch animation shows what
            // changed.
            buffIconContainer.DestroyAllChildren();
            Dictionary<BattleBuff, int> localBuffStackCounts = new();
            foreach (BattleBuff battleBuff in buffComponent.buffs)
            {
                // A buff missing from the snapshot counts as 0 stacks. Going from 2 stacks to 3
                // gives a change of 1 and an outward punch. Going from 2 to 1 gives -1 and an
                // inward punch. Equal counts get no animation.
                buffStackCounts.TryGetValue(battleBuff, out int lastStack);
                int change = battleBuff.stacks - lastStack;
                LabelElement label = LabelElement.Create(buffIconContainer, battleBuff.myTemplate.instanceIconTooltip,
                    battleBuff.context, "Combat/EnemyBuffDisplay/EnemyStatusIcon");
                label.MoveToClickthroughLayer();

                if (change > 0)
                {
                    OnBuffStackIncrease(battleBuff, label);
                }
                else if (change < 0)
                {
                    OnBuffStackDecrease(battleBuff, label);
                }
                localBuffStackCounts[battleBuff] = battleBuff.stacks;
            }

            // The snapshot is replaced rather than updated, so buffs that are gone drop out, and a
            // buff that returns later counts up from 0 again.
            buffStackCounts = localBuffStackCounts;
        }

        private void OnBuffStackIncrease(BattleBuff buff, LabelElement labelElement)
        {
            labelElement.transform.DOPunchScale(scaleChange, 0.25f);
        }

        private void OnBuffStackDecrease(BattleBuff buff, LabelElement labelElement)
        {
            labelElement.transform.DOPunchScale(-scaleChange, 0.25f);
        }

        private void SetMorale(int morale)
        {
        }

        private void DestroySelf()
        {
            Destroy(gameObject);
        }

        protected override void RemoveHookups()
        {
            graphicBattleObject.EventUpdateBuffs -= UpdateBuffs;
            graphicBattleObject.MadeTransparent -= MakeSeeThrough;
            graphicBattleObject.MadeVisible -= StopSeeThrough;
            battleObject.OnMoraleChanged -= SetMorale;
            hoverTarget.OnHoverActive -= ShowTooltip;
            
            // Looks the component up again so that the same handlers subscribed in SetupInternal
            // are removed.
            HealthComponent healthComponent = battleObject.Get<HealthComponent>();
            if (healthComponent != null)
            {
                healthComponent.OnHealthChanged -= healthBar.UpdateValue;
                healthComponent.OnDie -= DestroySelf;
                battleObject.OnShowAdvancedData -= healthBar.ShowNumber;
                battleObject.OnHideAdvancedData -= healthBar.HideNumber;
            }
            // Cleared only after the unsubscriptions above, which need both references.
            battleObject = null;
            graphicBattleObject = null;
        }

        public static GridBattleObjectInfo Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, GraphicBattleObject graphicBattleObject)
        {
            // Initialize runs before Setup, so the graphic object's events are hooked and the
            // camera is set before SetupInternal builds the contents.
            GridBattleObjectInfo instance = ResourceLoader.GetPrefabInstance<GridBattleObjectInfo>(parentTransform, "Combat/EnemyBuffDisplay/GridBattleObjectInfo");
            instance.Initialize(graphicBattleObject);
            instance.Setup(evaluateValue, context);
            return instance;
        }
        
        /// <summary>
        /// async void because it is an event handler. While the tooltip exists, showing or hiding
        /// advanced data on the battle object refreshes it, and the tooltip's OnDestroy removes
        /// those two handlers.
        /// </summary>
        public async void ShowTooltip(BaseUIElement baseUIElement)
        {
            TooltipBase tooltipBase = await CreateTooltip(baseUIElement);
            battleObject.OnShowAdvancedData += tooltipBase.Refresh;
            battleObject.OnHideAdvancedData += tooltipBase.Refresh;
            tooltipBase.OnDestroy += OnTooltipDestroy;
        }

        private void OnTooltipDestroy(TooltipBase tooltipBase)
        {
            battleObject.OnShowAdvancedData -= tooltipBase.Refresh;
            battleObject.OnHideAdvancedData -= tooltipBase.Refresh;
        }

        public void MakeSeeThrough()
        {
            // Fades to 0.4 alpha over 0.1s, and StopSeeThrough returns to full alpha at the same
            // speed.
            canvasGroup.DOFade(0.4f, 0.1f);
        }
        
        public void StopSeeThrough()
        {
            canvasGroup.DOFade(1, 0.1f);
        }

        public void SetSortingOrder(int sortingOrder)
        {
            canvas.sortingOrder = sortingOrder;
        }
    }
}
