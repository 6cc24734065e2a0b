/*
 * Offers a static Log entry point taking a format text and arguments, which the greeting code
 * calls at each step.
 */
namespace Archmage.DynamicDialogue
{
    public static class DynamicDialogueLogger
    {
        private static bool enabled = true;

        public static void Log(string logText, params object[] logParams)
        {
        }
    }
}
