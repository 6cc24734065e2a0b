/*
 * Resolves a rival legacy's characterId to its Character.
 */
namespace Archmage.Legacy
{
    public static class LegacyExtensions
    {
        public static Character GetCharacter(this RivalLegacy rivalLegacy)
        {
            return Archmage.NPCs.Characters.GetCharacterById(rivalLegacy.characterId);
        }
    }
}
