/*
 * Answers NPC dialogue questions about a resource subject: where it can be found and details about
 * it. The subject name has its spaces removed and is parsed into a Category. That Category maps to
 * an ItemTag for town searches, and to a sample Item for harvest-location searches. The where-is
 * path looks for a producing town and the nearest harvest location. The harvest lookup may add a
 * new resource to the world when none exists yet. Both towns and routes become text-generation
 * contexts for the answer. The static experts table widens which NPC jobs can speak about a
 * subject beyond what the base class allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    public class SubjectNounOptionsResource : SubjectNounOptions
    {

        public SubjectNounOptionsResource(string subjectName, int subjectId) : base(subjectName, subjectId)
        {}

        protected override DataType GetDataType()
        {
            return DataType.Resource;
        }

        /// <summary>
        /// Routes WhereIs to WhereIsResource and Details to InfoOnResource.
        /// </summary>
        protected override List<(Question, Action)> GetQuestionsAndResponses()
        {
            return new List<(Question, Action)> 
            {
                (Question.WhereIs, WhereIsResource),
                (Question.Details, InfoOnResource)
            };
        }

        /// <summary>
        /// Only WhereIs has a text form here. Building this list calls WhereIsResourceText at once,
        /// so its lookups (including any resource placement) run whenever this method runs.
        /// </summary>
        protected override List<(Question, IEnumerable<string>)> GetQuestionsAndResponsesText()
        {
            return new List<(Question, IEnumerable<string>)>
            {
                (Question.WhereIs, WhereIsResourceText())
            };
        }

        /// <summary>
        /// The NPC knows the subject if the base check passes, or if the current NPC's job is
        /// listed under the lowercased subjectName in experts. The extra check reads subjectName,
        /// not the category argument.
        /// </summary>
        protected override bool DoesNPCKnowAbout(string category)
        {
            if (base.DoesNPCKnowAbout(category))
                return true;
            
            string subject = subjectName.ToLower();
            
            // TryGetValue leaves jobs null for an unknown subject, so the null test covers missing
            // keys and Any covers an empty list.
            experts.TryGetValue(subject, out List<JobType> jobs);
            if (jobs == null || !jobs.Any())
                return false;
            
            // An NPC without a job falls back to the base answer only.
            Job job = Game.Instance.CurrentNPC.Job;
            if (job == null)
                return false;
            
            return jobs.Contains(job.JobType);
        }

        /// <summary>
        /// Lowercasing matches the lowercase keys, so "Black Sand" finds "black sand". A missing
        /// subject yields a fresh empty list, never null. A hit returns the stored list itself, so
        /// changing it changes the table for every later caller.
        /// </summary>
        protected override List<JobType> GetAdditionalSubjectMatterExperts(string subject)
        {
            subject = subject.ToLower();
            return experts.ContainsKey(subject) ? experts[subject] : new List<JobType>();
        }

        /// <summary>
        /// Space removal turns "black sand" into "blacksand" before ToEnum. The subject is valid if
        /// some town produces it, or if some location either holds it or could have it placed. This
        /// check never adds a resource.
        /// </summary>
        public static bool IsValidResource(string subject)
        {
            Category category = subject.Replace(" ", "").ToEnum<Category>();

            if (FindProductionTown(category) != null)
                return true;
            if (GetValidHarvestLocation(category) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Static lookup-only twin of GetHarvestLocation. It searches only with existing = false
        /// and never places anything, so validation has no side effects.
        /// </summary>
        static Location GetValidHarvestLocation(Category category)
        {
            itemForCategory.TryGetValue(category, out Item item);
            if (item == null)
                return null;

            Resource resource = Resource.GetResourceForItem(item);
            if (resource == null)
                return null;

            return GetLocationForResource(resource, false);
        }

        /// <summary>
        /// Keys are lowercase and keep their spaces, matching subjectName.ToLower(). Every entry
        /// includes Merchant, and a few add trade-specific jobs, such as Shipwright for "boat".
        /// </summary>
        static Dictionary<string, List<JobType>> experts = new Dictionary<string, List<JobType>>
        {
            {"ale", new List<JobType>{ JobType.Merchant } },
            {"armor", new List<JobType>{ JobType.Merchant, JobType.Armorer, JobType.Outfitter } },
            {"art", new List<JobType>{ JobType.Merchant, JobType.Artist } },
            {"black sand", new List<JobType> { JobType.Merchant } },
            {"boat", new List<JobType>{ JobType.Merchant, JobType.Shipwright, JobType.ShipCaptain, JobType.Harbormaster } },
            {"books", new List<JobType>{ JobType.Merchant, JobType.ConclaveChapterHead } },
            {"clothing", new List<JobType>{ JobType.Merchant } },
            {"cocoa", new List<JobType>{ JobType.Merchant } },
            {"copper", new List<JobType>{ JobType.Merchant } },
            {"dye", new List<JobType>{ JobType.Merchant } },
            {"food", new List<JobType>{ JobType.Merchant, JobType.Innkeeper, JobType.Outfitter } },
            {"furniture", new List<JobType>{ JobType.Merchant } },
            {"elk", new List<JobType>{ JobType.Merchant } },
            {"fireseed", new List<JobType>{ JobType.Merchant } },
            {"garlic", new List<JobType>{ JobType.Merchant } },
            {"ginger", new List<JobType>{ JobType.Merchant } },
            {"glass", new List<JobType>{ JobType.Merchant } },
            {"grain", new List<JobType>{ JobType.Merchant } },
            {"herb", new List<JobType>{ JobType.Merchant } },
            {"honey", new List<JobType>{ JobType.Merchant } },
            {"jewelry", new List<JobType>{ JobType.Merchant } },
            {"lemongrass", new List<JobType>{ JobType.Merchant } },
            {"livestock", new List<JobType>{ JobType.Merchant } },
            {"jade", new List<JobType>{ JobType.Merchant } },
            {"marble", new List<JobType>{ JobType.Merchant } },
            {"metal", new List<JobType>{ JobType.Merchant, JobType.Weaponsmith, JobType.Armorer } },
            {"nut", new List<JobType>{ JobType.Merchant } },
            {"paper", new List<JobType>{ JobType.Merchant } },
            {"potion", new List<JobType>{ JobType.Merchant } },
            {"purple agave", new List<JobType>{ JobType.Merchant } },
            {"rose", new List<JobType>{ JobType.Merchant } },
            {"silver", new List<JobType>{ JobType.Merchant } },
            {"snowmoss", new List<JobType>{ JobType.Merchant } },
            {"spirits", new List<JobType>{ JobType.Merchant } },
            {"stone", new List<JobType>{ JobType.Merchant } },
            {"textile", new List<JobType>{ JobType.Merchant } },
            {"tool", new List<JobType>{ JobType.Merchant } },
            {"weapon", new List<JobType>{ JobType.Merchant } },
            {"wine", new List<JobType>{ JobType.Merchant } },
            {"wood", new List<JobType>{ JobType.Merchant } },
            {"yellow agave", new List<JobType>{ JobType.Merchant } }
        };

        #region Where Is Resource

        /// <summary>
        /// Sample Item instances used only to look up the matching Resource. Categories absent
        /// here, such as Ale or Armor, never get a harvest location.
        /// </summary>
        static Dictionary<Category, Item> itemForCategory = new Dictionary<Category, Item>
        {
            { Category.BlackSand, new BlackSand() },
            { Category.Cocoa, new CocoaBean() },
            { Category.Copper, new Copper() },
            { Category.Dye, new Dye() },
            { Category.Elk, new Elk() },
            { Category.Fireseed, new FireSeed() },
            { Category.Garlic, new Garlic() },
            { Category.Ginger, new Ginger() },
            { Category.Herb, new Herbs() },
            { Category.Honey, new Honey() },
            { Category.Lemongrass, new LemonGrass() },
            { Category.Livestock, new Livestock() },
            { Category.Jade, new Jade() },
            { Category.Marble, new Marble() },
            { Category.Metal, new Metal() },
            { Category.Nut, new Nuts() },
            { Category.PurpleAgave, new PurpleAgave() },
            { Category.Rose, new Rose() },
            { Category.Silver, new Silver() },
            { Category.Snowmoss, new SnowMoss() },
            { Category.Stone, new Stone() },
            { Category.Wood, new Wood() },
            { Category.YellowAgave, new YellowAgave() }
        };

        /// <summary>
        /// Picks one answer using the town and route contexts, then appends repeat text if this NPC
        /// was already asked the same question with those contexts. The repeat check runs before
        /// this ask is appended to lastSubjectsAsked. The text goes to the callback last.
        /// </summary>
        void WhereIsResource()
        {
            var (contexts, possibleAnswers) = WhereIsResourceInternal();
            string text = ChooseAndPrepareAnswer(possibleAnswers, null, contexts.ToArray());
            
            if (HasCharacterBeenAsked(Game.Instance.CurrentNPC, subjectName, Question.WhereIs, contexts))
                text = AddRepeatInquiryText(text);

            lastPersonAsked = Game.Instance.CurrentNPC;
            lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.WhereIs, Game.Instance.Now, contexts));
            // The assert only logs. Invoking a null actionUponGeneratingAnswer on the next line
            // would still throw.
            DLogger.Assert(actionUponGeneratingAnswer != null, () => "Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(text);
        }
        
        /// <summary>
        /// Same data as WhereIsResource, but every candidate is transformed and none is chosen or
        /// recorded. WhereIsResourceInternal runs immediately, while the Select is deferred until
        /// the result is enumerated.
        /// </summary>
        IEnumerable<string> WhereIsResourceText()
        {
            var (contexts, possibleAnswers) = WhereIsResourceInternal();
            return possibleAnswers.Select(x => TransformAnswerToText(x, null, true, contexts.ToArray()));
        }
        
        (List<ITextGenContext> contexts, IEnumerable<string> possibleAnswers) WhereIsResourceInternal()
        {
            // Town goes into the context list before the route, and either is skipped when null.
            var npcAnswers = WhereIsResourceAnswer(out var town, out var route);

            List<ITextGenContext> matchingContexts = new List<ITextGenContext>();
            if (town != null) matchingContexts.Add(town);
            if (route != null) matchingContexts.Add(route);
            
            return (matchingContexts, npcAnswers.Select(x => x.answer));
        }

        /// <summary>
        /// The route runs from the player's current location to the harvest location, which may be
        /// null when nothing can be found or placed. Answers are keyed by Resource, WhereIs and the
        /// parsed category.
        /// </summary>
        List<NPCAnswerData> WhereIsResourceAnswer(out Town town, out LocationDifference route)
        { 
            Category category = subjectName.Replace(" ", "").ToEnum<Category>();
            
            town = FindProductionTown(category);
            // This call can add a resource instance to a world location as a side effect.
            Location harvestLocation = GetHarvestLocation(category);

            route = new LocationDifference(Game.Instance.player.currentLocation, harvestLocation);
            
            return GetAnswers(DataType.Resource, Question.WhereIs, category);
        }

        /// <summary>
        /// The current town is searched first. If one of its buildings produces the tag, that town
        /// is returned. Otherwise, a trade source with that tag returns the supplying town, which
        /// may be far away. Only when neither matches does the search widen to the closest
        /// producing town in the world.
        /// </summary>
        static Town FindProductionTown(Category category)
        {
            Location currentLocation = Game.Instance.player.currentLocation;
            
            // Raw categories outside GetTagForCategory's switch, such as Copper, become
            // ItemTag.None here.
            ItemTag tag = GetTagForCategory(category);
            
            //First check here
            Town town = Game.Instance.world.GetTown(currentLocation.Position);
            if (town != null)
            {
                Building building = town.Buildings.FirstOrDefault(building => building.produces.Contains(tag));
                if (building != null)
                    return town;

                // Trade sources without a town are skipped, so the returned value is never a null
                // town from this branch.
                TradeSource source = town.tradeSources.FirstOrDefault(source => source.tag == tag && source.town != null);
                if (source != null)
                    return source.town;
            }
            
            //If not here, or not here enough, check the rest of the world
            return FindClosestTown(Game.Instance.world.towns.Where(x => TownHasBuildingToProduceResource(x, tag)).ToList());
        }

        /// <summary>
        /// Explicit mapping of categories to tags. Anything unlisted, for example Cocoa, Silver or
        /// Jade, returns ItemTag.None, and town searches then match only things tagged None.
        /// </summary>
        static ItemTag GetTagForCategory(Category category)
        {
            switch (category)
            {
                case Category.Ale: return ItemTag.Ale;
                case Category.Armor: return ItemTag.Armor;
                case Category.Art: return ItemTag.Art;
                case Category.Boat: return ItemTag.Boat;
                case Category.Books: return ItemTag.Book;
                case Category.Clothing: return ItemTag.Clothing;
                case Category.Dye: return ItemTag.Dye;
                case Category.Furniture: return ItemTag.Furniture;
                case Category.Grain: return ItemTag.Grain;
                case Category.Glass: return ItemTag.Glass;
                case Category.Herb: return ItemTag.Herb;
                case Category.Jewelry: return ItemTag.Jewelry;
                case Category.Livestock: return ItemTag.Livestock;
                case Category.Metal: return ItemTag.Metal;
                case Category.Paper: return ItemTag.Paper;
                case Category.Potion: return ItemTag.Potion;
                case Category.Spirits: return ItemTag.Spirit;
                case Category.Stone: return ItemTag.Stone;
                case Category.Textile: return ItemTag.Textile;
                case Category.Tool: return ItemTag.Tool;
                case Category.Weapon: return ItemTag.Weapon;
                case Category.Wine: return ItemTag.Wine;
                case Category.Wood: return ItemTag.Wood;
                default: return ItemTag.None;
            }
        }

        /// <summary>
        /// First tries the closest location where the resource already exists with population above
        /// zero. Failing that, it takes the closest location where the resource may be placed,
        /// creates a new instance of the resource's runtime type and adds it there, so the answer
        /// points at a location that now holds it.
        /// </summary>
        Location GetHarvestLocation(Category category)
        {
            itemForCategory.TryGetValue(category, out Item item);
            if (item == null)
                return null;

            Resource resource = Resource.GetResourceForItem(item);
            if (resource == null)
                return null;
            
            Location location = GetLocationForResource(resource, true);
            if (location == null)
            {
                location = GetLocationForResource(resource, false);
                if (location == null)
                    return null;

                // Activator.CreateInstance needs a public parameterless constructor on the
                // concrete Resource type, or it throws.
                Resource instance = (Resource)Activator.CreateInstance(resource.GetType());
                location.AddResource(instance);
            }
            
            return location;
        }
        
        /// <summary>
        /// existing = true selects locations holding a live population, and false selects locations
        /// where the resource could be placed. The nearest is then found by a linear scan. Because
        /// the comparison is strict, a tie keeps the earlier location, so distances 5, 3, 3 pick
        /// the second.
        /// </summary>
        static Location GetLocationForResource(Resource resource, bool existing)
        {
            var whereFunction = existing ? (Func<Location, Resource, bool>)ResourceExists : ResourceValidToPlace;
            
            List<Location> locationsWithResource = Game.Instance.world.locations.Where(x => whereFunction(x, resource)).ToList();
            if (locationsWithResource.None())
                return null;

            Location currentLocation = Game.Instance.player.currentLocation;
            Location closestLocationWithResource = locationsWithResource.First();
            int closeDistance = currentLocation.DistanceTo(closestLocationWithResource);
            for (int index = 1; index < locationsWithResource.Count; index++)
            {
                int distance = currentLocation.DistanceTo(locationsWithResource[index]);
                if (distance < closeDistance)
                {
                    closeDistance = distance;
                    closestLocationWithResource = locationsWithResource[index];
                }
            }

            return closestLocationWithResource;
        }
        
        /// <summary>
        /// Matches by name, and an entry with zero population does not count as existing.
        /// </summary>
        static bool ResourceExists(Location location, Resource resource)
        {
            return location.resources.Any(x => x.name == resource.name && x.population > 0);
        }

        /// <summary>
        /// A location that lists the resource with zero population is excluded outright. Otherwise
        /// the location must offer it among GetValidResources.
        /// </summary>
        static bool ResourceValidToPlace(Location location, Resource resource)
        {
            if (location.resources.Any(x => x.name == resource.name && x.population == 0))
                return false;
            
            return location.GetValidResources().Any(x => x.name == resource.name);
        }

        #endregion

        #region Info On Resource

        /// <summary>
        /// Mirrors WhereIsResource for Details, but only the consuming town can be a context.
        /// </summary>
        void InfoOnResource()
        {
            var npcAnswers = InfoOnResourceAnswer(out var town);

            List<ITextGenContext> matchingContexts = new List<ITextGenContext>();
            if(town != null) matchingContexts.Add(town);

            string text = ChooseAndPrepareAnswer(npcAnswers.Select(x => x.answer), null, matchingContexts.ToArray());
            
            if (HasCharacterBeenAsked(Game.Instance.CurrentNPC, subjectName, Question.Details, matchingContexts))
                text = AddRepeatInquiryText(text);

            lastPersonAsked = Game.Instance.CurrentNPC;
            lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.Details, Game.Instance.Now, matchingContexts));
            DLogger.Assert(actionUponGeneratingAnswer != null, () => "Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(text);
        }

        /// <summary>
        /// Builds an answer key from subjectName with spaces removed and case kept. For example,
        /// "Purple Agave" becomes "PurpleAgave-Here" when the closest importing town is the current
        /// town, and "PurpleAgave-NotHere" otherwise.
        /// </summary>
        List<NPCAnswerData> InfoOnResourceAnswer(out Town town)
        {
            string category = subjectName.Replace(" ", "");
            
            town = FindConsumingTown(category.ToEnum<Category>());

            Town townHere = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
            // No importing town anywhere also counts as not here.
            if (town == null || town != townHere)
                category += "-NotHere";
            else
                category += "-Here";
            
            return GetAnswers("Resource", "Details", category);
        }
        
        /// <summary>
        /// The current town wins if it imports the tag. Otherwise the closest importing town is
        /// chosen, or null when none imports it.
        /// </summary>
        static Town FindConsumingTown(Category category)
        {
            ItemTag tag = GetTagForCategory(category);
            
            Location currentLocation = Game.Instance.player.currentLocation;
            
            Town town = Game.Instance.world.GetTown(currentLocation.Position);
            if (town != null)
            {
                if (town.imports.Contains(tag))
                    return town;
            }

            return FindClosestTown(Game.Instance.world.towns.Where(x => x.imports.Contains(tag)).ToList());
        }
        
        /// <summary>
        /// Returns null for an empty list. The strict comparison keeps the first town on equal
        /// distances.
        /// </summary>
        static Town FindClosestTown(List<Town> towns)
        {
            if (towns.None())
                return null;
            
            Location currentLocation = Game.Instance.player.currentLocation;
            Town closestTown = towns.First();
            int closeDistance = currentLocation.DistanceTo(closestTown);
            for (int index = 1; index < towns.Count; index++)
            {
                int distance = currentLocation.DistanceTo(towns[index]);
                if (distance < closeDistance)
                {
                    closeDistance = distance;
                    closestTown = towns[index];
                }
            }

            return closestTown;
        }

        /// <summary>
        /// Visited towns are checked through their real Buildings. Unvisited towns get fresh
        /// instances built from buildingTypes, so their produces tags can be read without the
        /// town's own building objects.
        /// </summary>
        static bool TownHasBuildingToProduceResource(Town town, ItemTag tag)
        {
            var buildings = new List<Building>();
            if (town.visited)
                buildings = town.Buildings;
            else
                buildings.AddRange(town.buildingTypes.Select(type => Building.GetBuildingInstance(type, true)));
            
            return buildings.Any(building => building.produces.Contains(tag));
        }

        #endregion
    }
}
