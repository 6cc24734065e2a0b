/*
 * Fact whose value is the list of facts from Facts' reflection scan that implement IFactExpirable.
 */
using System;
using System.Linq;

namespace Archmage
{
    public class FactExpirableFacts<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            return Facts.GetAllFactsThroughReflection().OfType<IFactExpirable>().ToList();
        }
    }
}
