/*
 * Base class for the on-screen representation of a battle object. ConnectToBattleObject places the
 * graphic for its battle object and defers type-specific setup to subclasses through abstract
 * hooks. Move, MakeSeeThrough and StopSeeThrough wrap further hooks and then raise events for
 * listeners. Each frame the graphic copies the rotation of an assigned facing transform, and
 * Remove unregisters it from GraphicBattleObjectManager and destroys it.
 */
using System;
using System.Threading.Tasks;
using DG.Tweening;
using Defiance;
using UnityEngine;
using Archmage.UI;
using Archmage.Combat;

namespace Archmage
{
    public abstract partial class GraphicBattleObject : MonoBehaviour
    {
        /// <summary>
        /// How transparent things become when the user cursors over them.
        /// </summary>
        public const float TransparencyLevel = 0.4f;

        /// <summary>
        /// Set by subclasses before connecting; while it is null, FaceCamera leaves the rotation
        /// untouched.
        /// </summary>
        [NonSerialized]
        protected Transform facingTransform;

        [GetByTag("GraphicTransform")]
        [SerializeField]
        protected Transform graphicTransform;
        
        /// <summary>
        /// Not set by the base class. Subclasses must assign it in ConnectToBattleObjectInternal,
        /// because Remove uses it as the manager key.
        /// </summary>
        protected BattleObject battleObject;
        protected GridSpot gridSpot;

        public event Action EventUpdateBuffs;
        public event Action<GraphicBattleObject> MoveGraphic;
        public event Action MadeTransparent;
        public event Action MadeVisible;
        #region Mono Methods
        void LateUpdate()
        {
            // Tried using a constraint for this, but it is annoying to manage, take memory and must be forgotten during instantiation to avoid crashes.
            FaceCamera();
        }


        void OnDestroy()
        {
            // Drops all handlers of these two events when the GameObject is destroyed.
            EventUpdateBuffs = null;
            MoveGraphic = null;
        }
        #endregion //Mono Methods
        #region UI Methods
        void FaceCamera()
        {
            if (facingTransform != null)
            {
                this.transform.rotation = facingTransform.rotation;
            }
        }
        #endregion //UI Methods
        #region API Methods
        public async Task ConnectToBattleObject(BattleObject battleObject)
        {
            gridSpot = battleObject.GetGridSpot();

            // Takes into account the actual possible scale of the prefab, so the mob will appear grounded.
            Vector3 spriteOffset = battleObject.template.GetGraphicOffset();
            graphicTransform.localPosition = spriteOffset;

            await ConnectToBattleObjectInternal(battleObject);
            // Faces the camera at once instead of waiting for the next LateUpdate.
            FaceCamera();
        }


        public async Task Move(GridSpot target, string movementType)
        {
            // gridSpot changes only after the movement task completes, so during the animation
            // GetGridSpot and spot lookups still report the old spot.
            await MoveInternal(target, movementType);
            gridSpot = target;
            MoveGraphic?.Invoke(this);
        }


        public GridSpot GetGridSpot() => gridSpot;


        public virtual async Task Die()
        {
            Remove();
        }


        public void MakeSeeThrough()
        {
            MakeSeeThroughInternal();
            MadeTransparent?.Invoke();
        }


        public void StopSeeThrough()
        {
            StopSeeThroughInternal();
            MadeVisible?.Invoke();
        }


        public void Remove()
        {
            // The manager's removal indexes by key and throws if the battle object isn't
            // registered, so a second Remove on the same graphic fails.
            GraphicBattleObjectManager.RemoveGraphicBattleObject(battleObject);
            Destroy(gameObject);
        }


        public void UpdateBuffs()
        {
            EventUpdateBuffs?.Invoke();
        }
        #endregion //API Methods
        #region Utility Methods
        public abstract Task ConnectToBattleObjectInternal(BattleObject battleObject);
        protected abstract Task MoveInternal(GridSpot target, string movementType);
        public abstract Task TakeDamage(Combat.Damage damage);
        protected abstract void MakeSeeThroughInternal();
        protected abstract void StopSeeThroughInternal();
        #endregion //Utility Methods
    }
}
