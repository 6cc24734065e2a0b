using System;

namespace Defiance.SaveSystem {

    /// <summary>
    /// Marks a field or property whose value comes from the game's design data rather than from
    /// play.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DesignAttribute : Attribute {}

}
