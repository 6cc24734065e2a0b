/*
 * Contract type for events; it adds nothing to Contract beyond a parameterless constructor.
 */
using Newtonsoft.Json;

namespace Archmage.DataStructure
{
    public class EventContract:Contract
    {
        public EventContract()
        {
        }
    }
}
