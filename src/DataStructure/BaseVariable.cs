/*
 * Holds one untyped value in a public field and has no behaviour.
 */
using Archmage.DataStructure;
using Defiance;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    public class BaseVariable
    {
        public object value;
    }
}
