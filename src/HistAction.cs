/*
 * A simulation event carrying a list of stat costs. It is applicable to an entity only if every
 * cost can be applied to it, and processing applies each cost in list order. Its theme and costs
 * are saved inline in its data row rather than as references to other rows.
 */
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class HistAction : SimEvent
    {
        public string theme;
        public List<StatCost> costs = new List<StatCost>();

        #region ( Setup )

        [ForSerializationOnly]
        private HistAction() { }

        public HistAction(SimEvent source) : base(source)
        {
        }

        #endregion ( Setup )

        public override void OnProcess(ISimulatable entity, WorldDate date)
        {
            base.OnProcess(entity, date);
            foreach (var cost in costs)
            {
                cost.Apply(entity);
            }
        }

        public override bool IsApplicableInternal(ISimulatable entity)
        {
            // All returns true on an empty list, so an action with no costs always passes this
            // check.
            return costs.All(x => x.CanApply(entity));
        }

        #region ( Save/Load )

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            row.theme = theme;
            // The row and the action share the same list instance, and Extract hands that instance
            // back on load, so a later change to the list through either object shows up in the
            // other.
            row.costs = costs;

            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public string theme;
            public List<StatCost> costs = new List<StatCost>();

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var histEvent = new HistAction();
                SetBaseSimEvent(histEvent);
                histEvent.theme = theme;
                histEvent.costs = costs;
                return histEvent;
            }
        }

        #endregion ( Save/Load )
    }
}
