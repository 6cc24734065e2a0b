/*
 * Keeps service templates in a static dictionary keyed by guid, where adding a template with an
 * existing guid replaces it. Lookup returns null for an unknown guid. CreateService awaits the new
 * service's Init before handing it out, so its context and template are already in place. Clearing
 * the templates does not touch services already created.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Services
{
    public class ServiceManager
    {
        static Dictionary<string, ServiceTemplate> serviceTemplatesById = new Dictionary<string, ServiceTemplate>();

        public static ServiceTemplate TryGetServiceTemplate(string templateId)
        {
            serviceTemplatesById.TryGetValue(templateId, out var serviceTemplate);
            return serviceTemplate;
        }

        public static async Task<Service> CreateService(string templateId, Context parentContext)
        {
            var service = new Service();
            await service.Init(templateId, parentContext);
            return service;
        }

        public static void AddServiceTemplate(ServiceTemplate template)
        {
            serviceTemplatesById[template.GetGuid()] = template;
        }

        public static void DisposeTemplates()
        {
            serviceTemplatesById.Clear();
        }
    }
}
