/*
 * An item tied to the town it was issued in and described as a plot of land there. The public
 * constructor records the town and text. Loading goes through the private constructor in Extract,
 * and FillReference then restores the town from its saved id.
 */
using Defiance.SaveSystem;

namespace Archmage {
  public class HexLandClaim : Item {
    public Town townOfOrigin;

    /// <summary>
    /// Called only from DataRow.Extract, so a loaded claim has no town until FillReference runs.
    /// </summary>
    private HexLandClaim() { }
    
    public HexLandClaim(Town townOfOrigin) {
      this.townOfOrigin = townOfOrigin;
      itemSpecificText = "For a plot of land in " + townOfOrigin.name;
    }
    #region Serialization
    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
        return GameSaveSystem.visitedObjects[this];
      }
      
      DataRow data = new DataRow();
      GameSaveSystem.SaveRow(data, this);
      data.SetBaseItemRow(this);
      
      // The town is saved as its own row and stored by id, with 0 for none.
      data.townOfOriginId = townOfOrigin?.CreateDataRow() ?? 0;
      return data.id;
    }

    public override void FillReference(BaseDataRow row) {
      base.FillReference(row);
      DataRow data = row as DataRow;
      townOfOrigin = GameSaveSystem.GetById(data.townOfOriginId) as Town;
    }

    public class DataRow : ItemDataRow {
      public ulong townOfOriginId;

      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      public override ISaveable Extract() {
        HexLandClaim instance = new HexLandClaim();
        SetBaseItem(instance);
        return instance;
      }
    }
    #endregion
  }
}
