namespace Archmage
{
    /// <summary>
    /// Resources paths of prefabs loaded by name.
    /// </summary>
    public static class PrefabName
    {
        public const string PlayerBuffButton = "PlayerBuffButton";
    }
}
