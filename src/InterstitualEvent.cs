/*
 * A simulation event type with no state of its own beyond the base SimEvent. Saving writes only
 * the base event fields into its DataRow. Loading creates an empty instance through the
 * serialization-only constructor and lets the base row restore those fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Events that don't fit elsewhere, namely ones that don't target GreatPeople nor Realms.
    /// </summary>
    public class InterstitualEvent : SimEvent
    {
        #region ( Setup )

        [ForSerializationOnly]
        private InterstitualEvent() { }

        /// <summary>
        /// Copies from an existing event through the base constructor; nothing else is set.
        /// </summary>
        public InterstitualEvent(SimEvent source) : base(source)
        {
        }
        #endregion ( Setup )

        #region ( Save/Load )
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);

            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var interstitualEvent = new InterstitualEvent();
                SetBaseSimEvent(interstitualEvent);
                return interstitualEvent;
            }
        }
        #endregion ( Save/Load )
    }
}
