/*
 * Reads a stream of consecutive JSON values one at a time, deserializing each with the supplied
 * serializer and returning the type's default once input ends.
 */
using Newtonsoft.Json;
using System.IO;

namespace Defiance {
    /// <summary>Wrapper class for serializing/deserializing a sequence of JSON objects</summary>
    public class MultiJsonTextReader: JsonTextReader
    {
        private JsonSerializer serializer;

        public MultiJsonTextReader(TextReader textReader, JsonSerializer serializer) : base(textReader)
        {
            // Lets Read continue past the first top-level value.
            SupportMultipleContent = true;
            this.serializer = serializer;
        }

        public T Deserialize<T>()
        {
            if (!Read())
                return default(T);
            return serializer.Deserialize<T>(this);
        }
    }
}
