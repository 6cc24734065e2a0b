/*
 * Keeps the listed renderers and canvases drawn in depth order. Each frame, the object's world z
 * sets a base sorting order. That base is added to each component's own order, recorded at Awake.
 */
using Archmage.GameSaveSystems;
using Defiance;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.Combat.UI
{
    public class SortRenderersByZ : MonoBehaviour
    {
        [Tooltip("All the renderers whose sorting order this will update.")]
        [GetComponent]
        [SerializeField]
        private SerializableList<Renderer> renderers = new SerializableList<Renderer>();

        [Tooltip("All the canvases whose sorting order this will update.")]
        [GetComponent]
        [SerializeField]
        private SerializableList<Canvas> canvases = new SerializableList<Canvas>();

        [Tooltip("Sets the sort order based on Z, but adds this value to it.")]
        [SerializeField]
        private int adjustSortOrderBy = 0;

        private const int SortOrderMultiplier = -100;

        /// <summary>
        /// Filled in Awake with renderers first, then canvases. LateUpdate walks both lists in that
        /// order with one shared index, so the lists must not change after Awake.
        /// </summary>
        private List<int> originalValues = new List<int>();
        private int sortOrder;

        private void Awake()
        {
            foreach (var renderer in renderers.GetList())
            {
                originalValues.Add(renderer.sortingOrder);
            }

            foreach (var canvas in canvases.GetList())
            {
                originalValues.Add(canvas.sortingOrder);
            }
        }

        private void LateUpdate()
        {
            // Truncating cast of z times -100, plus the offset. z = 0.5 gives -50 and z = 2 gives
            // -200, so objects farther along z get lower orders and draw behind nearer ones.
            var calculateSortOrder = (int)(transform.position.z * SortOrderMultiplier) + adjustSortOrderBy;
            // sortOrder starts at 0, and 0 plus each recorded original is what the components
            // already hold, so nothing is written until the computed order moves away from 0.
            if (calculateSortOrder == sortOrder)
            {
                // No update necessary
                return;
            }

            sortOrder = calculateSortOrder;
            var originalValue = 0;
            var index = 0;
            foreach (var renderer in renderers.GetList())
            {
                originalValue = originalValues[index];
                renderer.sortingOrder = sortOrder + originalValue;

                index += 1;
            }

            foreach (var canvas in canvases.GetList())
            {
                originalValue = originalValues[index];
                canvas.sortingOrder = sortOrder + originalValue;

                index += 1;
            }
        }
    }
}
