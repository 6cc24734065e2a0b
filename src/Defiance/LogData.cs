using System;
using System.Linq;

namespace Defiance
{
    /// <summary>
    /// One line written by DLogger; errors are handed to DLogger.OnWriteLog subscribers as this.
    /// </summary>
    public class LogData
    {
        public int code;
        public int logId;
        public ErrorSeverity severityLevel;
        public int threadId;
        public DateTime time;
        public LogTag[] tags;
        public string message;
        public string stackTrace;

        // With formatted, each part comes ready to be joined into one line ("[Code:476]", or "" when there is
        // none; multi-line text indented); otherwise the bare value.
        public string GetLogCode(bool formatted) => !formatted ? code.ToString() : code == 0 ? "" : $"[Code:{code}]";

        public string GetLogId(bool formatted) => formatted ? $"[Id:{logId}]" : logId.ToString();

        public string GetTags(bool formatted)
        {
            string joined = string.Join(",", tags.Select(tag => tag.names).Where(names => names.Length > 0));
            return !formatted ? joined : joined.Length == 0 ? "" : $"[Tags:{joined}]";
        }

        public string GetMessage(bool formatted) => formatted ? Indent(message) : message;

        public string GetStackTrace(bool formatted) => formatted ? Indent(stackTrace) : stackTrace;

        private static string Indent(string text) => text?.TrimEnd().Replace("\n", "\n\t");

        private string Level => severityLevel >= ErrorSeverity.Worst ? "CRITICAL" : severityLevel >= ErrorSeverity.Bad ? "ERROR"
            : severityLevel >= ErrorSeverity.Info ? "INFO" : "DEBUG";

        public override string ToString() =>
            $"[{Level}]{GetLogCode(true)}{GetLogId(true)}{GetTags(true)}[ThreadId:{threadId}] {GetMessage(true)}";
    }
}
