/*
 * Saves and loads a Jewelry item that has nothing beyond base item state. Repeat visits in one
 * save pass return the earlier row id, and Extract rebuilds a fresh Jewelry from the row's base
 * values.
 */
using Defiance.SaveSystem;

namespace Archmage {
  public class Jewelry : Item {
    #region Serialization
    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
        return GameSaveSystem.visitedObjects[this];
      }
      
      DataRow data = new DataRow();
      GameSaveSystem.SaveRow(data, this);
      data.SetBaseItemRow(this);
      return data.id;
    }

    public class DataRow : ItemDataRow {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      public override ISaveable Extract() {
        Jewelry instance = new Jewelry();
        SetBaseItem(instance);
        return instance;
      }
    }
    #endregion
  }
}
