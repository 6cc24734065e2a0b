/*
 * Holds a book cover's appearance: binding and text colours as three-float tuples, a two-float
 * size, and two asset paths. CreateDataRow flattens the tuples into separate float fields of a
 * serializable DataRow, and DataRow.Extract rebuilds them on load.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class BookBindingData : ISaveable
    {
        public Tuple<float, float, float> bindingColor;
        public Tuple<float, float, float> textColor;
        public Tuple<float, float> size;
        public string imagePath;
        public string insigniaPath;

        /// <summary>
        /// Parameterless constructor, used by DataRow.Extract, which assigns the fields itself.
        /// </summary>
        private BookBindingData() {}
        public BookBindingData(Tuple<float, float, float> bindingColor, Tuple<float, float, float> textColor, Tuple<float, float> size, string imagePath, string insigniaPath)
        {
            this.bindingColor = bindingColor;
            this.textColor = textColor;
            this.size = size;
            this.imagePath = imagePath;
            this.insigniaPath = insigniaPath;
        }
        public virtual ulong CreateDataRow()
        {
            // Returns the id already recorded for this object in visitedObjects, so a binding
            // reached through several books is written once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }
            BookBindingData.DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.bindingColor1 = bindingColor.Item1;
            row.bindingColor2 = bindingColor.Item2;
            row.bindingColor3 = bindingColor.Item3;
            row.textColor1 = textColor.Item1;
            row.textColor2 = textColor.Item2;
            row.textColor3 = textColor.Item3;
            row.size1 = size.Item1;
            row.size2 = size.Item2;
            row.imagePath = imagePath;
            row.insigniaPath = insigniaPath;
            return row.id;
        }
        /// <summary>
        /// Nothing to resolve on load because the object holds no references to other saveable
        /// objects.
        /// </summary>
        public virtual void FillReference(BaseDataRow row) { }

        [global::System.Serializable]
        public class DataRow : BaseDataRow
        {
            public float bindingColor1 = default;
            public float bindingColor2 = default;
            public float bindingColor3 = default;
            public float textColor1 = default;
            public float textColor2 = default;
            public float textColor3 = default;
            public float size1 = default;
            public float size2 = default;
            public string imagePath = default;
            public string insigniaPath = default;

            /// <summary>
            /// Each new row takes a fresh id and records its own type name as rowType.
            /// </summary>
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BookBindingData.DataRow).ToString();
            }

            /// <summary>
            /// Creates new tuples from the flattened floats. For example, bindingColor1 to
            /// bindingColor3 of 0.2, 0.4 and 0.6 become the tuple (0.2, 0.4, 0.6).
            /// </summary>
            public override ISaveable Extract()
            {
                BookBindingData obj = new BookBindingData();
                obj.bindingColor = new Tuple<float, float, float>(bindingColor1, bindingColor2, bindingColor3);
                obj.textColor = new Tuple<float, float, float>(textColor1, textColor2, textColor3);
                obj.size = new Tuple<float, float>(size1, size2);
                obj.imagePath = imagePath;
                obj.insigniaPath = insigniaPath;
                return obj;
            }
        }
    }
}
