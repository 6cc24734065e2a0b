using System;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Marks a class whose instances are saved as a reference by id, not copied into each row
    /// that refers to them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SaveByIdAttribute : Attribute {}

}
