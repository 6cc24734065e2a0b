using System;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Marks a constructor kept only for the serializer, which builds the object before filling
    /// its fields; game code uses the other constructors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class ForSerializationOnlyAttribute : Attribute {}

}
