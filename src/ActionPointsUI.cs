/*
 * Shows the current action points as a number and as a row of pip prefabs. Pips are created on
 * demand up to the largest maximum seen and are never destroyed. Images in pips below the current
 * count are shown, and images at or above it are hidden. After the first call, pips for newly
 * gained points fire their animators' "Trigger".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Archmage;
using Defiance;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Archmage
{
    public class ActionPointsUI : MonoBehaviour
    {
        public TMP_Text actionPointsTxt;
        public Transform ActionBarElementParentTransform;
        List<GameObject> elementGoList = new List<GameObject>();
        private bool initialized = false;
        /// <summary>
        /// Count from the previous call, used to find which pips were just gained.
        /// </summary>
        private int previousAPCount = 0;
        private const string PrefabName = "ActionBarElementCombat";

        public void UpdateActionPoints(int currentActionPoints, int maxActionPoints)
        {
            UpdateText($"{currentActionPoints}");
            UpdateActionPointsVisuals(currentActionPoints, maxActionPoints);
        }

        private void UpdateText(string actionPointsText)
        {
            actionPointsTxt.text = actionPointsText;
        }
        
        private void UpdateActionPointsVisuals(int currentActionPoints, int maxActionPoints)
        {
            // A current count above the maximum widens the bar, so 5 of 3 shows five lit pips.
            if (currentActionPoints > maxActionPoints)
            {
                maxActionPoints = currentActionPoints;
            }

            // The pool only grows, from its current size up to the needed count.
            if (maxActionPoints > elementGoList.Count)
            {
                for (int i = elementGoList.Count; i < maxActionPoints; i++)
                {
                    GameObject go = (GameObject)Instantiate(Resources.Load(PrefabName), ActionBarElementParentTransform);
                    elementGoList.Add(go);
                }
            }

            // show or hide depending on whether you can use these action points.
            for (int i = 0; i < maxActionPoints; i++)
            {
                foreach (Image image in elementGoList[i].GetComponentsInChildren<Image>())
                {
                    image.enabled = i < currentActionPoints;
                }
            }

            // The first call only records the count, so the opening display plays no gain
            // animation.
            if (!initialized)
            {
                initialized = true;
                previousAPCount = currentActionPoints;
            }
            else
            {
                // With 2 before and 4 now, pips 2 and 3 are triggered; when points drop the loop
                // does not run.
                for (int i = previousAPCount; i < currentActionPoints; i++)
                {
                    foreach (Animator anim in elementGoList[i].GetComponentsInChildren<Animator>())
                    {
                        anim.SetTrigger("Trigger");
                    }
                }

                previousAPCount = currentActionPoints;
            }
        }
    }
}
