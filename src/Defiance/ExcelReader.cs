/*
 * Loads workbook bytes and turns each data row of one sheet into a new object, filling its public
 * fields by reflection. The base class reads from the file system and ExcelReaderEx reads a Unity
 * Resources TextAsset. Parse uses ExcelDataReader to find the requested sheet and treats the first
 * row as column headers. Each cell is matched to a field through the FieldMap list and converted
 * to that field's type. An optional predicate then decides which rows are kept.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.IO;
using System;
using ExcelDataReader;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Defiance
{
    /// <summary>
    /// Links one header name, matched case-insensitively, to the name of a public field on the row
    /// type. The flag filters the cell text through RemoveSpecialCharacters before it is converted.
    /// </summary>
    public class FieldMap
    {
        public string excelColumn;
        public string fieldName;
        public bool stripCharactersForThisField;
        public FieldMap(string excelColumn, string fieldName, bool stripCharactersForThisField = false)
        {
            this.excelColumn = excelColumn;
            this.fieldName = fieldName;
            this.stripCharactersForThisField = stripCharactersForThisField;
        }
    }

    public class ExcelReaderExGeneric<T> where T : new()
    {
        public List<T> data;
        public List<FieldMap> mapping;
        /// <summary>
        /// Optional filter that receives each fully populated row. Rows it rejects are dropped, and
        /// when it is null every row is kept.
        /// </summary>
        public Predicate<T> RowValidator;

        
        /// <summary>
        /// mapping must be set before this call, because every cell is looked up in it.
        /// </summary>
        public void ReadAndParseExcel(string path, string sheet = null)
        {
            var bytes = LoadExcelFile(path);
            data = Parse(bytes, sheet, RowValidator);
        }
        
        public async Task ReadAndParseExcelAsync(string path, string sheet = null)
        {
            var bytes = await LoadExcelFileAsync(path);
            data = Parse(bytes, sheet, RowValidator);
        }

        /// <summary>
        /// Virtual so that subclasses can supply the bytes from somewhere else. Here the path is a
        /// file-system path.
        /// </summary>
        protected virtual byte[] LoadExcelFile(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }
        
        protected virtual Task<byte[]> LoadExcelFileAsync(string path)
        {
            return System.IO.File.ReadAllBytesAsync(path);
        }


        void ParseSpreadsheetCellData<T0>(T0 row, string columnName, object dataValue)
        {
            // Empty cells are skipped, so the field keeps the value it was given when the row was
            // constructed.
            if (dataValue == null || dataValue.ToString() == "")
                return;

            // The header is looked up again for every cell. Columns with no mapping are ignored,
            // and if two mappings share a header the first one wins.
            var fieldMap = mapping.Where(x => x.excelColumn.ToLower() == columnName.ToLower()).FirstOrDefault();
            if (fieldMap == null)
                return;

            string valueStr = dataValue.ToString();
            if (fieldMap.stripCharactersForThisField)
            {
                // For example, "$1,250.50 " becomes "1250.50 " after filtering and "1250.50" after
                // trimming.
                valueStr = RemoveSpecialCharacters(dataValue.ToString(), false);
                valueStr = valueStr.Trim();
            }

            FieldInfo field = row.GetType().GetField(fieldMap.fieldName);
            // Enum fields are parsed by member name (or numeric text) with Enum.Parse. Other
            // fields go through Convert.ChangeType from the string, so "3" fills an int field with
            // 3.
            if (field.FieldType.IsEnum)
            {
                field.SetValue(row, Enum.Parse(field.FieldType, valueStr));
            }
            else
            {
                object value = Convert.ChangeType(valueStr, field.FieldType);
                field.SetValue(row, value);
            }
            
        }


        /// <summary>
        /// The row type comes from the generic parameter, so when ReadAndParseExcel passes
        /// RowValidator the row type is inferred as T.
        /// </summary>
        public List<T0> Parse<T0>(byte[] bytes, string sheetName = null, Predicate<T0> isRowValid = null) where T0 : new()
        {
            var dataSet = new List<T0>();

            using (Stream stream = new MemoryStream(bytes))
            {
                // ExcelDataReader presents each sheet as a result set, and NextResult moves to the
                // next one. If no sheet has the requested name, an empty list is returned.
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                {
                    // if specified, find that sheet
                    while (sheetName != null && reader.Name != sheetName)
                    {
                        // reached end of document and no work sheet found, stop
                        // for now, I'd rather just skip the document
                        if (!reader.NextResult())
                            return dataSet;
                    }



                    // the first line is the header [column names]
                    reader.Read();
                    // Header texts are stored by column index, and a null header cell becomes an
                    // empty string.
                    var columns = new string[reader.FieldCount];
                    for (int columnAsInt = 0; columnAsInt < reader.FieldCount; ++columnAsInt)
                    {
                        columns[columnAsInt] = reader.GetValue(columnAsInt)?.ToString() ?? string.Empty;
                    }

                    // is there some valid data?
                    while (reader.Read())
                    {
                        // Each data row gets a fresh instance, so values never carry over from an
                        // earlier row.
                        T0 newRow = new T0();
                        for (int columnAsInt = 0; columnAsInt < reader.FieldCount; ++columnAsInt)
                        {
                            ParseSpreadsheetCellData(newRow, columns[columnAsInt], reader.GetValue(columnAsInt));
                        }

                        if (isRowValid == null || isRowValid(newRow))
                            dataSet.Add(newRow);
                    }

                    return dataSet;
                }
            }
        }
        
        public static string RemoveSpecialCharacters(string str, bool stripSpaces = false)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                {
                    // Keeps only ASCII digits, ASCII letters, '.', '_' and, unless stripSpaces is
                    // set, spaces. Every other character is dropped.
                    if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || (c == ' ' && !stripSpaces))
                        sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }


    /// <summary>
    /// Reads the workbook from a TextAsset loaded through Resources, so the path is a Resources
    /// path, not a file path.
    /// </summary>
    public class ExcelReaderEx<T> : ExcelReaderExGeneric<T> where T : new()
    {
        protected override byte[] LoadExcelFile(string path)
        {
            var asset = Resources.Load<TextAsset>(path);
            return asset.bytes;
        }
        
        protected override async Task<byte[]> LoadExcelFileAsync(string path)
        {
            var asset = await UnityUtility.ResourceRequestAwaiter<TextAsset>.Load(path);
            return asset.bytes;
        }
    }

}
