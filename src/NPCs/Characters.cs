/*
 * Keeps a single registry of every character, as a serialized list plus a dictionary from id to
 * character for lookups. New characters get ids one above the highest id seen so far, and a
 * duplicate id is logged and then replaced by a fresh one. Lookups work by id, by full name, by
 * location, or as a copy sorted by the player's relationship strength. Dispose resets the list,
 * the index, the id counter and the sort cache together.
 */
using Defiance;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Archmage.GameSaveSystems;

namespace Archmage.NPCs
{
    [Serializable]
    public class Characters
    {
        /// <summary>
        /// Shared instance used by every static member. The dictionary and the id counter are not
        /// serialized, so they only fill up through Add.
        /// </summary>
        public static Characters instance = new Characters();
        [SerializeField]
        public List<Character> characters = new List<Character>();
        [NonSerialized]
        private Dictionary<int, Character> charactersById = new Dictionary<int, Character>();
        [NonSerialized]
        private int highestCharacterId = -1;
        private List<Character> sortedCharacters;
        private int lastSortedCount;

        public static Character GetCharacterById(int targetId)
        {
            if (instance.charactersById.TryGetValue(targetId, out var c))
                return c;

            // A missing id throws instead of returning null; GetByIdOrFullName relies on this to
            // fall back to a name match.
            throw new System.Exception("Could not find character id:" + targetId);
        }

        /// <summary>
        /// Example: if the highest id so far is 41, the character gets 42. On an empty registry the
        /// counter starts at -1, so the first id is 0.
        /// </summary>
        public static void AddNewCharacter(Character character)
        {
            instance.highestCharacterId++;
            character.characterId = instance.highestCharacterId;
            Add(character);
        }

        /// <summary>
        /// Keeps the caller's id when it is free and raises the counter when needed. A taken id
        /// gets a new one from AddNewCharacter, and since that id is above every id seen so far,
        /// the second Add succeeds.
        /// </summary>
        public static void Add(Character character)
        {
            if (!instance.charactersById.ContainsKey(character.characterId))
            {
                instance.characters.Add(character);
                instance.charactersById.Add(character.characterId, character);
                if (character.characterId > instance.highestCharacterId)
                {
                    instance.highestCharacterId = character.characterId;
                }
            }
            else
            {
                DLogger.Error(863, "id already in use: " + character.characterId);
                AddNewCharacter(character);
            }
        }

        public static void Dispose()
        {
            instance.characters.Clear();
            instance.charactersById.Clear();
            instance.highestCharacterId = -1;
            instance.sortedCharacters = null;
            instance.lastSortedCount = 0;
        }

        public static List<Character> GetByFullName(string fullName)
        {
            List<Character> ret = new List<Character>();
            for (int i = 0; i < instance.characters.Count; i++)
            {
                Character c = instance.characters[i];
                if (fullName == c.FullName)
                {
                    ret.Add(c);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets a character by id. If the id is not present, check by name.
        /// </summary>
        public static Character GetByIdOrFullName(int id, string fullName)
        {
            try
            {
                return Characters.GetCharacterById(id);
            }
            catch (Exception)
            {
                return Characters.GetByFullName(fullName).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers affect the registry.
        /// </summary>
        public static List<Character> GetAllCharacters()
        {
            return instance.characters;
        }

        /// <summary>
        /// The copy holds every character in the registry, not only known ones. It is re-sorted
        /// only when the registry has grown since the last sort, so relationship changes alone do
        /// not reorder it.
        /// </summary>
        public static List<Character> GetAllKnownCharactersSorted()
        {
            // The cached copy is rebuilt whenever the registry has grown, so characters added later
            // enter it before the count check re-sorts.
            if (instance.sortedCharacters == null || instance.characters.Count > instance.lastSortedCount)
            {
                instance.sortedCharacters = new List<Character>(instance.characters);
            }

            // have to do this because possibly character relationships could change
            if (instance.characters.Count > instance.lastSortedCount)
            {
                SortByRelationship(instance.sortedCharacters);
                instance.lastSortedCount = instance.characters.Count;
            }
            return instance.sortedCharacters;
        }

        public static List<Character> GetAllKnownCharacters()
        {
            return instance.characters.Where(x => x.KnownByPlayer).ToList();
        }

        public static void SortByRelationship(List<Character> characters)
        {
            characters.Sort(characterIntimacy);
        }

        /// <summary>
        /// Matches by reference, not by position, so an equal but separate Location object does not
        /// count.
        /// </summary>
        public static List<Character> GetAllCharactersAt(Location location)
        {
            List<Character> ret = new List<Character>();
            foreach (Character c in Characters.instance.characters)
            {
                Location characterLocation = c.currentLocation;
                if (ReferenceEquals(location, characterLocation))
                {
                    ret.Add(c);
                }
            }

            return ret;
        }

        /// <summary>
        /// Ascending order: characters with no relationship to the player come first, then lower
        /// strength before higher strength.
        /// </summary>
        private static int characterIntimacy(Character y1, Character y2)
        {
            var r1 = y1.GetRelationship(Game.Instance.player);
            var r2 = y2.GetRelationship(Game.Instance.player);

            if (r1 == null && r2 == null)
            {
                return 0;
            }
            if (r1 == null)
            {
                return -1;
            }
            if (r2 == null)
            {
                return 1;
            }

            float s1 = r1.strength;
            float s2 = r2.strength;

            if (s1 > s2)
            {
                return 1;
            }
            else if (s1 < s2)
            {
                return -1;
            }
            return 0;
        }
    }

    public class ProcGenQuestion
    {
        public const int FirstName = 0;
        public const int Timeline = 1;
        public const int TimelineStartDate = 2;
    }
}
