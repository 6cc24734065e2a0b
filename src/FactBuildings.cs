/*
 * Keeps a list of Building values for each source, with a fixed target count of 10 per source, and
 * saves them through BaseFactListDataRow.
 */
using UnityEngine;
using Defiance;
using Archmage;
using Defiance.SaveSystem;

namespace Archmage {
  public class FactBuildings<Building>:BaseFactList<Building> {
    public override object Generate(System.Random random, IFactable source) {
			return null; ;
    }

    public override int GenerateCount(System.Random random, IFactable source) {
      return 10;
    }

		#region saving
		public override ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			}
			else {
				DataRow bFLDataRow = new DataRow();
				GameSaveSystem.SaveRow(bFLDataRow, this);
				bFLDataRow.SetBaseFactRow(this);
				return bFLDataRow.id;
			}
		}

		//there's no extractReference because this class has no references
		[System.Serializable]
		public class DataRow:BaseFactListDataRow {

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FactBuildings<Building>.DataRow).ToString();
			}
			/// <summary>
			/// Extract copies only the saved listCounts into the new instance; the lists themselves
			/// come back through FillReference.
			/// </summary>
			public override Defiance.SaveSystem.ISaveable Extract() {
				var bFList = new FactBuildings<Building>();
				SetBaseFactList(bFList);
				return bFList;
			}
		}
    #endregion saving
  }
}
