/*
 * Returns a new list of every character from Characters.GetAllCharacters whose Hometown equals the
 * given town under ==, in the order returned. The list is empty when none match.
 */
using System.Collections.Generic;
using Archmage.NPCs;

namespace Archmage
{
    public static class TownPopulationExtensions
    {
        public static List<Character> GetAllCharactersWithHometown(this Town town)
        {
            var allCharacters = new List<Character>();

            List<Character> characters = Characters.GetAllCharacters();

            for (int i = 0; i < characters.Count; i++)
            {
                var character = characters[i];
                if (character.Hometown == town)
                {
                    allCharacters.Add(character);
                }
            }

            return allCharacters;
        }
    }
}
