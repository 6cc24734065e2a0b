/*
 * Ghost Narp, a FishNarp variant whose constructor changes only the name, minimum skill, value per
 * pound and card image; every other setting comes from the FishNarp constructor, which runs first.
 */
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishNarpGhost : FishNarp {
		public FishNarpGhost() {
			name = "Ghost Narp";
			minSkill = 100;
			valuePerPound = 65;
			cardimage = "fish/narp3";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class DataRow : FishNarp.FishNarpDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                // Nothing is read from the row, so a reloaded Ghost Narp has only its constructor
                // values.
                return new FishNarpGhost();
            }
        }
	}
}
