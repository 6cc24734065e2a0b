/*
 * Fact store contract: list every stored ID, remove the data a given source supplied, or reset.
 */
using System.Collections.Generic;

namespace Archmage
{
    public interface IBaseFact
    {
        List<ulong> GetAllIDs();

        void Remove(IFactable source);

        void ResetData();
    }
}
