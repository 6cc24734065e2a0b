/*
 * Interface for expiring facts: by default a fact expires once its source's time since simulation
 * reaches ExpirationInterval hours, and Expire removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public interface IFactExpirable : IBaseFact
    {
        float ExpirationInterval { get; }
        public void Expire(IFactable source)
        {
            this.Remove(source);
        }
        public bool HasExpired(IFactable source)
        {
            return source.Get(Facts.simulatable).TimeSinceProcessed.InPartialHours >= ExpirationInterval;
        }
    }
}
