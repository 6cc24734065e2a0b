/** namespaces. */
using System.Collections.Generic;

namespace Archmage
{
	/// <summary>
	/// Quotas and placement rules of one kind of themed room. Dungeon counts numberPerLevel and
	/// numberPerDungeon down as it places rooms, and resets numberPerLevel to numberPerLevelMax
	/// before each level.
	/// </summary>
	public class RoomTheme
	{
		public CardType roomType;
		public int numberPerLevel;
		public int numberPerLevelMax;
		public int numberPerDungeon;
		public AllowedLevel allowedLevel = AllowedLevel.Any;
		public bool allowedOnCriticalPath = true;
		public int numberOfDoorsMin = 1;
		public int numberOfDoorsMax = 4;
		/// <summary>
		/// Rooms this theme tries to put next to itself; each is built without neighbours of its own.
		/// </summary>
		public List<RoomTheme> adjacentRooms = new List<RoomTheme>();
		public bool adjacentRoomsOptional;
		/// <summary>
		/// How far, in cards, the never-adjacent pairs are checked; 1 or less means direct
		/// neighbours only.
		/// </summary>
		public int neverAdjacentRoomRange = 1;

		/// <summary>
		/// Room types that may not sit next to each other; each pair is checked both ways round.
		/// </summary>
		public static List<KeyValuePair<CardType, CardType>> neverAdjacentRoomPairs = new List<KeyValuePair<CardType, CardType>>
		{
			new KeyValuePair<CardType, CardType>(CardType.Kitchen, CardType.Tomb),
			new KeyValuePair<CardType, CardType>(CardType.Kitchen, CardType.Crypt),
			new KeyValuePair<CardType, CardType>(CardType.Kitchen, CardType.BurialChamber),
			new KeyValuePair<CardType, CardType>(CardType.Tavern, CardType.Tomb),
			new KeyValuePair<CardType, CardType>(CardType.Tavern, CardType.Crypt),
			new KeyValuePair<CardType, CardType>(CardType.BedroomFancy, CardType.BurialChamber),
		};
	}
}
