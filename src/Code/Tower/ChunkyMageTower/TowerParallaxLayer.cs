/*
 * Tints a UI Graphic toward the color of the last ColorsAtTime entry whose Time is at or before
 * the current hour, fading over 0.4 seconds.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.ChunkyMageTower;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Tower.ChunkyMageTower
{
    public class TowerParallaxLayer : MonoBehaviour
    {
        public Graphic Target;
        public List<TowerParallaxLayerColorAtTime> ColorsAtTime = new List<TowerParallaxLayerColorAtTime>();

        TowerParallaxLayerColorAtTime lastColor;
        public void SetTime(WorldDate time)
        {
            TowerParallaxLayerColorAtTime c = null;
            float timeAsFloat = time.Hour;
            // The last match in list order wins. With entries at 6 and 18 and an hour of 20, the
            // entry at 18 is chosen.
            foreach (var t in ColorsAtTime)
            {
                if (t.Time <= timeAsFloat)
                {
                    c = t;
                }
            }

            // Hours earlier than every entry leave the color untouched.
            if (c == null) return;
            // A tween starts only when the color differs from the last applied one, so repeated
            // calls within the same period do not restart the fade.
            if (lastColor == null || lastColor.Color != c.Color)
            {
                Target.DOColor(c.Color, 0.4f);
            }


            lastColor = c;
        }
    }
}
