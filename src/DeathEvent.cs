/*
 * A simulation event that marks the death of a great person: when processed it records which great
 * person died and removes that entity from the simulation's active entities. It can also be
 * written to the save system and read back from it. Saving goes through CreateDataRow into the
 * nested DataRow. Loading rebuilds the event in DataRow.Extract and then resolves the great person
 * reference in FillReference.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class DeathEvent : SimEvent
    {
        /// <summary>
        /// Saved and restored as a plain value; OnProcess does not set it.
        /// </summary>
        public bool diedInTown;
        public GreatPerson greatPerson;

        #region ( Setup )

        [ForSerializationOnly]
        private DeathEvent() { }

        public DeathEvent(SimEvent source) : base(source)
        {
        }

        #endregion ( Setup )

        /// <summary>
        /// The base processing runs first, so it still happens even when the entity turns out not
        /// to be a great person and the method returns early after logging.
        /// </summary>
        public override void OnProcess(ISimulatable entity, WorldDate date)
        {
            base.OnProcess(entity, date);
            if (!(entity is GreatPerson))
            {
                DLogger.Error(330, "Created a death event for an entity that wasn't a great person.", new ProcessTag[] { ProcessTag.Simulation });
                return;
            }

            greatPerson = entity as GreatPerson;
            Simulation.Instance.activeEntities.Remove(entity);
        }

        #region ( Save/load )

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);


            row.diedInTown = diedInTown;
            row.greatPerson = greatPerson?.CreateDataRow() ?? 0;

            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public bool diedInTown;
            public ulong greatPerson;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var deathEvent = new DeathEvent();

                SetBaseSimEvent(deathEvent);
                deathEvent.diedInTown = diedInTown;

                return deathEvent;
            }
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var thisRow = row as DataRow;
            // Extract leaves greatPerson unset; it is filled here from the saved id.
            greatPerson = GameSaveSystem.GetById(thisRow.greatPerson) as GreatPerson;
        }

        #endregion
    }
}
