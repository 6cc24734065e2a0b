/*
 * Defines an untimed, single-instance "Overburdened" buff whose description adds advice about
 * carrying too many items, and gives it save support. Init sets the fixed fields and is called
 * from the constructor. The save row keeps only the base buff fields through SetBaseBuffRow.
 * Extract builds a default instance and lets SetBaseBuff write those fields back over it.
 */
namespace Archmage
{
    using Defiance.SaveSystem;

    public class BuffOverburdened : Buff
    {
        protected override void Init() {
            name = "Overburdened";
            icon = "braindamage";
            durationType = DurationType.None;
            buffType = BuffType.Overburdened;
            // With maxInstances 1, BuffManager.AddBuff replaces an existing Overburdened instead
            // of holding two.
            maxInstances = 1;
        }
        public BuffOverburdened() {
            Init();
        }

        public override string GetTitle() => name;

        public override string GetAdditionalDescription() {
            return "\nYou are carrying to many items. Drop some items onto the ground by dropping an item outside your inventory.";
        }

        public override ulong CreateDataRow()
        {
            // Returns the earlier row id for a buff already written, so it is stored only once.
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            // Only base buff fields exist, so this row holds everything the buff needs.
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }
        
        public class DataRow : BuffDataRow
        {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuffOverburdened.DataRow).ToString();
            }

            public override ISaveable Extract() {
                BuffOverburdened buff = new BuffOverburdened();
                SetBaseBuff(buff);
                return buff;
            }
        }
    }
}
