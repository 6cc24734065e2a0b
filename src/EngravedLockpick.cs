/*
 * Defines an upgraded lockpick that sets its own text, id, icon, break chance, lockpicking bonus
 * and value on top of Lockpick's setup. Its save row derives from Lockpick.DataRow. Extract calls
 * this constructor, so these fixed values return on load without being saved.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class EngravedLockpick : Lockpick
    {
        public EngravedLockpick()
        {
            itemSpecificText = "Allows an attempt to open a lock.";

            name = "Engraved Lockpick";
            id = "EngravedLockpick";
            icon = "lockpickEngraved";
            // Set to 0.1 here, compared with 0 on the engraved hatchet and pickaxe.
            breakChance = 0.1f;
            // Adds 5 to the lockpicking skill.
            bonusLockpickingSkill = 5;
            baseValue = 5000;
            helpText = "Magically enchanted metal picks for springing locks. So exquisitely made and easy to use, you will secretly hope every door is locked. Should you make a mistake, it is very unlikely to break.";
        }
        protected override string GetDesignDataName()
        {
            return "EngravedLockpick";
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            EngravedLockPickDataRow data = new EngravedLockPickDataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseItemRow(this);
            return data.id;
        }
        public class EngravedLockPickDataRow : Lockpick.DataRow
        {
            /// <summary>
            /// The base constructor has already assigned an id, and this line replaces it with
            /// another.
            /// </summary>
            public EngravedLockPickDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Lockpick.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                EngravedLockpick loadedItem = new EngravedLockpick();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
