/*
 * Shows an enemy battle object as a Spine skeleton. Create loads the prefab. Initialize registers
 * the movement handlers, places the object and builds the animation controller, then connects it
 * to its BattleObject, which loads the template's skeleton and starts a looping idle. Moves are
 * dispatched by name through movementTypes, and damage shows one floating number per damage type.
 * Death plays the death clip before Remove. Every clip goes through PlayAnimationOnly, and
 * one-shot clips return to idle when the controller reports true.
 */
using DG.Tweening;
using Archmage.GameSaveSystems;
using Defiance;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat.UI
{
    public class GraphicBattleObjectSpine : GraphicBattleObject
    {
        private const string IdleAnimationName = "idle";
        private const string MoveAnimationName = "move";
        private const string DieAnimationName = "death";
        private const string TakingDamageAnimationName = "damage";

        private const float MixDuration = 0.25f;

        /// <summary>
        /// Keyed by the movementType string that MoveInternal receives and filled only in
        /// Initialize. A name other than Decision, Pushed or Instant makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, Func<GridSpot, Task>> movementTypes = new Dictionary<string, Func<GridSpot, Task>>();

        [GetByTag("Graphic")]
        [SerializeField]
        private Spine.Unity.SkeletonAnimation graphic;

        [GetByTag("Outline")]
        [SerializeField]
        private Spine.Unity.SkeletonAnimation outline;

        [GetByTag("Graphic")]
        [SerializeField]
        private MeshRenderer spineRenderer;

        [NonSerialized]
        private Archmage.UI.AnimationController animationController;

        /// <summary>
        /// Runs once per instance from Create; a second call would throw because Dictionary.Add
        /// rejects existing keys. The controller is built before connecting because
        /// ConnectToBattleObjectInternal plays idle through it.
        /// </summary>
        private async Task Initialize(BattleObject battleObject, Vector3 position, Transform facingTransform)
        {
            movementTypes.Add("Decision", MoveDecision);
            movementTypes.Add("Pushed", MovePushed);
            movementTypes.Add("Instant", MoveInstant);

            transform.position = position;
            this.facingTransform = facingTransform;
            animationController = new Archmage.UI.AnimationControllerSpine(graphic);

            await ConnectToBattleObject(battleObject);
        }

        public override async Task ConnectToBattleObjectInternal(BattleObject battleObject)
        {
            this.battleObject = battleObject;

            var template = battleObject.template;
            var spineAssetName = template.GetSkeletonData(battleObject.context);
            var skeletonScale = template.GetSkeletonScale(battleObject.context);
            var skin = template.GetSkeletonSkin(battleObject.context);

            // If the template's skeleton name does not resolve, an error is logged and a fixed
            // default skeleton asset is loaded so the graphic still appears.
            var spineAsset = ResourceLoader.GetGeneralInstance<Spine.Unity.SkeletonDataAsset>(spineAssetName);
            if (spineAsset == null)
            {
                Defiance.DLogger.Error("No Spine Skeleton found named: " + spineAssetName, Defiance.ProcessTag.EditorTool);

                spineAsset = ResourceLoader.GetGeneralInstance<Spine.Unity.SkeletonDataAsset>("Animations/Monsters/WolfYoung/young_wolf_brown_SkeletonData");
            }

            // Track 0 is emptied before the data asset is swapped so no clip from the previous
            // skeleton keeps playing; Initialize(true) then rebuilds with the new asset and skin.
            graphic.state.SetEmptyAnimation(0, 0);

            graphic.skeletonDataAsset = spineAsset;
            graphic.loop = false;
            graphic.initialSkinName = skin;

            graphic.Initialize(true);
            spineRenderer.transform.localScale = Vector3.one * skeletonScale;
            spineRenderer.sortingOrder = 1;

            PlayAnimationOnly(IdleAnimationName, true, true);
        }

        protected override async Task MoveInternal(GridSpot target, string movementType)
        {
            await movementTypes[movementType].Invoke(target);
        }

        private async Task MoveInstant(GridSpot target)
        {
            var targetPosition = SceneCombat.instance.uiGridController.GetGridWorldPosition(target.position);
            transform.position = targetPosition;
        }

        /// <summary>
        /// The move clip loops for the whole 0.75 second tween, and idle resumes only once the
        /// tween completes.
        /// </summary>
        private async Task MoveDecision(GridSpot target)
        {
            Vector3 targetPosition = SceneCombat.instance.uiGridController.GetGridWorldPosition(target.position);

            PlayAnimationOnly(MoveAnimationName, true);

            await transform.DOMove(targetPosition, 0.75f).AsyncWaitForCompletion();

            PlayAnimationOnly(IdleAnimationName, true, true);
        }

        /// <summary>
        /// The task completes as soon as the 0.5 second tween starts, and the current clip keeps
        /// playing while the object slides.
        /// </summary>
        private async Task MovePushed(GridSpot target)
        {
            Vector3 targetPosition = SceneCombat.instance.uiGridController.GetGridWorldPosition(target.position);

            transform.DOMove(targetPosition, 0.5f);
        }

        /// <summary>
        /// All numbers for one hit start at the screen projection of the renderer bounds' centre.
        /// Crits get a trailing "!", so 12 becomes "12!". The damage clip plays only while the
        /// battle object is alive, leaving a dead one to Die.
        /// </summary>
        public override async Task TakeDamage(Damage damage)
        {
            var renderBounds = spineRenderer.bounds;
            var worldCenter = renderBounds.center;
            var screenPosition = Camera.main.WorldToScreenPoint(worldCenter);

            foreach (var (type, value) in damage.GetDamagesByType())
            {
                var valueText = value.ToString();

                if (damage.IsCrit(type))
                {
                    valueText = valueText + "!";
                }

                ColorUtility.TryParseHtmlString(Tag.GetEffectTypeColor(type), out Color color);
                Archmage.UI.UIFloatingTextPool.Create("floatingtext-enemy", valueText, screenPosition, color);
            }

            if (battleObject.IsAlive())
            {
                PlayAnimation(TakingDamageAnimationName);
            }
        }

        /// <summary>
        /// DieInternal runs only until its first await, so this returns while the death clip is
        /// still playing.
        /// </summary>
        public override async Task Die()
        {
            DieInternal();
        }

        /// <summary>
        /// Remove runs once the death clip's task ends, whatever result the controller reports.
        /// </summary>
        private async Task DieInternal()
        {
            await PlayAnimationOnly(DieAnimationName, false);
            Remove();
        }

        /// <summary>
        /// Tints the whole skeleton's alpha; StopSeeThroughInternal sets it back to fully opaque.
        /// </summary>
        protected override void MakeSeeThroughInternal()
        {
            graphic.skeleton.A = TransparencyLevel;
        }

        protected override void StopSeeThroughInternal()
        {
            graphic.skeleton.A = 1f;
        }

        public void Say(string text)
        {
        }

        public override async Task PlayAnimation(string animationName)
        {
            if (await PlayAnimationOnly(animationName, false))
            {
                await PlayAnimationOnly(IdleAnimationName, true, true);
            }
        }

        private async Task<bool> PlayAnimationOnly(string animationName, bool loop, bool randomStartTime = false)
        {
            return await animationController.AwaitAnimationResult(animationName, loop, randomStartTime);
        }

        /// <summary>
        /// The instance is returned only after Initialize has loaded its skeleton and started idle.
        /// </summary>
        public static async Task<GraphicBattleObjectSpine> Create(Transform parentTransform, BattleObject battleObject, Vector3 position, Transform facingTransform)
        {
            GraphicBattleObjectSpine instance = ResourceLoader.GetPrefabInstance<GraphicBattleObjectSpine>(parentTransform, "Combat/Enemy/GraphicBattleObjectSpine");
            await instance.Initialize(battleObject, position, facingTransform);
            return instance;
        }
    }
}
