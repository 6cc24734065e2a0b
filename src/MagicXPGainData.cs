/*
 * Serializable XP-gain settings for one gain type: a whole-number minimum and maximum XP, plus
 * three float bonuses, editable in the inspector.
 */
using System;
using UnityEngine;

namespace Archmage {
[Serializable]
public class MagicXPGainData {
    [SerializeField] public XPGainType gainType;
    [SerializeField] public int minimumXPGained;
    [SerializeField] public int maximumXPGained;
    [SerializeField] public float studiousBonus;
    [SerializeField] public float creativeBonus;
    [SerializeField] public float skillBonus;
}
}
