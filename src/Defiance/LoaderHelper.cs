using System;

namespace Defiance
{
    public static class LoaderHelper
    {
        /// <summary>
        /// Runs one load step now. If it throws, the error is logged with the label, which is only
        /// built then, and loading goes on with the next step.
        /// </summary>
        public static void Create(Func<string> label, Action body)
        {
            try
            {
                body();
            }
            catch (Exception e)
            {
                DLogger.Error($"Failed {label()}: {e}", ErrorSeverity.Error, ProcessTag.Loading);
            }
        }
    }
}
