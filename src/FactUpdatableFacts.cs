/*
 * Fact giving each source a fresh list of every reflected fact implementing IFactUpdatable.
 */
using UnityEngine;
using System.Linq;

namespace Archmage
{
    public class FactUpdatableFacts<T> : BaseFact<T>
    {
        public override object Generate(System.Random random, IFactable source)
        {
            return Facts.GetAllFactsThroughReflection().OfType<IFactUpdatable>().ToList();
        }
    }
}
