using Defiance.SaveSystem;
using System;

namespace Archmage
{
    /// <summary>
    /// Fact for a last known location, starting as no location.
    /// </summary>
    public class FactLastKnownLocation<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            return new LastKnownData() { location = null };
        }

        public string GenerateSampleValue(Random random, IFactable source)
        {
            // Generate returns a LastKnownData object, so convert it to text.
            return Generate(random, source)?.ToString();
        }
    }
}
