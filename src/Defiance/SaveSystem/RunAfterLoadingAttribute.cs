using System;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Marks a method meant to run once an object has been loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RunAfterLoadingAttribute : Attribute {}

}
