using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Evaluation of a user variable. User variables can be created by anyone.
    /// </summary>
    public class EvaluateUserVariable : EvaluateValue
    {
        public string key;
        
        [JsonIgnore] public UserVariable userVariable;
        
        public EvaluateUserVariable(Trigger trigger) : base(trigger) {
            
        }
        
        /// <summary>
        /// Requires userVariable to be assigned beforehand; only the key is set from data here.
        /// </summary>
        public override async Task<object> GetEvaluatedValue(Context context) {
            return userVariable.value;
        }
    }
}
