/*
 * Shows a target pattern on a grid of icons, lighting each icon whose grid offset is in the target
 * list and making the rest transparent.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
    public class InputCastmap : MonoBehaviour
    {
        [SerializeField] private List<Image> castMapIcons;

        public void Initialize (List<Vector3Int> targets)
        {
            // Index i maps to x = i % 5 - 2 and y = i / 5 - 1, so rows are five icons wide; for
            // example i = 0 gives (-2, -1) and i = 7 gives (0, 0).
            Vector3Int offset = new Vector3Int(2, 1) * -1;
            int castBoxCount = castMapIcons.Count;
            for (int i = 0; i < castBoxCount; i++)
            {
                Image castBoxIcon = castMapIcons[i];
                int y = (i / 5) + offset.y;
                int x = (i % 5) + offset.x;
                // z is always 0 here, so a target with a nonzero z never lights an icon.
                Vector3Int vector3Int = new Vector3Int(x, y);
                bool containsTarget = targets.Contains(vector3Int);
                castBoxIcon.color = containsTarget ? Color.white : Color.clear;
            }
        }
        
        public static InputCastmap Create(Transform parent, List<Vector3Int> targets)
        {
            InputCastmap inputCastmap = ResourceLoader.GetPrefabInstance<InputCastmap>(parent, "UI/Windows/WindowCastbox/InputCastmap");
            inputCastmap.Initialize(targets);
            return inputCastmap;
        }
    }
}
