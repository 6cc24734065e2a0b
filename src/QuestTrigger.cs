/*
 * A quest trigger runs its effects on a quest only when it can execute. The owner first checks
 * CanExecute, which needs every condition to hold, and then calls Execute with the trigger type
 * that fired. Saving writes a bare row, and loading gives back a new default trigger.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance.SaveSystem;

namespace Archmage
{
    public class QuestTrigger : ISaveable
    {
        public List<TriggerType> types = new List<TriggerType>();
        public List<QuestCondition> conditions = new List<QuestCondition>();
        public List<QuestEffect> effects = new List<QuestEffect>();

        public bool repeatable;
        public ulong bardID;

        /// <summary>
        /// All returns true for an empty list, so a trigger with no conditions can always execute.
        /// </summary>
        public virtual bool CanExecute(Quest quest)
        {
            return conditions.All(x => x.IsMet(this, quest));
        }

        /// <summary>
        /// The base ignores the type and runs every effect in list order.
        /// </summary>
        public virtual void Execute(Quest quest, TriggerType type)
        {
            foreach (QuestEffect effect in effects)
            {
                effect.Execute(quest);
            }
        }

        public class QuestTriggerDataRow : BaseDataRow
        {
            public QuestTriggerDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(QuestTriggerDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new QuestTrigger();
            }
        }

        /// <summary>
        /// If this object is already recorded in visitedObjects, its existing id is returned, so a
        /// trigger reached twice while saving maps to one row.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            QuestTriggerDataRow dataRow = new QuestTriggerDataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
        }
    }
}
