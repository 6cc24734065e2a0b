/*
 * An empty serializable class with no fields or behavior.
 */
using Defiance;
using Defiance.SaveSystem;
using QFSW.QC;
using System;
using UnityEngine;

namespace Archmage
{
    [Serializable]
    public class SpellSettings
    {
    }
}
