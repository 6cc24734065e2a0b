using System.Collections.Generic;

namespace Archmage.DataStructure
{
    public abstract class TemplateWithEvaluatesAndTriggers : TemplateWithEvaluates
    {
        [System.NonSerialized]
        public List<Trigger> triggers;

        // this function constructs all of the backings for the inheriting template object
        public TemplateWithEvaluatesAndTriggers(string folderPath)
        {
            var templatePath = folderPath + "/template";
            var triggerPath = folderPath + "/triggers";
            
            // parse the template data file
            var templateFile = GameSaveSystems.ResourceLoader.GetJObject(templatePath);
            
            // parse the template variables
            templateVariables = ParseTemplateVariables(templateFile);
            
            // parse the trigger data file
            var triggersFile = GameSaveSystems.ResourceLoader.GetJObject(triggerPath, mightNotExist: true);
            // A template without a triggers file has no triggers.
            triggers = triggersFile != null ? ParseTriggers(triggersFile) : new List<Trigger>();
            
            templateContext = new Context(null, "TemplateContext");
            // Set is waited synchronously because constructors cannot await; the context has no
            // parent.
            templateContext.Set<ValueFunctionMyTemplate>(this).Wait();
            
            // Defaults run last so they see the variables parsed from the file and only fill gaps.
            ApplyDefaults();
        }
    }
}
