using Defiance;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Used to provide non-technical users a remotely viewable and modifiable way of understanding and modifying
    /// complex logic.
    /// </summary>
    public class EnglishCode
    {
        public virtual JObject Serialize() {
            throw new System.NotImplementedException();
        }
    }
    
    /// <summary>
    /// Requires that another component of the code is supplied that is of the given type.
    /// </summary>
    public class EnglishCodeRequirement : EnglishCode
    {
        public System.Type t;
        // At which point this requirement is placed to be required.
        public int position;

        public string defaultText;

        public bool supportsDefault;
        
        /// <summary>
        /// The dependsOnPosition parameter is not stored, and supportsDefault is not serialized.
        /// </summary>
        public EnglishCodeRequirement(System.Type requiredType, string defaultText, int dependsOnPosition, int desiredPosition, bool supportsDefault) {
            t = requiredType;
            this.defaultText = defaultText;
            this.position = desiredPosition;
            this.supportsDefault = supportsDefault;
        }
        
        /// <summary>
        /// Only the type's short Name is written, so same-named types in different namespaces look
        /// identical in the export.
        /// </summary>
        public override JObject Serialize() {
            return new JObject {
                { "typeName", this.t.Name },
                { "position", this.position },
                { "defaultText", this.defaultText }
            };
        }
    }
    
    /// <summary>
    /// Adds text to the display.
    /// </summary>
    public class EnglishCodeText: EnglishCode{
        public string text;

        public EnglishCodeText(string text) {
            this.text = text;
        }
        
        public override JObject Serialize() {
            return new JObject {
                { "text", text }
            };
        }
    }
}
