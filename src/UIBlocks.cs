/*
 * Static registry of enabled UIBlock instances and the current text scale percentage.
 * UpdateTextScaling stores the percentage and resizes every registered block, and DisposeInstances
 * empties the registry.
 */
using System.Collections.Generic;
using Defiance;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public static class UIBlocks
    {
        private static List<UIBlock> uiBlocksByOrder = new List<UIBlock>();
        private static int textScalePercent = 100;
        
        public static void UpdateTextScaling(int percentage)
        {
            textScalePercent = percentage;
            var textScalar = textScalePercent.ToPercent();

            for (int i = 0; i < uiBlocksByOrder.Count; i++)
            {
                uiBlocksByOrder[i].Resize(textScalar);
            }
        }

        public static void AddUIBlock(UIBlock uiBlock)
        {
            uiBlocksByOrder.Add(uiBlock);

            // At 100 a newly added block is left at its baseline sizes; at any other value it gets
            // the current scale at once.
            if (textScalePercent != 100)
            {
                uiBlock.Resize(textScalePercent.ToPercent());
            }
        }

        public static void RemoveUIBlock(UIBlock uiBlock)
        {
            uiBlocksByOrder.Remove(uiBlock);
        }

        public static void DisposeInstances()
        {
            uiBlocksByOrder.Clear();
        }
    }
}
