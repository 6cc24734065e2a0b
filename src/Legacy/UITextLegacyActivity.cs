/*
 * Fills a legacy activity's template description with its values through TextGen; if the
 * replacement throws, the error is logged and the unfilled description is returned.
 */
using Defiance;

namespace Archmage.Legacy
{
    public static class UITextLegacyActivity
    {
        public static string GetDescription(this LegacyActivity legacyActivity)
        {
            string result = legacyActivity.legacyActivityTemplate.description;
            string final = result;
            try
            {
                final = TextGen.GetSimpleReplacement(result, legacyActivity.values);
            }
            catch (System.Exception e)
            {
                $"{e}".Error();
            }

            return final;
        }
    }
}
