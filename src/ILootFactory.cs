/*
 * Builds a random list of rewards from a System.Random that the caller supplies.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
    public interface ILootFactory
    {
        List<Reward> CreateRandomLoot(Random random);
    }
}
