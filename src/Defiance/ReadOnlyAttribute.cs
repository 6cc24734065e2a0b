namespace Defiance
{
    /// <summary> An attribute used to make variable appear as readonly (inspector). </summary>
    public class ReadOnlyAttribute : UnityEngine.PropertyAttribute
    { }
}
