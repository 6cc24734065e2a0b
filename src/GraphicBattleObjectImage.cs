/*
 * Provides a sprite-based battle object graphic. Create instantiates the prefab under a parent and
 * awaits Initialize, which sets the facing transform and world position before running the base
 * ConnectToBattleObject; that way the final FaceCamera there already has a transform to copy. The
 * connect hook loads the template's sprite and optional prefab for the battle object's context.
 * Damage shows floating numbers, and see-through fades the sprite with tweens.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using Defiance;
using UnityEngine;
using Archmage.UI;
using Archmage.GameSaveSystems;
using Archmage.Combat;

namespace Archmage
{
    public partial class GraphicBattleObjectImage : GraphicBattleObject
    {
        static readonly Color SemiTransparent = new Color(0f, 0f, 0f, 0.5f);

        [GetByTag("SpriteRenderer")]
        [SerializeField]
        SpriteRenderer spriteRenderer;

        [NonSerialized]
        BattleObjectTemplate propTemplate;


        #region API Methods
        async Task Initialize(BattleObject template, Vector3 position, Transform facingTransform)
        {
            this.facingTransform = facingTransform;
            transform.position = position;
            await ConnectToBattleObject(template);
        }
        #endregion //API Methods
        #region Utility Methods
        public override async Task ConnectToBattleObjectInternal(BattleObject battleObject)
        {
            // Stored first because the base Remove needs it as the manager key.
            this.battleObject = battleObject;
            BattleObjectTemplate template = battleObject.template;

            Sprite sourceImage = ResourceLoader.GetGeneralInstance<Sprite>(template.GetSprite(battleObject.context));
            // When the sprite can't be loaded, the error is logged and the renderer keeps whatever
            // sprite it already had.
            if (sourceImage != null)
            {
                spriteRenderer.sprite = sourceImage;
            }
            else
            {
                DLogger.Error($"Couldn't find sprite {template.GetSprite(battleObject.context)} for prop {template.GetName(battleObject.context)}.");
            }

            string prefabLocation = battleObject.template.GetPrefab(battleObject.context);
            // A null prefab path means the image has no extra prefab.
            if(prefabLocation != null)
            {
                // We ignore the return. This way, scripts can grab their graphics.
                ResourceLoader.GetPrefabInstance<Transform>(transform, prefabLocation);
            }
        }


        public override async Task TakeDamage(Combat.Damage damage)
        {
            Vector3 textPosition = Camera.main.WorldToScreenPoint(transform.position);
            string damageText;
            // Shows one floating text per damage type, all at the object's screen position, and a
            // critical hit adds "!": for example, 12 critical damage of one type shows "12!" in
            // that type's color. Nothing on the battle object changes and nothing is awaited.
            foreach (KeyValuePair<DamageType, int> damageByType in damage.GetDamagesByType())
            {
                damageText = damageByType.Value.ToString();
                if (damage.IsCrit(damageByType.Key))
                {
                    damageText += "!";
                }
                ColorUtility.TryParseHtmlString(Tag.GetEffectTypeColor(damageByType.Key), out Color typeColor);
                UIFloatingTextPool.Create("floatingtext-enemy", damageText, textPosition, typeColor);
            }
        }


        protected override void MakeSeeThroughInternal()
        {
            // Fades the sprite's alpha to TransparencyLevel over 0.1 seconds via DOTween;
            // StopSeeThroughInternal fades it back to fully opaque the same way.
            spriteRenderer.DOFade(TransparencyLevel, .1f);
        }


        protected override void StopSeeThroughInternal()
        {
            spriteRenderer.DOFade(1f, .1f);
        }
        #endregion //Utility Methods

        public static async Task<GraphicBattleObjectImage> Create(Transform parentTransform, BattleObject propTemplate, Vector3 position, Transform facingTransform)
        {
            // The instance isn't registered with GraphicBattleObjectManager here; actions only
            // find it once it has been passed to AddGraphicBattleObject.
            GraphicBattleObjectImage instance = ResourceLoader.GetPrefabInstance<GraphicBattleObjectImage>(parentTransform, "Combat/Enemy/GraphicBattleObjectImage");
            await instance.Initialize(propTemplate, position, facingTransform);
            return instance;
        }
    }
}
