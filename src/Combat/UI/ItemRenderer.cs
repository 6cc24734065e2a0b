/*
 * Abstract base for item renderers. It holds the EvaluateValue each subclass passes in, which may
 * be null.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.Combat.UI
{
    public abstract class ItemRenderer
    {
        protected EvaluateValue evaluate;

        protected ItemRenderer(EvaluateValue evaluate)
        {
            this.evaluate = evaluate;
        }
    }
}
