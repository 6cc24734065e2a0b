/*
 * Serializable settings for one kind of floating text, identified by its guid field: horizontal
 * and vertical speed ranges and steps, speed decay and gravity, lifetime and fade, ground offset,
 * bounce limits and a scale pulse. It holds data only and has no behaviour of its own.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage {
[Serializable]
public class UIFloatingTextTemplates {
    [SerializeField] public string guid;

    [SerializeField] public Range[] horizontalSpeedRanges;
    [SerializeField] public Range[] verticalSpeedRanges;
    
    [SerializeField] public float horizontalSpeedStep;
    [SerializeField] public float verticalSpeedStep;
    [SerializeField] public float xSpeedDecay;
    [SerializeField] public float gravity;
    
    [SerializeField] public float lifetime;
    [SerializeField] public float fadeOutTime;
    [SerializeField] public float yOffsetGround;
    [SerializeField] public float bounciness;
    [SerializeField] public float friction;
    [SerializeField] public int maxBounces;
    
    [SerializeField] public float pulseScaleIncrease;
    [SerializeField] public float pulseDuration;
}
}
