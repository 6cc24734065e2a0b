using System;
using System.Threading.Tasks;

namespace Defiance
{
    /// <summary> Logging as extension methods: tasks whose exceptions would otherwise go unseen, exceptions and messages. </summary>
    public static class DLoggerExts
    {
        /// <summary> Waits for the task and logs its exception, if any, through DLogger. </summary>
        public static async Task DLogMultithreadedExceptions(this Task task, params ProcessTag[] tags)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                DLogger.Error(e.ToString(), ErrorSeverity.Exception, ProcessTag.EXCEPTION, tags);
            }
        }

        /// <summary> Waits for the task and returns its result; logs its exception through DLogger and returns default instead. </summary>
        public static async Task<T> DLogMultithreadedExceptions<T>(this Task<T> task, params ProcessTag[] tags)
        {
            try
            {
                return await task;
            }
            catch (Exception e)
            {
                DLogger.Error(e.ToString(), ErrorSeverity.Exception, ProcessTag.EXCEPTION, tags);
                return default;
            }
        }

        /// <summary> Logs the exception and returns it, for <c>throw e.DLog()</c>. </summary>
        public static Exception DLog(this Exception exception) => DLogger.DLog(exception);

        public static void Error(this string message) => DLogger.Error(message);
        public static void Error(this object source, string message) => DLogger.Error($"{source.GetType().Name}: {message}");
        public static void Error(this object source, int code, string message) => DLogger.Error(code, $"{source.GetType().Name}: {message}");

        public static void LogIt(this string message) => DLogger.Log(message);
    }
}
