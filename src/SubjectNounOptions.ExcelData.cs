#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage
{
    public abstract partial class SubjectNounOptions
    {
        /// <summary>
        /// Load step for the subject question, answer and expert sheets, queued with the other
        /// Excel data at startup.
        /// </summary>
        public static void LoadQuestionAndAnswerExcelData()
        {
            ReadQuestionData();
            DLogger.Log($"Loaded Subject Questions: {QuestionData.Count}, Answers: {AnswerData.Count}", ProcessTag.DataLoading);
        }

        /// <summary>
        /// Reads the sheet at Data/fileName; null when the file is missing. rowValidator takes a
        /// row of the type later passed to ReadAsArray and returns false to drop it.
        /// </summary>
        private static ExcelSheet? ReadExcelFile(string fileName, string dataName, Delegate? rowValidator = null)
        {
            var asset = Resources.Load<TextAsset>("Data/" + fileName);
            if (asset == null)
            {
                DLogger.Error($"Couldn't find the {dataName} sheet at Data/{fileName}.", ProcessTag.DataLoading);
                return null;
            }
            return new ExcelSheet(asset.bytes, rowValidator);
        }

        private class ExcelSheet
        {
            private readonly byte[] bytes;
            private readonly Delegate? rowValidator;

            public ExcelSheet(byte[] bytes, Delegate? rowValidator)
            {
                this.bytes = bytes;
                this.rowValidator = rowValidator;
            }

            /// <summary>
            /// Parses the first sheet into rows of T. Each column fills the public field of the
            /// same name, ignoring case; columns without such a field are skipped.
            /// </summary>
            public List<T> ReadAsArray<T>() where T : new()
            {
                var reader = new ExcelReaderExGeneric<T>
                {
                    mapping = typeof(T).GetFields().Select(field => new FieldMap(field.Name, field.Name)).ToList()
                };
                var validator = rowValidator as Func<T, bool>;
                return reader.Parse<T>(bytes, null, validator == null ? null : row => validator(row));
            }
        }
    }
}
