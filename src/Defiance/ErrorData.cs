using System.Collections.Generic;
using Newtonsoft.Json;

namespace Defiance
{
    /// <summary>
    /// An error from DLogger or from Unity's log, in a form that serializes plainly.
    /// </summary>
    public class ErrorData
    {
        public int code;
        public ErrorSeverity severity;
        public string message;
        public string stackTrace;
    }

    /// <summary>
    /// The errors of this session for the bug report: every error code seen, and the latest errors in full. Fed
    /// from any thread.
    /// </summary>
    public class ErrorPostData
    {
        private const int MaxRecentErrors = 50;

        private readonly SortedSet<int> codes = new SortedSet<int>();
        private readonly Queue<ErrorData> recentErrors = new Queue<ErrorData>();

        // Unity's plain log lines come through here too (as Information); only errors are kept.
        public void OnLogData(ErrorData data)
        {
            if (data.severity <= ErrorSeverity.Info)
                return;

            lock (recentErrors)
            {
                if (data.code != 0)
                    codes.Add(data.code);
                recentErrors.Enqueue(data);
                if (recentErrors.Count > MaxRecentErrors)
                    recentErrors.Dequeue();
            }
        }

        public string GetAllCodesAsString()
        {
            lock (recentErrors)
                return string.Join(",", codes);
        }

        public string GetDataAsString()
        {
            lock (recentErrors)
                return JsonConvert.SerializeObject(recentErrors, Formatting.Indented);
        }
    }

    public static class ErrorMessage
    {
        public static void LogError(string message) => DLogger.Error(message);
    }
}
