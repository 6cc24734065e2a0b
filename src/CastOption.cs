/*
 * Base saveable cast option: display fields, a CastOptionType that SelectOption passes to the
 * spell, an unlocked flag and a link to its category. The subclasses only change the constructor
 * defaults. Saving records the runtime type name so that loading can rebuild the right subclass.
 */
using Defiance.SaveSystem;
namespace Archmage
{
    public class CastOption : ISaveable
    {
        [Design]
        public string iconPath;
        [Design]
        public string icon;
        [Design]
        public string name;
        [Design]
        public string description;
        public CastOptionType type;

        public bool unlocked = false;

        public CastOption()
        {
            this.iconPath = "Textures/icons/";
            this.icon = "";
            this.name = "cast option";
            this.description = "";
            this.type = CastOptionType.Arcane;
            this.unlocked = false;
        }

        #region Option Selection Methods
        /// <summary>
        /// Applies the type to the spell first, then toggles this option in its category; category
        /// must be non-null here.
        /// </summary>
        public virtual void SelectOption(Spell spell)
        {
            spell.ApplyCastOption(this.type);
            category.Select(this);
        }

        public virtual void RemoveOption(Spell spell)
        {
        }

        public CastOptionCategory category;
        #endregion

        #region Save/Load Methods
        /// <summary>
        /// Returns the id already assigned if this object was visited during the current save. As a
        /// result the option and its category, which saves its options in turn, are each written
        /// once.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            // data row saving:
            dataRow.unlocked = unlocked;
            dataRow.optionType = GetType().ToString();
            // A missing category is stored as id 0.
            dataRow.category = category?.CreateDataRow() ?? 0;

            // end data row saving

            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            var dataRow = (row as DataRow);

            // The cast uses as, so an id that resolves to anything other than a category leaves
            // category null.
            category = GameSaveSystem.GetById(dataRow.category) as CastOptionCategory;
        }

        public class DataRow : BaseDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            /// <summary>
            /// Rebuilds the option as its own class, whose constructor sets the display fields and
            /// type, then the unlocked flag; category is linked afterwards in FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                // Activator needs a public parameterless constructor, which every subclass here
                // provides.
                var option = (CastOption)System.Activator.CreateInstance(System.Type.GetType(optionType));
                option.unlocked = this.unlocked;
                return option;
            }

            public bool unlocked;
            public string optionType = typeof(CastOption).ToString();
            public ulong category;
        }

        

        #endregion Save/Load Methods
    }
}
