using System;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    /// <summary>
    /// A piece of code block. Its primary job is to know what type of static value or variable to call.
    /// </summary>
    public class EvaluateStaticValue : EvaluateValue
    {
        public object value;
        
        public EvaluateStaticValue(object value) : base(null) {
            this.value = value;
        }

        public EvaluateStaticValue(string value) : base(null) {
            this.value = value;
        }

        public EvaluateStaticValue(Trigger trigger) : base(trigger) {
            
        }
        
        public EvaluateStaticValue(JObject jObject, Trigger trigger) : base(jObject, trigger) {
            // The static value is read as a string; a JSON number is converted to text first, then
            // re-typed by ValueParser.
            var jsonStaticValue = (string) jObject["staticValue"];
            
            this.value = ValueParser(jsonStaticValue);

            this.ParseArgs(jObject, trigger);
        }

        /// <summary>
        /// Parsing order is null, then float (only when a "." is present), then int, then bool,
        /// then string. So "3" becomes int 3, "3.0" becomes float 3, and "abc" stays a string.
        /// </summary>
        private object ValueParser(String textValue) {
            if (textValue == null || string.Equals("null", textValue, StringComparison.OrdinalIgnoreCase)) {
                return null;
            }
            
            // Is a float value.
            if (textValue.Contains(".") && textValue.TryParseFloatSafely(out var floatValue)) {
                return floatValue;
            }
                
            if (int.TryParse(textValue, out var intValue)) {
                // Is an int value.
                return intValue;
            }

            if (string.Equals("true", textValue, StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
            if (string.Equals("false", textValue, StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            
            // Otherwise treat the entire thing as a string.
            return textValue;
        }
        
        public async override Task<object> GetEvaluatedValue(Context context) {
            return value;
        }
        
        public override void SerializeInternal(JObject jObject) {
            // A null value round-trips as the text "null", which ValueParser turns back into null;
            // a literal string "null" therefore cannot be stored.
            var staticText = value?.ToString() ?? "null";
            if (value is float && int.TryParse(staticText, out _)) {
                // Keep a decimal point so a whole-number float is read back as a float.
                staticText += ".0";
            }
            jObject.Add("staticValue", staticText);
        }

        public override string ToString() {
            return $"Static Value: {value?.ToString() ?? "NULL"}"; 
        }
    }
}
