/*
 * Serializable pairing of a name with a background sprite, editable in the inspector.
 */
using System;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{

    [Serializable]
    public class chunkBackgroundSprites
    {
        [SerializeField] public string name = "";
        [SerializeField] public Sprite background;
    }
}
