/*
 * Moves UI layers in proportion to a drag controller's movement to give a parallax effect. It also
 * forwards a world time to the layers that carry a TowerParallaxLayer component. Setup subscribes
 * to the drag events and Dispose unsubscribes, so the two calls pair.
 */
using System;
using System.Collections.Generic;
using Archmage.ChunkyMageTower;
using Archmage.Tower.ChunkyMageTower;
using Code.Tower.ChunkyMageTower;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class TowerParallax : MonoBehaviour
    {
        public List<TowerParallaxLayerMultiplier> Targets;

        [NonSerialized] public Archmage.Tower.ChunkyMageTower.DragMover DragController;

        /// <summary>
        /// Filled by Setup from the Targets that have the layer component; SetTime reaches only
        /// these.
        /// </summary>
        [NonSerialized] private List<Code.Tower.ChunkyMageTower.TowerParallaxLayer> TargetLayers = new List<Code.Tower.ChunkyMageTower.TowerParallaxLayer>();

        public void Setup(Archmage.Tower.ChunkyMageTower.DragMover dragController)
        {
            DragController = dragController;
            DragController.OnMove += OnMove;
            
            foreach (var layerTarget in Targets)
            {
                var component = layerTarget.Target.GetComponent<Code.Tower.ChunkyMageTower.TowerParallaxLayer>();
                if (component != null)
                {
                    TargetLayers.Add(component);
                }
            }
        }
        
        /// <summary>
        /// A drag of (10, 4) with multiplier 0.5 shifts that target by (5, 2). The z part is
        /// dropped, and each Target needs a RectTransform for the cast.
        /// </summary>
        private void OnMove(Vector3 obj)
        {
            Vector2 moveAmount = new Vector2(obj.x, obj.y);
            
            foreach (var layerTarget in Targets)
            {
                ((RectTransform) layerTarget.Target.transform).anchoredPosition += moveAmount * layerTarget.Multiplier;
            }
        }

        public void SetTime(WorldDate time)
        {
            foreach (var targetLayer in TargetLayers)
            {
                targetLayer.SetTime(time);
            }
        }

        public void Dispose()
        {
            DragController.OnMove -= OnMove;
            DragController = null;
        }
    }
}
