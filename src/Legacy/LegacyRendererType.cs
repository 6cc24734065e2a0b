/*
 * Keys for legacy renderer kinds: rival or all-time from a character, or all-time from a great
 * person.
 */
namespace Archmage.Legacy
{
    public static class LegacyRendererType
    {
        public const string RivalFromCharacter = "RivalFromCharacter";
        public const string AllTimeFromCharacter = "AllTimeFromCharacter";
        public const string AllTimeFromGreatPerson = "AllTimeFromGreatPerson";
    }
}
