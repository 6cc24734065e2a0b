/*
 * Answers an NPC's questions about a named place. It looks the name up in the world and sorts the
 * result into a town, lair, building or plain location category. For "where is", it builds a route
 * from the player's current location and turns it into a distance category. For "details", it
 * picks a category from the town theme or the lair's size and race. The chosen category, location
 * and route go to the base class's prompt generators, which build the reply.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class SubjectNounOptionsPlace : SubjectNounOptions
    {
        public SubjectNounOptionsPlace(string subjectName, int subjectId) : base(subjectName, subjectId)
        {
        }

        protected override DataType GetDataType()
        {
            return DataType.Place;
        }

        /// <summary>
        /// Pairs each question with the handler that produces the spoken response; only WhereIs and
        /// Details are offered for places.
        /// </summary>
        protected override List<(Question, Action)> GetQuestionsAndResponses()
        {
            return new List<(Question, Action)>()
            {
                (Question.WhereIs, WhereIsLocation),
                (Question.Details, InfoOnLocation),
            };
        }

        /// <summary>
        /// Only WhereIs has a text-candidate variant here. The enumerable is created while the list
        /// is built, so the location lookup inside it runs at that point.
        /// </summary>
        protected override List<(Question, IEnumerable<string>)> GetQuestionsAndResponsesText()
        {
            return new List<(Question, IEnumerable<string>)>()
            {
                (Question.WhereIs, WhereIsLocationText())
            };
        }

        /// <summary>
        /// Besides whatever the base class allows, an NPC knows a place only when it resolves to a
        /// town. An unknown name gives a null location, which fails the Town test and returns
        /// false.
        /// </summary>
        protected override bool DoesNPCKnowAbout(string category)
        {
            if (base.DoesNPCKnowAbout(category)) return true;

            (Location location, Category category1) = GetLocation(subjectName);

            // npc is home so they know everything in the same town
            if (!(location is Town subjectTown))
            {
                return false;
            }

            // The player's current town is found by position, so the check holds when the player
            // stands anywhere inside the subject town.
            Town currentTown = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
            return subjectTown == currentTown;
        }

        void WhereIsLocation()
        {
            (Category category, Location location, LocationDifference route) = ExtractLocationFromSubject();

            GeneratePromptResponse(DataType.Place, Question.WhereIs, category, subjectName, location, route);
        }

        /// <summary>
        /// Every candidate answer from the base generator is turned into text with the same
        /// location and route, so all the options describe the same spot.
        /// </summary>
        IEnumerable<string> WhereIsLocationText()
        {
            (Category category, Location location, LocationDifference route) = ExtractLocationFromSubject();

            return GeneratePromptResponseCandidatesText(DataType.Place, Question.WhereIs, category, subjectName, location, route)
                .Select(x => TransformAnswerToText(x, subjectName, false, location, route));
        }

        (Category category, Location location, LocationDifference route) ExtractLocationFromSubject()
        {
            (Location location, Category category) = GetLocation(subjectName);

            // The route always starts at the player's current location, so the distance wording
            // depends on where the player is standing when asked.
            LocationDifference route = new LocationDifference(Game.Instance.player.currentLocation, location);
            Category distanceCategory = GetDistanceFrom(route);
            // A building answer overrides the distance. A building in the very room the player is
            // in still gets AnswerBuilding, not AnswerSameRoom.
            return (category == Category.AnswerBuilding
                ? Category.AnswerBuilding
                : distanceCategory, location, route);
        }

        void InfoOnLocation()
        {
            (Location location, Category category) = GetLocation(subjectName);

            Category responseCategory = category;
            // Towns and dungeons swap their generic answer category for a more specific one.
            // Buildings and other locations keep the category GetLocation gave.
            if (category == Category.AnswerTown)
            {
                responseCategory = GetTownTheme(location as Town);
            }

            if (category == Category.AnswerDungeon)
            {
                responseCategory = GetLairCategory(location as Lair);
            }

            GeneratePromptResponse(DataType.Place, Question.Details, responseCategory, subjectName, location);
        }

        /// <summary>
        /// The checks go from nearest to farthest, and the first match wins. A place 0.5 miles away
        /// in another top-level location gives DistanceAMileAway. A place exactly 1.0 mile away
        /// does too, because the test uses &lt;=. Anything beyond that is DistanceMilesAway.
        /// </summary>
        Category GetDistanceFrom(LocationDifference difference)
        {
            if (difference.IsSameLocation())
            {
                return Category.AnswerSameRoom;
            }

            if (difference.IsSameTopLevelLocation())
            {
                return Category.DistanceSameLocation;
            }

            if (difference.GetDistanceInDirectMiles() <= 1f)
            {
                return Category.DistanceAMileAway;
            }

            return Category.DistanceMilesAway;
        }

        Category GetTownTheme(Town town)
        {
            // A town with no theme, or with a theme not listed here, falls back to DoNotKnow.
            return town.theme switch
            {
                TownThemeType.None => Category.DoNotKnow,
                TownThemeType.Mining => Category.TownMining,
                TownThemeType.Farming => Category.TownFarming,
                TownThemeType.Pastoral => Category.TownPastoral,
                TownThemeType.Logging => Category.TownLogging,
                TownThemeType.Quarry => Category.TownQuarry,
                TownThemeType.WineCountry => Category.TownWineCountry,
                TownThemeType.Herbalism => Category.TownHerbalism,
                TownThemeType.Frontier => Category.TownFrontier,
                TownThemeType.Woodworking => Category.TownWoodworking,
                TownThemeType.Metalworking => Category.TownMetalworking,
                TownThemeType.Textile => Category.TownTextile,
                TownThemeType.College => Category.TownCollege,
                TownThemeType.Artistic => Category.TownArtistic,
                TownThemeType.Noble => Category.TownNoble,
                TownThemeType.Market => Category.TownMarket,
                TownThemeType.Religious => Category.TownReligious,
                TownThemeType.Slaver => Category.TownSlaver,
                _ => Category.DoNotKnow
            };
        }

        Category GetLairCategory(Lair lair)
        {
            // The lair's population decides between the Many and the Some wording. Only the Large
            // size gets Many; every other size uses the Some table below.
            if (Constants.LairStats.GetLairSize(lair.Population) == Constants.LairStats.Size.Large)
            {
                return lair.race.type switch
                {
                    RaceType.Bandit => Category.ManyBandits,
                    RaceType.Ettin => Category.ManyEttins,
                    RaceType.Gargoyle => Category.ManyGargoyles,
                    RaceType.Goblin => Category.ManyGoblins,
                    RaceType.Skeleton => Category.ManySkeletons,
                    RaceType.Spider => Category.ManySpiders,
                    RaceType.Wolf => Category.ManyWolves,
                    _ => Category.DoNotKnow,
                };
            }

            // The same races as the Large table are covered here. Any other race gives DoNotKnow
            // in both tables.
            return lair.race.type switch
            {
                RaceType.Bandit => Category.SomeBandits,
                RaceType.Ettin => Category.SomeEttins,
                RaceType.Gargoyle => Category.SomeGargoyles,
                RaceType.Goblin => Category.SomeGoblins,
                RaceType.Skeleton => Category.SomeSkeletons,
                RaceType.Spider => Category.SomeSpiders,
                RaceType.Wolf => Category.SomeWolves,
                _ => Category.DoNotKnow,
            };
        }

        (Location, Category) GetLocation(string name)
        {
            Location instanceLocation = Game.Instance.world.GetLocationFromName(name);

            // The type tests run in order, and the first match decides the category. A location
            // that matches none of them but is not null still gets the generic Answer category.
            if (instanceLocation is Town town)
                return (town, Category.AnswerTown);
            if (instanceLocation is Lair lair)
                return (lair, Category.AnswerDungeon);
            if (instanceLocation is Building building)
                return (building, Category.AnswerBuilding);
            if (instanceLocation != null)
                return (instanceLocation, Category.Answer);

            // An unknown name is logged and returned as (null, DoNotKnow), so callers may receive
            // a null location.
            Defiance.DLogger.Error(859, $"Unable to find location with name {name}.", Defiance.ErrorSeverity.Error, Defiance.ProcessTag.Conversation);
            return (null, Category.DoNotKnow);
        }
    }
}
