/*
 * Creates a service instance bound to one template and to its own Context, chained under a parent
 * context. Init must run first, because it builds the context, registers the service in it and
 * then applies the template. GetCost turns a negative integer goldAdjustment into a positive
 * price.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Services
{
    public class Service
    {
        public ServiceTemplate template;
        Context ownerContext;

        internal async Task Init(string templateGuid, Context parentContext)
        {
            ownerContext = new Context(parentContext, "Service");
            await ownerContext.Set<ValueFunctionMyService>(this);

            await SetTemplate(templateGuid);
        }

        internal async Task SetTemplate(string templateGuid)
        {
            template = ServiceManager.TryGetServiceTemplate(templateGuid);
            await ownerContext.Set<ValueFunctionMyTemplate>(template);

            // The context's triggers are cleared first so that a template switch does not leave
            // the previous template's triggers active. An unknown guid leaves template null, and
            // reading its triggers then throws.
            TriggerManager.Dispose(ownerContext);
            TriggerManager.AddTriggersTo(template.triggers, ownerContext);
        }

        public Context GetOwnerContext()
        {
            return ownerContext;
        }

        public string GetDescription()
        {
            return template.GetDescription(ownerContext);
        }

        public int GetCost()
        {
            var value = template.GetInstanceValueOrDefault<object>("goldAdjustment", 0, ownerContext);
            // A goldAdjustment of -25 gives a cost of 25; a positive, zero or non-int value gives
            // 0.
            if (value is int)
            {
                int intValue = (int)value;
                if (intValue < 0)
                {
                    return -intValue;
                }
            }

            return 0;
        }
    }
}
