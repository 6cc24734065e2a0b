/*
 * Fact that builds a character's household: either the home they grew up in, with living parents
 * and siblings still at home, or their own home with a living spouse and children still at home.
 * The household's location is the first hometown found among the occupants, falling back to the
 * character's own. After all members are added, the town's FindHouse is given the household.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class FactHousehold<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            var result = new Household();

            var c = source as Character;
            // Each IsAtHome call makes a fresh roll, so the character and every sibling or child
            // are judged independently.
            var atHome = IsAtHome(random, c);
            var householdOccupants = new List<Character>();

            if (atHome)
            {
                // Siblings are kept only if their own IsAtHome roll passes; parents and self are
                // always included before the IsAlive filter.
                householdOccupants = new FamilyMembers(c)
                    .WithParents()
                    .WithSiblings(x => IsAtHome(random, x))
                    .IncludeSelf()
                    .Where(x => x.IsAlive);
                // If no living parent or sibling is left besides the character, the childhood home
                // is dropped and the character's own family is used instead.
                if (householdOccupants.Count <= 1)
                {
                    atHome = false;
                }
            }

            if (!atHome)
            {
                householdOccupants = new FamilyMembers(c)
                    .WithSpouse()
                    .WithChildren(x => IsAtHome(random, x))
                    .IncludeSelf()
                    .Where(x => x.IsAlive);
            }

            // Takes the hometown of the first occupant that has one, in the order built above.
            var firstCharTown = householdOccupants
            .Where(x => x.Hometown != null)
            .Select(x => x.Hometown)
            .FirstOrDefault();

            if (firstCharTown == null)
            {
                // With no occupant hometown, the character's own Hometown is used.
                firstCharTown = c.Hometown;
            }

            result.location = firstCharTown;

            foreach (var member in householdOccupants)
            {
                result.AddMember(member);
            }

            // Called after every member is added, so the house is found for the complete
            // household.
            firstCharTown.FindHouse(random, result);

            return result;
        }

        /// <summary>
        /// At home while age is at most 16 plus a d10 roll; for example a 20-year-old stays at home
        /// only when the roll is 4 or more.
        /// </summary>
        private static bool IsAtHome(Random random, Character c)
        {
            return c.GetAge() <= 16 + random.d10();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                row.SetBaseFactRow(this);
                return row.id;
            }
        }

        public class DataRow : BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new FactHousehold<T>();
            }
        }
    }
}
