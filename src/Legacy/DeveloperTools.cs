/*
 * Console commands that read legacy scores for the player and for characters looked up by full
 * name.
 */
using System.Linq;
using QFSW.QC;

namespace Archmage.Legacy
{
    [CommandPrefix("Legacy.")]
    public static class DeveloperTools
    {
        [Command]
        public static int GetPlayerLegacyScore()
        {
            return LegacyManager.GetPlayerLegacyPayload().legacyScore;
        }
        
        [Command]
        [CommandDescription("Get the legacy score for any character in the game, if they have one.")]
        public static int GetCharacterLegacyScore(string fullName)
        {
            // First() throws when no character has this full name. int.MinValue is returned when
            // the character has no legacy or no payload.
            var rivalLegacy = Archmage.NPCs.Characters.GetByFullName(fullName).First().GetLegacy();
            return rivalLegacy?.GetLegacyPayload()?.legacyScore ?? int.MinValue;
        }
    }
}
