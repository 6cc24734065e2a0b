using System;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Marks a field the design data cannot set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DesignUnsupportedAttribute : Attribute {}

}
