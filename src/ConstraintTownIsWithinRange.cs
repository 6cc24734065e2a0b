/*
 * Keeps a character's hometown, or a location, within a hex distance band from a base location.
 * Apply keeps an existing hometown that is in band and on the player's current landmass, otherwise
 * assigns a random town from the band, widening the search only for required quests. IsAcceptable
 * checks a character's hometown, or a location's distance from the quest giver town.
 * CreateFallback changes this instance's band in place, so the same object is reused on each
 * retry.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
	public class ConstraintTownIsWithinRange : ConstraintCustom
	{
		public Distance type;
		public string baseLocationVariable;
		/// <summary>
		/// Filled by Apply and IsAcceptable from the named quest variable, or from the player's
		/// current location when it is still null.
		/// </summary>
		private Location baseLocation;
		public enum Distance
		{
			Same,
			Nearby,
			FarAway,
			VeryFarAway
		}
		/// <summary>
		/// Bands not yet tried by CreateFallback; each fallback removes the current band and picks
		/// another at random.
		/// </summary>
		private List<Distance> distancesAvailable = new List<Distance>()
		{
			Distance.Same,
			Distance.Nearby,
			Distance.FarAway,
			Distance.VeryFarAway,
		};

		/// <summary>
		/// Distance bands in hexes, e.g. FarAway spans 11 to 20; Same is handled separately as the
		/// nearest town.
		/// </summary>
		private Dictionary<Distance, Range> ranges = new Dictionary<Distance, Range>()
		{
			{Distance.Same,        new Range(0, 0)},
			{Distance.Nearby,      new Range(1, 10)},
			{Distance.FarAway,     new Range(11, 20)},
			{Distance.VeryFarAway, new Range(21, 50)},
		};

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			var character = context.self as Character;
			if (character == null)
				return;

			if (!string.IsNullOrWhiteSpace(baseLocationVariable))
			{
				baseLocation = context.quest.GetVariable<Location>(baseLocationVariable);
			}

			if (baseLocation == null)
			{
				baseLocation = Game.Instance.player.currentLocation;
			}

			var accessibleTowns = Game.Instance.player.CurrentLandmass.GetTowns();

			var range = ranges[type];
			// An existing hometown is kept only if it is set, within the band from the base
			// location and on the player's current landmass.
			var hometownIsValid = character
				.Has(Facts.hometown)
				.And(hometown => baseLocation.DistanceTo(hometown).Between(range))
				.And(hometown => accessibleTowns.Contains(hometown));
			if (hometownIsValid)
				return;

			// A null pick leads to the widening search for required quests, and otherwise to a log
			// with the hometown unchanged.
			var town = GetAllTownsWithinRange(type, baseLocation).ChooseOne();

			if (town == null && context.quest.IsRequiredQuest())
			{
				town = AttemptToApplyWithFurtherRanges(context, baseLocation);
			}

			if (town == null)
			{
				DLogger.Log($"Unable to apply constraint {nameof(ConstraintTownIsWithinRange)} to {context.self} for {context.quest}. Could not place within range {type}.", ProcessTag.Quests);
				return;
			}

			character.Hometown = town;
		}

		private Town AttemptToApplyWithFurtherRanges(QuestContext context, Location location)
		{
			Town town = null;

			// Enum values run Same=0 to VeryFarAway=3, so type Nearby retries Nearby, then
			// FarAway, then VeryFarAway before a random world town.
			for (int i = (int) type; i <= (int) Distance.VeryFarAway; i++)
			{
				town = GetAllTownsWithinRange((Distance) i, location).ChooseOne();

				if (town != null)
				{
					DLogger.Log($"Unable to apply constraint {nameof(ConstraintTownIsWithinRange)} to {context.self} for {context.quest}. Could not place within range {type}. Placed within range {(Distance) i} instead.", ProcessTag.Quests);
					return town;
				}
			}

			DLogger.Log($"Unable to apply constraint {nameof(ConstraintTownIsWithinRange)} to {context.self} for {context.quest}. Could not place within range {type}. Selecting a random town instead.", ProcessTag.Quests);
			return Game.Instance.world.towns.ChooseOne();
		}

		private List<Town> GetAllTownsWithinRange(Distance rangeType, Location location)
		{
			var range = ranges[rangeType];

			// Same means the single nearest town, whatever its distance.
			if (rangeType == Distance.Same)
			{
				var closestTown = Game.Instance.world.GetNearestTowns(location, 1).FirstOrDefault();
				return new List<Town>() {closestTown};
			}
			else
			{
				// Other bands take towns within range.max hexes minus those within range.min,
				// limited to the location's landmass; for FarAway, radius 20 minus radius 11.
				var farTowns = Game.Instance.world.GetTownsByHexDistance(location, (int) range.max);
				var nearTowns = Game.Instance.world.GetTownsByHexDistance(location, (int) range.min);

				var accessibleTowns = Game.Instance.world.GetLandmass(location).GetTowns();
				return farTowns
					.Except(nearTowns)
					.Where(loc => accessibleTowns.Contains(loc))
					.ToList();
			}
		}

		public override bool IsAcceptable(QuestContext context)
		{
			var character = context.self as Character;
			if (character != null)
			{
				return IsAcceptableForCharacter(context, character);
			}

			var location = context.self as Location;
			if (location != null)
			{
				return IsAcceptableForLocation(context, location);
			}

			DLogger.Error($"Unable to accept constraint {nameof(ConstraintTownIsWithinRange)} to {context.self} for {context.quest}. {context.self} is not a Character.", ProcessTag.Quests);
			return false;
		}

		private bool IsAcceptableForCharacter(QuestContext context, Character character)
		{
			var range = ranges[type];

			if (!string.IsNullOrWhiteSpace(baseLocationVariable))
			{
				baseLocation = context.quest.GetVariable<Location>(baseLocationVariable);
			}

			if (baseLocation == null)
			{
				baseLocation = Game.Instance.player.currentLocation;
			}

			// Without a hometown the character passes if the band holds any town to assign; with
			// one, its distance must fall in the band, with no landmass check.
			var hometownIsSpecified = character.Has(Facts.hometown);
			if (!hometownIsSpecified)
			{
				var townsAvailable = GetAllTownsWithinRange(type, baseLocation);
				return townsAvailable.Any();
			}

			var townDistance = character.Hometown.DistanceTo(baseLocation);
			return range.Contains(townDistance);
		}

		private bool IsAcceptableForLocation(QuestContext context, Location location)
		{
			var range = ranges[type];
			var quests = context.quest;
			// Measured from the quest variable named "Quest Giver Town", not from the base
			// location.
			var questGiver = quests.GetVariable<Town>("Quest Giver Town");
			var townDistance = questGiver.DistanceTo(location);
			return range.Contains(townDistance);
		}

		public override Constraint CreateFallback()
		{
			// Mutates this instance and returns it; null once every band has been removed.
			distancesAvailable.Remove(type);

			if (distancesAvailable.Count > 0)
			{
				type = distancesAvailable.ChooseOne();
				DLogger.Log($"{nameof(ConstraintTownIsWithinRange)} failed, but creating fallback with type {type}", ProcessTag.Quests);
				return this;
			}

			return null;
		}

		public override string ToString()
		{
			return $"{nameof(ConstraintTownIsWithinRange)}: {type}";
		}
	}
}
