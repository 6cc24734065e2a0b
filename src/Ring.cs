/*
 * Saves a ring as an item row that carries only the base item fields, and loads it by building a
 * new Ring and copying those fields back. CreateDataRow returns the id already recorded for this
 * object instead of writing the ring a second time.
 */
using Defiance.SaveSystem;

namespace Archmage {
  /// <summary>
  /// Everything but the saved base fields comes from the item template named "Ring".
  /// </summary>
  public class Ring : Item {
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
        Ring instance = new Ring();
        SetBaseItem(instance);
        return instance;
      }
    }
    #endregion
  }
}
