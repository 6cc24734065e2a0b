/*
 * Fact that gives a character a hometown and keeps the town's npcs list in step with it. Generate
 * picks a random town for a Character source and OnSet handles a town assigned directly; both add
 * the character to that town's npcs unless it is the player. A nested row type saves the fact and
 * restores a new instance on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactHometown<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            Character sourceChar = source as Character;
            if (sourceChar != null)
            {
                // The town is picked with ChooseOne from every town in the current world.
                var randomTown = Game.Instance.world.towns.ChooseOne(random);
                //we don't want to add the player, who they are moving into, to the npcs of the town
                if (sourceChar != Game.Instance.player)
                {
                    randomTown.npcs.Add(sourceChar);
                }
                // The chosen town is returned for the player too; only the npcs registration is
                // skipped.
                return randomTown;
            }
            // Sources that are not a Character get no hometown value.
            return null;
        }

        /// <summary>
        /// Runs when a value is set, registering the character with the assigned town.
        /// </summary>
        protected override void OnSet(IFactable source, T value)
        {
            Character sourceChar = source as Character;
            if (sourceChar != null)
            {
                // A value that is not a Town is ignored, so nothing is added to any npcs list.
                var town = value as Town;
                if (town != null)
                {
                    //we don't want to add the player, who they are moving into, to the npcs of the town
                    if (sourceChar != Game.Instance.player)
                    {
                        town.npcs.Add(sourceChar);
                    }
                }
            }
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
                return new FactHometown<T>();
            }
        }
    }
}
