/*
 * Saves and restores a subject entry through the game save system. CreateDataRow writes one
 * DataRow per object and returns its id. Extract rebuilds the name, id and category, and
 * FillReference then resolves the acquired date from its stored row id.
 */
using Archmage.GameSaveSystems;
using Defiance.SaveSystem;

namespace Archmage.UI.SubjectPanel
{
   [System.Serializable]
   public class SubjectNoun: ISaveable
   {
      public string subjectName;
      public SubjectCategory subjectCategory;
      public int subjectId = -1;
      public WorldDate acquired;
      
      
      public virtual ulong CreateDataRow()
      {
         // An object already written during this save returns its earlier row id instead of
         // getting a second row.
         if (GameSaveSystem.visitedObjects.ContainsKey(this))
         {
            return GameSaveSystem.visitedObjects[this];
         }

         var row = new DataRow();
         GameSaveSystem.SaveRow(row, this);
         
         row.text = subjectName;
         row.subjectCategory = (int) subjectCategory;
         row.subjectId = subjectId;
         // A null acquired date is stored as row id 0.
         row.acquired = acquired?.CreateDataRow() ?? 0;
         
         return row.id;
      }

      public class DataRow : BaseDataRow
      {

         public int subjectId = -1;
         public string text;
         public int subjectCategory;  
         public ulong acquired;
         
         public DataRow()
         {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
         }
         public override ISaveable Extract()
         {
            var subject = new SubjectNoun
            {
               subjectName = text,
               subjectId = subjectId,
               subjectCategory = (SubjectCategory) subjectCategory
            };

            return subject;
         }
      }
      
      public void FillReference(BaseDataRow row)
      {
         var newRow = row as DataRow;

         // Reads the date back by id as a separate row, because Extract leaves acquired unset.
         acquired = GameSaveSystem.GetById(newRow.acquired) as WorldDate;
      }
   }
}
