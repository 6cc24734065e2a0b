/*
 * Defines the abstract base for every building in a town: it creates and caches one prototype per
 * building type, decides when a building is open from its staff shifts and its damage,
 * construction and owner state, and closes or destroys it when the town stops meeting its size or
 * economy minimums. OnBuilt ties a new building into its town's trade sources, and ProduceFromJob
 * and GetItemsFromSource later draw goods through those sources. Player visits run
 * PlayerVisitInternal, then BaseSetupScreen, then a subclass's ChildSetupScreen. Trading runs
 * through ShowGenericSellableMenu into Buy, RunService or Sell, all sharing the owner fact, the
 * shop inventory fact and the town's itemsPurchased tally. Saving writes an
 * AbstractBuildingDataRow through CreateDataRow, and loading restores scalars in SetBaseLocation
 * and object references in FillReference.
 */
using Archmage.DataStructure;
using Archmage.GameEvaluates;
using Archmage.Services;
using DarkTonic.MasterAudio;
using Defiance;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using static DarkTonic.MasterAudio.MasterAudio;

namespace Archmage
{
    using QFSW.QC.Actions;
    using System;
    using Defiance.SaveSystem;
    using static DarkTonic.MasterAudio.MasterAudio;

    /// <summary>
    /// Besides being a Location, the building acts as the price context: GenerateGenericSaleItem
    /// hands it to PriceAdjuster, and its purchase and sell modifier methods add the owner's job
    /// perk and then defer to the town.
    /// </summary>
    public abstract class Building : Location, IHasPricePerks
    {
        /// <summary>
        /// Static, so one subscription hears purchases from every building. Buy raises it with the
        /// NPC being served, or the owner if there is none, the item, and the adjusted cost
        /// truncated to an int; ItemPurchasedExternalInvoke lets code outside this class raise the
        /// same event.
        /// </summary>
        public static event Action<Character, Item, int> ItemPurchased;

        /// <summary>
        /// Subclasses set this. GetBuildingInstance(JobType) searches the prototypes by it, so a
        /// type left at None is only returned when None itself is requested.
        /// </summary>
        public JobType OwnerJobType { get; protected set; } = JobType.None;

        /// <summary>
        /// List order matters: GetPrimaryEmployee takes the first job, GetCurrentWorker returns the
        /// first job whose shift covers the hour, and DaysClosed starts its intersection from the
        /// first job's days off.
        /// </summary>
        public List<Job> jobs = new List<Job>();
        public Town town;
        /// <summary>
        /// Within this class it is only written to and read back from the save row.
        /// </summary>
        public Building ownerBuilding;

        /// <summary>
        /// Either damaged or construction makes IsAvailable false, which closes the building; the
        /// tooltip then shows nextOpenDate as the reopening date.
        /// </summary>
        public bool damaged;
        public bool construction;
        public WorldDate nextOpenDate;
        /// <summary>
        /// Set by OnBuilt to a multiple of 10 from the average of two random rolls.
        /// </summary>
        public int quality;
        public int inventorySize;
        public float serviceModifier = 1;

        [Design]
        public BuildingCategory buildingCategory;
        [Design]
        public BuildingType buildingType;
        [Design]
        public bool doNotDisplay;
        [Design]
        public bool onlyOnePerTown;
        [Design]
        public bool hasBeds;

        public BuildingSize buildingSize = BuildingSize.Medium;
        public int maxWorkers = 1;
        public float playerDiscount;
        public int revenue, expenses, operatingCost, taxes;
        protected int moneyOwed;
        [Design]
        public bool excludeFromWorldGen;
        [Design]
        public string menuPrompt;
        [Design]
        public string helpText;
        [Design]
        public string flavorText;
        /// <summary>
        /// When true, UpdateBasedOnRequirementThresholds returns at once, so the flags and date
        /// below stop changing and the building is never shut down for a small or poor town.
        /// </summary>
        public bool ignoreMinimumRequirements;
        public bool indestructible;
        /// <summary>
        /// These two flags and dateRequirementsNotMet carry state from one threshold check to the
        /// next: a check first records a failure here, and a later check that still sees the
        /// failure after enough days closes the building.
        /// </summary>
        public bool insufficientPopulation;
        public bool insufficientEconomy;
        public WorldDate dateRequirementsNotMet;

        /// <summary>
        /// Each access reads the shop inventory fact; RegenerateInventory expires that fact so
        /// later reads are not served the old stock.
        /// </summary>
        public override Inventory inventory
        {
            get
            {
                return this.Get<Inventory>(Facts.shopInventory);
            }
        }

        /// <summary>
        /// A player-owned building reports the player regardless of the owner fact; otherwise the
        /// fact's value is returned, which may be null when no owner was ever set or the owner
        /// left.
        /// </summary>
        public virtual Character Owner
        {
            get
            {
                if (this.IsOwnedByPlayer)
                {
                    return Game.Instance.player;
                }
                else
                {
                    return this.Get<Character>(Facts.owner);
                }
            }
        }


        #region Timing
        [Design]
        public int daysUntilBuildingCloses = WorldDate.daysPerMonth; // the max days a building will remain open if it cannot meet its requirements.
        [Design]
        public int openTime = 9; // The earliest time the building opens (0-23 time of day)
        [Design]
        public int closeTime = 17; // The latest time the building can be used.
        /// <summary>
        /// True only when the hours span the whole day, such as openTime 0 with closeTime equal to
        /// hoursPerDay; the defaults of 9 and 17 give false. The tooltip uses it to decide whether
        /// to report after-hours closure.
        /// </summary>
        public bool IsAlwaysOpen
        {
            get
            {
                return openTime <= 0 && closeTime >= WorldDate.hoursPerDay;
            }
        }
        /// <summary>
        /// Compared with &lt; against the town's size and economy enums, so the declared order of
        /// those enum values defines which towns qualify.
        /// </summary>
        [Design]
        public TownSize minimumTownSize = TownSize.Village;
        [Design]
        public EconomyState minimumEconomy = EconomyState.Destitute;
        #endregion

        #region Trade
        /// <summary>
        /// Each tag listed here makes AddTownTradeSource ensure the town has some trade source for
        /// it.
        /// </summary>
        [Design]
        public List<ItemTag> needs = new List<ItemTag>();
        /// <summary>
        /// Any remote town trade source whose tag appears here is turned into a local source
        /// pointing at this building by UpdateTradeSourceLocality.
        /// </summary>
        [Design]
        public List<ItemTag> produces = new List<ItemTag>();
        /// <summary>
        /// Buy and Sell call the owner's DoBusiness only when this is true.
        /// </summary>
        [Design]
        public bool doBusiness = true;
        #endregion

        #region Building
        [Design]
        public int buildingCost = 2500;
        [Design]
        public int monthlyCost = 500;
        [Design]
        public int rent;
        /// <summary>
        /// When true and no NPC is current, BaseSetupScreen picks someone via
        /// SomeoneToAnswerTheDoor to talk to the player.
        /// </summary>
        [Design]
        public bool requiresSomeoneToAnswerDoor = true;
        [Design]
        public bool consumesBuildingSlot = true;
        #endregion
        #region Audio
        public FadableAudioData buildingAudioData;
        const float AmbienceFadeInTime = .25f;
        const float AmbienceFadeOutTime = .25f;
        #endregion

        const float RelationshipAdjustmentIfStayLate = -100f;
        public bool stayTheNight;
        protected WindowTrade tradeWindow;
        protected bool sellToNPC;
        protected bool showMarketFilters;

        public static System.Random random;
        private SquirrelNoise5.RandomSquirrelNoise randomLocal;
        /// <summary>
        /// Every instance starts with the same medium-town ambience and the quarter-second fade
        /// times below; PlayLocationAudio plays it on entry.
        /// </summary>
        public Building()
        {
            this.buildingAudioData = new FadableAudioData("AMB_Town_TownView_Med", AmbienceFadeInTime, AmbienceFadeOutTime);
        }

        [Design]
        public List<CommissionRecipe> commissionsAvailable = new List<CommissionRecipe>();

        #region Static Methods
        /// <summary>
        /// Created lazily and seeded from the name at the time of the first call, then kept, so a
        /// later rename does not reseed it and repeated calls continue one sequence.
        /// </summary>
        public SquirrelNoise5.RandomSquirrelNoise GetRandom()
        {
            if(randomLocal == null)
            {
                randomLocal = new SquirrelNoise5.RandomSquirrelNoise(this.name);
            }

            return randomLocal;
        }

        /// <summary>
        /// With useCached, each BuildingType maps to one shared prototype in buildingInstances;
        /// with useCached false a fresh instance is built and not stored, which GetSourceBuilding
        /// relies on to place a real building in a town.
        /// </summary>
        public static Building GetBuildingInstance(BuildingType buildingType, bool useCached = true)
        {
            if (useCached && buildingInstances.ContainsKey(buildingType))
            {
                return buildingInstances[buildingType];
            }

            Building building = null;

            // A type with no case here leaves building null.
            switch (buildingType)
            {
                case BuildingType.Alchemist:
                    building = new Archmage.Alchemist();
                    break;
                case BuildingType.AnimalTrader:
                    building = new Archmage.AnimalTrader();
                    break;
                case BuildingType.Armorer:
                    building = new Archmage.Armorer();
                    break;
                case BuildingType.ArtistWorkshop:
                    building = new Archmage.ArtistWorkshop();
                    break;
                case BuildingType.Blacksmith:
                    building = new Archmage.Blacksmith();
                    break;
                case BuildingType.Brewer:
                    building = new Archmage.Brewer();
                    break;
                case BuildingType.Campsite:
                    building = new Archmage.Campsite();
                    break;
                case BuildingType.Carpenter:
                    building = new Archmage.Carpenter();
                    break;
                case BuildingType.Conclave:
                    building = new Archmage.Conclave();
                    break;
                case BuildingType.Distiller:
                    building = new Archmage.Distiller();
                    break;
                case BuildingType.Docks:
                    building = new Archmage.Docks();
                    break;
                case BuildingType.FinancialHouse:
                    building = new Archmage.FinancialHouse();
                    break;
                case BuildingType.GlassMakersWorkshop:
                    building = new Archmage.GlassMakersWorkshop();
                    break;
                case BuildingType.GrainField:
                    building = new Archmage.GrainField();
                    break;
                case BuildingType.Graveyard:
                    building = new Archmage.Graveyard();
                    break;
                case BuildingType.Healer:
                    building = new Archmage.Healer();
                    break;
                case BuildingType.Herbalist:
                    building = new Archmage.Herbalist();
                    break;
                case BuildingType.Home:
                    building = new Archmage.Home();
                    break;
                case BuildingType.Inn:
                    building = new Archmage.Inn();
                    break;
                case BuildingType.Jeweler:
                    building = new Archmage.Jeweler();
                    break;
                case BuildingType.LoggingCamp:
                    building = new Archmage.LoggingCamp();
                    break;
                case BuildingType.Marketplace:
                    building = new Archmage.Marketplace();
                    break;
                case BuildingType.Mine:
                    building = new Archmage.Mine();
                    break;
                case BuildingType.MonumentToAGreatPerson:
                    building = new Archmage.MonumentToAGreatPerson();
                    break;
                case BuildingType.Outfitter:
                    building = new Archmage.Outfitter();
                    break;
                case BuildingType.Papermaker:
                    building = new Archmage.Papermaker();
                    break;
                case BuildingType.Pasture:
                    building = new Archmage.Pasture();
                    break;
                case BuildingType.Quarry:
                    building = new Archmage.Quarry();
                    break;
                case BuildingType.Shipwright:
                    building = new Archmage.Shipwright();
                    break;
                case BuildingType.Slaver:
                    building = new Archmage.Slaver();
                    break;
                case BuildingType.Street:
                    building = new Archmage.Street();
                    break;
                case BuildingType.Tailor:
                    building = new Archmage.Tailor();
                    break;
                case BuildingType.Temple:
                    building = new Archmage.Temple();
                    break;
                case BuildingType.Theatre:
                    building = new Archmage.Theatre();
                    break;
                case BuildingType.TownCenter:
                    building = new Archmage.TownCenter();
                    break;
                case BuildingType.TownWell:
                    building = new Archmage.TownWell();
                    break;
                case BuildingType.Weaponsmith:
                    building = new Archmage.Weaponsmith();
                    break;
                case BuildingType.Weaver:
                    building = new Archmage.Weaver();
                    break;
                case BuildingType.Winery:
                    building = new Archmage.Winery();
                    break;
            }

            // A null result is cached too, so later cached lookups for that type also return null
            // without reaching the switch.
            if (useCached)
            {
                buildingInstances.Add(buildingType, building);
            }
            return building;
        }

        /// <summary>
        /// Walks every BuildingType value in enum order and drops nulls, so types with no concrete
        /// class never appear in the list.
        /// </summary>
        public static List<Building> GetAllBuildingInstances(bool useCached = true)
        {
            return Enum
                .GetValues(typeof(BuildingType))
                .OfType<BuildingType>()
                .Select(t => GetBuildingInstance(t, useCached))
                .Where(b => b != null)
                .ToList();
        }

        /// <summary>
        /// Returns the first prototype in enum order whose OwnerJobType matches, or null when none
        /// does.
        /// </summary>
        public static Building GetBuildingInstance(JobType ownerJobType, bool useCached = true)
        {
            return GetAllBuildingInstances(useCached).Find(b => b.OwnerJobType == ownerJobType);
        }

        /// <summary>
        /// Adds tier items and gold straight into the live shop inventory of the building the
        /// player is standing in; when the player is not in a building nothing happens.
        /// </summary>
        private static void TestGenerateItems()
        {
            if (Game.Instance.player.currentLocation is Building building)
            {
                building.GenerateItemsFromOwnerTier(building.GetRandom(), building.inventory);
            }
        }
        #endregion

        /// <summary>
        /// Expiring the fact drops the stored stock; if the trade window is open it is rebuilt
        /// straight away so it does not go on listing the expired inventory.
        /// </summary>
        public virtual void RegenerateInventory()
        {
            if (Facts.shopInventory.Has(this))
            {
                Facts.shopInventory.Expire(this);
            }

            if (WindowConversation.IsTradeWindowShowing())
            {
                WindowConversation.instance.ShowTradeWindow();
            }
        }

        // Adds the items and gold that the owner's current skill tier provides.
        public void GenerateItemsFromOwnerTier(System.Random random, Inventory inventory)
        {
            // No owner, no owner job, or no tier data means the inventory gets neither items nor
            // gold.
            if (Owner?.Job == null)
            {
                return;
            }

            JobSkillTierDesignData tierData = Owner.Job.GetCurrentSkillTierData();

            if (tierData == null)
            {
                return;
            }

            SquirrelNoise5.RandomSquirrelNoise localRandom = this.GetRandom();

            // The spawn pack is optional; an empty name skips it, and a name that GetItemSpawnPack
            // does not resolve fails the pattern match and adds nothing.
            if (!string.IsNullOrEmpty(tierData.availableItemSpawnPack))
            {
                if (Archmage.ItemSystem.Items.GetItemSpawnPack(tierData.availableItemSpawnPack) is { } pack)
                {
                    foreach (var item in pack.CreateItems())
                    {
                        inventory.Add(item);
                    }
                }
            }

            // The gold amount is rolled from this building's own name-seeded generator, so
            // successive calls draw successive values from that one sequence.
            var goldAvailable = tierData.availableGold.Get(localRandom);

            inventory.AddGold(goldAvailable);
        }
        public virtual void OnBuilt()
        {
            // Integer division truncates before scaling: rolls of 3 and 6 give 9 / 2 = 4, times
            // 10, so quality 40.
            this.quality = (utility.RandomRange(1, 10) + utility.RandomRange(1, 10)) / 2 * 10;
            this.Get<SimulatableObject>(Facts.simulatable).source = this;

            // A building with no town gets quality and its simulatable source but touches no trade
            // sources.
            if (this.town != null)
            {
                // AddIfDistinct keeps the town's list of building types free of duplicates when a
                // second building of the same type is built.
                this.town.buildingTypes.AddIfDistinct(buildingType);
                // Sources are added before locality is updated, so a source just fetched for a tag
                // this building both needs and produces becomes local straight away.
                this.AddTownTradeSource();
                this.UpdateTradeSourceLocality();
            }
        }

        /// <summary>
        /// Collects the tags the town already has a source for, then asks the world for a source
        /// for each need that is missing, using the shared random generator.
        /// </summary>
        private void AddTownTradeSource()
        {
            // Ensure the town has trade sources for all their needs.
            List<ItemTag> itemTagsAvailableFromTown = new List<ItemTag>();

            foreach (TradeSource tradeSource in this.town.tradeSources)
            {
                itemTagsAvailableFromTown.AddIfDistinct(tradeSource.tag);
            }

            foreach (ItemTag itemTag in this.needs)
            {
                if (itemTagsAvailableFromTown.Contains(itemTag) == false)
                {
                    TradeSource newSource = Game.Instance.world.GetTradeSource(utility.random, this.town, itemTag);

                    if (newSource == null)
                    {
                        // A need with no available source is logged as error 860 and skipped,
                        // leaving the town without a source for that tag.
                        DLogger.Error(860, $"Unable to find a trade source for {itemTag} in {this.buildingType}", ErrorSeverity.Moderate, ProcessTag.Buildings);
                        continue;
                    }

                    this.town.tradeSources.Add(newSource);
                }
            }
        }

        private void UpdateTradeSourceLocality()
        {
            // Replace remote trade sources of the same tag if this building tag source is better.
            foreach (TradeSource newLocalSource in this.town.tradeSources.Where(x => x.isLocal == false && this.produces.Contains(x.tag)).ToList())
            {
                // The matching remote sources are rewritten in place to point at this building
                // with distance 0 rather than replaced by new objects; sources that are already
                // local are left alone even if another building serves them.
                newLocalSource.isLocal = true;
                newLocalSource.building = this;
                newLocalSource.distance = 0;
                newLocalSource.town = this.town;
            }
        }

        /// <summary>
        /// Checks to see whether a given town is the right location this building requires.
        /// It's virtual because of the remote building, as we don't check requirements for it.
        /// </summary>
        /// <param name="proposedLocation">
        /// The proposed town.
        /// </param>
        public virtual bool RequirementsMet(Location proposedLocation)
        {
            // Features are checked for any kind of location, and the first missing feature is
            // logged and fails the check.
            foreach (var requirement in this.RequiredFeatures())
            {
                if (proposedLocation.features.Contains(requirement) == false)
                {
                    DLogger.Log($"Could not build {this.name} because location {proposedLocation} lacks required feature {requirement}", ProcessTag.Buildings);
                    return false;
                }
            }

            // Size and economy minimums only apply when the location is a Town; any other location
            // passes once its features are present.
            if (proposedLocation is Town town)
            {
                if (town.size < this.minimumTownSize)
                {
                    DLogger.Log($"Could not build {this.name} in {town.name} due to town size {town.size}", ProcessTag.Buildings);
                    return false;
                }

                if (town.economyState < this.minimumEconomy)
                {
                    DLogger.Log($"Could not build {this.name} in {town.name} due to economy state {town.economyState}", ProcessTag.Buildings);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Progress building state, see if it should be shut down if certain thresholds are being hit.
        /// </summary>
        public void UpdateBasedOnRequirementThresholds(Town town, WorldDateDifference time)
        {
            // Opting out skips both the shutdown check and the bookkeeping below, so stale flags
            // and dates are kept as they were.
            if (this.ignoreMinimumRequirements)
            {
                return;
            }

            // A requirement counts as lost only when an earlier call already flagged it and it
            // still fails now; a failure seen for the first time only sets the flag and date
            // further down.
            bool lostPopulationRequirement = this.insufficientPopulation && town.size < this.minimumTownSize;
            bool lostEconomyRequirement = this.insufficientEconomy && town.economyState < this.minimumEconomy;

            if (lostPopulationRequirement || lostEconomyRequirement)
            {
                // Measured from the possibly backdated date recorded when the failure was first
                // seen.
                int daysSinceRequirementsNotMet = (Game.Instance.Now - this.dateRequirementsNotMet).InDays;

                // Not enough time has passed to reassess this issue. Just check again next time.
                if (daysSinceRequirementsNotMet < this.daysUntilBuildingCloses)
                {
                    return;
                }

                // Attempt to shut down the building.
                int extraDaysEarlier = daysSinceRequirementsNotMet - this.daysUntilBuildingCloses;
                // For example, with a limit of 30 days and 40 days since the failure, the extra 10
                // days let the closing date fall anywhere from today back to 10 days earlier.
                int daysEarlierToClose = utility.RandomRange(0, extraDaysEarlier);

                WorldDate dateClosed = Game.Instance.Now.SubtractDays(daysEarlierToClose);

                DLogger.Log($"Shutting down building {this.GetType().Name} due to not meeting minimum requirements. Too few people: {lostPopulationRequirement}, Too weak economy: {lostEconomyRequirement}", ProcessTag.Simulators);
                this.ShutDownBuilding(dateClosed);
                return;
            }

            // Reached when nothing was lost yet: the flags are refreshed from the town's current
            // size and economy.
            this.insufficientPopulation = town.size < this.minimumTownSize;
            this.insufficientEconomy = town.economyState < this.minimumEconomy;

            if (this.insufficientPopulation || this.insufficientEconomy)
            {
                // Requirements were not met, so mark Now as the time when this was observed, or if the time passed is less than a month, then it's possible it took longer for this to be detected. So we'll backdate that.
                int daysEarlier = utility.RandomRange(0, Math.Min(time.InDays, WorldDate.daysPerMonth));
                // For example, a 5-day step backdates by up to 5 days, while a 90-day step is
                // capped at one month.
                this.dateRequirementsNotMet = Game.Instance.Now.SubtractDays(daysEarlier);
            }
            else
            {
                // Clearing the date once both requirements hold means the next failure starts a
                // new waiting period.
                this.dateRequirementsNotMet = null;
            }
        }

        private void ShutDownBuilding(WorldDate dateClosed)
        {
            // The closure is written to the town calendar as a past event dated at the chosen
            // closing date, and the event is added before Destroy runs, so it is recorded even
            // when an indestructible building refuses to be destroyed.
            SimEvent shutDown = SimEvent.Create("Building Closed")
                .AddQuickSummary($"{this.name} could not stay in business.")
                .SetDate(dateClosed)
                ;

            this.town.calendar.Add(new CalendarEventPast(shutDown));

            this.Destroy();
        }

        public virtual void OnPlayerFirstVisitBuildingInternal()
        {
            // The base GenerateName returns the current name, so only subclasses that override it
            // actually rename the building here.
            this.name = GenerateName(utility.random);
        }

        protected override void OnPlayerFirstVisitInternal()
        {
            // Staff are filled before the name is generated, so a GenerateName override already
            // sees filled jobs.
            this.FillPositions();

            this.OnPlayerFirstVisitBuildingInternal();
        }

        public override string GetDisplayName()
        {
            return this.name;
        }

        protected override void PlayerVisitInternal(System.Random random, SceneSetup level)
        {
            base.PlayerVisitInternal(random, level);

            // A closed building sends the player back to its parent location, skipping the citizen
            // table and the tutorial.
            if (this.IsClosed())
            {
                Game.Instance.TravelTo(this.ParentLocation, false,true);
                return;
            }

            Messenger.Broadcast(Events.HideCitizenTable);

            // Homes do not trigger the building tutorial.
            if (!(this is Home))
            {
                Game.Instance.CheckTutorial(Tutorial.Building, false);
            }
        }

        public void AddJob(Job position)
        {
            // The job is tied to this workplace and also published as a JobOpening fact.
            position.workplace = this;
            this.jobs.Add(position);
            this.Add<JobOpening>(Facts.jobOpenings, new JobOpening(position), true);
        }

        /// <summary>
        /// Every job holder counts here, whatever the hour or wherever they are; GetWorkersActive
        /// narrows this down.
        /// </summary>
        public List<Character> GetWorkers()
        {
            var characters = new List<Character>();

            foreach (Job job in this.jobs)
            {
                if (job.Character != null)
                {
                    characters.Add(job.Character);
                }
            }

            return characters;
        }

        public List<Character> GetWorkersActive()
        {
            var characters = new List<Character>();

            foreach (Job job in this.jobs)
            {
                Character workerCharacter = job.Character;

                // A worker is active only while the current hour is within their shift and they
                // are standing in this building; the shift check here ignores workdays.
                if (workerCharacter != null && Game.Instance.Now.Hour.Between(job.StartTime, job.EndTime) && workerCharacter.currentLocation == this)
                {
                    characters.Add(workerCharacter);
                }
            }

            return characters;
        }

        /// <summary>
        /// Closed buildings never trigger one; otherwise a d100 roll at or under the configured
        /// chance does, so a chance of 10 succeeds on rolls 1 to 10.
        /// </summary>
        public virtual bool CanTriggerIncitingIncident()
        {
            if (this.IsClosed() == true)
            {
                return false;
            }

            if (utility.d100() <= Constants.chanceIncitingIncidentAtDefault)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Enables the building to slots on environment biome types.  It would need to be at least one of them.
        /// </summary>
        public virtual List<BaseEnvironments> RequiredLandType()
        {
            return null;
        }

        /// <summary>
        /// Environment features a location must have for this building.
        /// </summary>
        public virtual List<EnvironmentFeatures> RequiredFeatures()
        {
            return new List<EnvironmentFeatures>();
        }

        /// <summary>
        /// Closed when the owner is gone, when damaged or under construction, or outside working
        /// hours, checked in that order.
        /// </summary>
        public virtual bool IsClosed()
        {
            // Only an owner fact that exists and holds null counts as abandoned; a building that
            // never got an owner fact is not closed by this check.
            if (this.Has<Character>(Facts.owner).AndIs(null))
            {
                return true;
            }

            if (this.IsAvailable() == false)
            {
                return true;
            }

            if (this.IsWorkingHours() == false)
            {
                return true;
            }

            return false;
        }

        public bool IsOpen()
        {
            return !IsClosed();
        }

        public virtual void AskPlayerToLeave()
        {
            if (Game.Instance.CurrentNPC == null)
                return;

            // The wording depends on whether the NPC being spoken to works in this building.
            if (jobs.Contains(Game.Instance.CurrentNPC.Job))
            {
                SystemConversation.SetPrimaryConversationText("I'm sorry, but we need to close up.");
            }
            else
            {
                SystemConversation.SetPrimaryConversationText("Looks like they need to close up.");
            }
        }

        public virtual Character GetPrimaryEmployee()
        {
            if (jobs.Count == 0)
            {
                return null;
            }

            // The first job's holder, which is null when that job is vacant even if later jobs are
            // filled.
            return jobs[0].Character;
        }

        public virtual bool IsAvailable()
        {
            if (this.damaged)
            {
                return false;
            }

            if (this.construction)
            {
                return false;
            }

            return true;
        }

        public int TimeUntilClose()
        {
            // The hour is truncated first: at 14.5 with closeTime 17 this gives 3, and after
            // closing time the result is negative.
            return this.closeTime - (int)Game.Instance.Now.Hour;
        }

        public bool IsWorkingHours()
        {
            float now = Game.Instance.Now.Hour;

            // With no jobs, the building's own hours are used and both ends are inclusive, so with
            // 9 to 17 the hour 17.0 still counts as open. With jobs, any one job's shift being
            // active on one of its workdays is enough.
            if (jobs.Count == 0)
            {
                if (now >= this.openTime && now <= this.closeTime)
                {
                    return true;
                }
            }
            else
            {
                foreach (Job job in jobs)
                {
                    if (job.IsWorkday(Game.Instance.Now) && now.Between(job.StartTime, job.EndTime))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike IsWorkingHours and GetWorkersActive, this ignores workdays and where the worker
        /// is; the first job in list order whose shift covers the hour and has a holder wins.
        /// </summary>
        public Character GetCurrentWorker()
        {
            float now = Game.Instance.Now.Hour;

            foreach (Job job in jobs)
            {
                if (now.Between(job.StartTime, job.EndTime) && job.Character != null)
                {
                    return job.Character;
                }
            }

            return null;
        }

        public List<T> GetJobByType<T>()
        {
            // Filters jobs by their runtime type, so a job subclass is also returned when asking
            // for its base type.
            return jobs.OfType<T>().ToList();
        }

        protected virtual void UpdateConsumption()
        {

        }

        public virtual void Damage()
        {
            // A second hit on an already damaged building destroys it instead of extending
            // repairs.
            if (this.damaged)
            {
                DLogger.Log("Building " + this.GetType().Name + " took damage while already being damaged, so it is being destroyed.", ProcessTag.Simulators);
                this.Destroy();
                return;
            }

            this.damaged = true;

            this.nextOpenDate = Game.Instance.Now;

            // Repairs take a random 15 to 45 days, counted from now, and nextOpenDate is what the
            // tooltip shows as the reopening date.
            int repairTime = utility.RandomRange(15, 45);

            this.nextOpenDate.AddDays(repairTime);
        }

        public virtual void Destroy()
        {
            // Indestructible buildings log the attempt and keep every piece of state, including
            // their jobs and town membership.
            if (this.indestructible)
            {
                DLogger.Log("Something tried to destroy building " + this.name + ", but it is marked as indestructible.", ProcessTag.Buildings);
                return;
            }

            this.isDestroyed = true;

            // Closing first unassigns every worker and removes the building facts before the
            // building is taken off the town and parent lists.
            this.CloseBuilding();

            if (this.town.Buildings.Contains(this))
            {
                this.town.Buildings.Remove(this);
            }

            if (this.ParentLocation.Buildings.Contains(this))
            {
                this.ParentLocation.Buildings.Remove(this);
            }

            // kill anyone in the building
            foreach (Character person in this.peopleHere)
            {
                // Everyone present dies with the current date and a fixed cause.
                person.Die(Game.Instance.Now, "The building they were in was destroyed.");
            }

            // A Rubble building is then built in the town, taking the destroyed building's place.
            this.town.AttemptBuildBuilding(new Rubble(), this.town);
        }

        public virtual void CloseBuilding()
        {
            // Each job holder loses the job, but the Job objects stay in the jobs list.
            foreach (var job in this.jobs)
            {
                job.Character?.UnassignJob();
            }

            this.town.Remove<Building>(Facts.buildings, this);
            this.ParentLocation.Remove<Building>(Facts.buildings, this);
        }

        public override void BaseSetupScreen()
        {
            // stayTheNight lets the player stay in a closed building; otherwise the player is
            // asked to leave and no setup happens.
            if (this.IsClosed() && !this.stayTheNight)
            {
                this.AskPlayerToLeave();
                return;
            }

            // if there's a currentNPC and they're not in this building, then display Really need to go message.
            if (Game.Instance.CurrentNPC != null && Game.Instance.CurrentNPC.currentLocation != this)
            {
                EventCardManager.QueueEventCard(new EventCardData("Person Leaving.", "lockeddoor", $"{Game.Instance.CurrentNPC.FullName} says:\nI have to go.", EventCardAction.CallPlayerAction, "CHANGECURRENTNPC"));
                return;
            }

            // Only when no NPC is current is someone chosen; the owner answering also reveals
            // their job to the player.
            if (requiresSomeoneToAnswerDoor && Game.Instance.CurrentNPC == null)
            {
                Character character = this.SomeoneToAnswerTheDoor();

                if (character != null)
                {
                    if (character == this.Owner)
                    {
                        // Player should know when the owner is at the other end of the door.
                        character.playerKnowsJob = true;
                    }
                    Game.Instance.SetCurrentNPC(character);
                }
                else
                {
                    SystemConversation.SetPrimaryConversationText(Tag.Narrator("No one is here."));
                }
            }

            // Subclass setup runs whether or not anyone answered the door.
            this.ChildSetupScreen();
        }

        public virtual void ChildSetupScreen()
        {
        }

        /// <summary>
        /// The owner is returned first even when not present; otherwise one active worker is chosen
        /// at random, or null when none is on shift here.
        /// </summary>
        public virtual Character SomeoneToAnswerTheDoor()
        {
            Character character = null;

            if (this.Owner != null)
            {
                return this.Owner;
            }

            List<Character> employees = this.GetWorkersActive();

            if (employees.IsEmpty() == false)
            {
                character = employees.ChooseOne(utility.random);
            }

            if (character == null)
            {
                return null;
            }

            return character;
        }

        protected override void RefreshStartMenu(object payload = null)
        {

        }

        protected virtual void RefreshTradeMenuInternal(object payload = null)
        {

        }

        /// <summary>
        /// The base building always allows trading; subclasses override this and
        /// GetTradeRejectionText together.
        /// </summary>
        public virtual bool CanPlayerTradeHere()
        {
            return true;
        }

        public virtual string GetTradeRejectionText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Anything other than an Item is logged as error 942 and ignored.
        /// </summary>
        protected virtual void RemovePurchaseFromInventory(object payload)
        {
            Item item = payload as Item;
            if (item == null)
            {
                DLogger.Error(942, "Couldn't remove purchase from inventory due to being an invalid type", ErrorSeverity.Moderate, ProcessTag.Buildings);
                return;
            }
            // Even if two items have the same ID we should badly remove the item by ID.
            Item toRemove = this.inventory.GetItemWithId(item.id);
            // The first shop item with a matching id is removed, which may be a different instance
            // from the one that was bought.
            this.inventory.Remove(toRemove);

            Game.Instance.CheckTutorial(Tutorial.Inventory, false);

        }

        /// <summary>
        /// Sell passes a clone, so the shop holds its own copy rather than the player's object.
        /// </summary>
        protected void AddSaleToInventory(object payload)
        {
            Item item = payload as Item;

            this.inventory.Add(item);

            Game.Instance.CheckTutorial(Tutorial.Inventory, false);
        }

        /// <summary>
        /// Registers some game state that occurs upon leaving a building, such as the
        /// fact that the player is no longer in this building.
        /// </summary>
        public void MenuOptionLeaveBuilding(object payload)
        {
            // Subclass hooks run before and after the conversation is left, so the Before hook
            // still sees the conversation open.
            this.MenuOptionLeaveBuildingInternalBefore(payload);

            SystemConversation.Leave();

            this.MenuOptionLeaveBuildingInternalAfter(payload);
        }

        protected virtual void MenuOptionLeaveBuildingInternalBefore(object payload)
        {
        }

        protected virtual void MenuOptionLeaveBuildingInternalAfter(object payload)
        {
        }

        public override void OnPlayerLeave()
        {
            // Leaving always ends any permission to stay the night.
            this.stayTheNight = false;

            // The exit sound is not restarted if it is still playing, so rapid exits do not stack
            // it.
            if (IsSoundGroupPlaying(Building.LeaveBuildingSound) == false)
            {
                PlaySound(Building.LeaveBuildingSound);
            }

            Game.Instance.ClearCurrentNPC();

            base.OnPlayerLeave();
        }

        public virtual void ConfirmedCommission(int recipeCount, CommissionRecipe recipe)
        {

        }

        public virtual void OnCommissionCompletion(ItemAggregate newItems)
        {

        }

        /// <summary>
        /// Handles buying in a single place.  Previously each PlayerBuy... method was doing these steps, so this new
        /// one simplifies that code.  These can be early returns since at this point nothing really is mutable yet, so
        /// kicking off a refresh is fine.
        /// </summary>
        public void Buy(ItemOrService service)
        {
            // Checks run in order (null service, no owner, too little gold, full party, not
            // hungry, cannot drink, no room), and any failure returns before gold or time change.
            if (service == null)
            {
                DLogger.Error(359, "Null service was passed for buying.", ProcessTag.Buildings);
                return;
            }

            Player.Log($"Player is purchasing an item or service in building {this.GetType()}");

            Player player = Game.Instance.player;
            // Decides whether failures are reported in the conversation or as a notice, whether an
            // NPC responds, and whether the trade window is rebuilt afterwards.
            bool isWithinShop = player.currentLocation == this;

            if (this.Owner == null)
            {
                DLogger.Error(360, $"No {nameof(this.Owner)} for {this} found.", ProcessTag.Buildings);
                return;
            }

            // Affordability is checked against the adjusted price, the same amount that is charged
            // below.
            if (player.inventory.Gold < service.adjustedCost)
            {
                if (isWithinShop)
                {
                    SystemConversation.SetPrimaryConversationText("You don't have enough gold.");
                }
                else
                {
                    Game.Instance.Notice("You don't have enough gold.");
                }
                return;
            }

            // Hiring is refused once the party already holds the maximum number of companions.
            if (service.actionId == "HIRE_HERO" && player.followers.Count >= Constants.maxCompanions)
            {
                SystemConversation.SetPrimaryConversationText(utility.Choose("Your Party looks full already.", "What do you need another follower for?", "Do you really need another follower?"));
                return;
            }

            if (service.actionId == "BUY_FOOD" && service.payload is Food)
            {
                Food food = (Food)service.payload;
                if (player.CanEat(food) == false)
                {
                    Game.Instance.Notice("You aren't hungry right now.", true);
                    return;
                }
            }

            if (service.actionId == "BUY_DRINK" && player.CanDrink() == false)
            {
                Game.Instance.Notice("You cannot drink right now.", true);
                return;
            }

            // Only item payloads are checked for room; services go through without this test.
            if (service.payload is Item && player.inventory.GetMaxItemsCouldBeAdded(service.payload as Item) <= 0)
            {
                SystemConversation.SetPrimaryConversationText("You don't have room for that.");
                return;
            }

            // Free services and per-day services charge nothing here; spending is tagged with this
            // service for tracking.
            if (service.adjustedCost > 0 && !service.costPerDay)
            {
                Game.Instance.SpendPockets((int)service.adjustedCost, new SpendDetails() { reason = SpendReason.Building, item = new SpendItemBuilding() { itemOrService = service } });
            }

            // Time passes for every purchase that gets this far, including free ones.
            Game.Instance.PassHours(service.duration);

            if (isWithinShop)
            {
                Character npc = GetCurrentWorker();

                if (npc != null)
                {
                    string response = Brain.GetResponse(npc.brain.educationLevel, npc.brain.mood, Brain.Stimulus.PurchaseActive);

                    int discount = (int)(service.cost - service.adjustedCost);

                    if (discount > 0)
                    {
                        response += string.Format(" I took {0} off for you.", Tag.Gold(discount));
                    }

                    SystemConversation.SetPrimaryConversationText(response);
                }
                else
                {
                    DLogger.Error(362, "Couldn't generate an NPC response for Buy because we couldn't get a current worker");
                }

            }

            // The service's own action runs before any inventory moves, so it sees the shop stock
            // unchanged.
            if (service.executeMethod != null)
            {
                service.executeMethod(service.payload);
            }

            Item item = service.payload as Item;

            if (item != null)
            {
                if (service.removefromInventory)
                {
                    this.RemovePurchaseFromInventory(service.payload);
                }

                if (service.putInInventory)
                {
                    // The player receives a clone, so the player's item and the shop's item are
                    // separate objects.
                    player.inventory.Add(item.Clone());
                }

                ItemPurchased?.Invoke(Game.Instance.CurrentNPC ?? this.Owner, item, (int)service.adjustedCost);
            }

            if (this.doBusiness && this.Owner != null)
            {
                this.Owner.DoBusiness(service.name);
            }

            Menu.Refresh();

            if (this.town != null && item != null)
            {
                // Purchases lower the town's tally for the item's commodity tag; a first purchase
                // of a tag starts it at -1, and Sell raises the same tally.
                ItemTag itemTag = this.town.GetCommodityTag(item.GetItemTags());

                if (this.town.itemsPurchased.ContainsKey(itemTag))
                {
                    this.town.itemsPurchased[itemTag]--;
                }
                else
                {
                    this.town.itemsPurchased.Add(itemTag, -1);
                }
            }

            if (isWithinShop)
            {
                // Rebuilding the trade window shows the changed stock and gold.
                WindowConversation.instance.ShowTradeWindow();
            }

            Player.Log($"Player successfully purchased {service.name} in building {this.GetType()} for {service.adjustedCost} gold.");
        }

        public static void ItemPurchasedExternalInvoke(Character character, Item item, int cost) 
        {
            ItemPurchased?.Invoke(character, item, cost);
        }

        protected async Task GenerateItemTemplate(string itemTemplateId)
        {
            // Builds a BuyItem menu entry for one item template, evaluated in a child of the
            // owner's context named after the item, so this needs an owner.
            Item item = Item.CreateByTemplateId(itemTemplateId);
            ServiceTemplate serviceTemplate = ServiceManager.TryGetServiceTemplate("BuyItem");
            Context context = this.Owner.GetOwnerContext().CreateChildContext(item.GetName());
            // The item and the player are bound into the context before the service is created, so
            // its cost and description can use them.
            await context.Set<ValueFunctionMyItem>(item);
            await context.Set<ValueFunctionTargetCharacter>(Game.Instance.player);
            await GenerateServiceTemplateItem(serviceTemplate, context);
        }

        protected async Task GenerateServiceTemplateItem(ServiceTemplate serviceTemplate, Context context = null)
        {
            // Without a context the owner's own context is used.
            if (context == null) context = this.Owner.GetOwnerContext();
            NPCMenuOptionData data = new NPCMenuOptionData();
            Service service = await ServiceManager.CreateService(serviceTemplate.GetGuid(), context);
            data.icon = serviceTemplate.GetIcon(context);
            data.name = serviceTemplate.GetName(context);
            data.description = service.GetDescription();
            data.adjustedPrice = service.GetCost();
            data.filter = NPCMenuFilter.Action;
            data.service = service;
            // Selecting the entry runs RunService rather than Buy.
            data.action = RunService;
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Validates gold and inventory room, then dispatches EventServiceUsed; this method itself
        /// moves no gold and no items.
        /// </summary>
        protected async void RunService(Service service)
        {
            ServiceTemplate serviceTemplate = service.template;
            int cost = service.GetCost();
            Player player = Game.Instance.player;
            bool isWithinShop = player.currentLocation == this;

            // Gold is checked against the service's cost as computed from its context.
            if (player.inventory.Gold < cost)
            {
                Player.Log($"Player tried to buy but didn't have enough gold for service: {serviceTemplate.GetName(service.GetOwnerContext())}");
                if (isWithinShop)
                {
                    SystemConversation.SetPrimaryConversationText("You don't have enough gold.");
                }
                else
                {
                    Game.Instance.Notice("You don't have enough gold.");
                }
                return;
            }

            List<Item> items = new List<Item>();

            // Items are created from the template ids only to test for room; they are not added to
            // any inventory here.
            if (serviceTemplate.Items != null)
            {
                foreach (string itemId in serviceTemplate.Items)
                {
                    Item item = Item.CreateByTemplateId(itemId);
                    items.Add(item);
                }
            }

            if (!Game.Instance.player.inventory.HasRoomFor(items))
            {
                Player.Log($"Player tried to buy but didn't have enough inventory space for service: {serviceTemplate.GetName(service.GetOwnerContext())}");
                if (isWithinShop)
                {
                    SystemConversation.SetPrimaryConversationText("You don't have enough space for that.");
                }
                else
                {
                    Game.Instance.Notice("You don't have enough space for that.");
                }
                return;
            }

            Player.Log($"Player used service: {serviceTemplate.GetName(service.GetOwnerContext())}");

            EventServiceUsed.Dispatch(service, Game.Instance.player);
        }

        public void BuyWithRefund(ItemOrService service)
        {
            // The base cost is zeroed before Buy runs; with a non-negative adjusted cost the
            // discount Buy computes is then not positive, so no discount sentence is added, and
            // the refund line replaces Buy's response afterwards.
            service.cost = 0;
            Buy(service);
            SystemConversation.SetPrimaryConversationText(this.BuyWithRefundText());
        }

        public virtual string BuyWithRefundText()
        {
            return "This one's on me.";
        }

        /// <summary>
        /// Handles selling in a single place.  Previously each PlayerSell... method was doing these steps, so this new
        /// one simplifies that code.
        /// </summary>
        public void Sell(object payload)
        {
            Player.Log($"Player is selling an item in building {this.GetType()}");

            // The payload must be an ItemOrService wrapping an Item.
            ItemOrService service = payload as ItemOrService;
            Item item = service.payload as Item;

            Item saleItem = item;

            // Ensure if the player attempts to sell an item while wearing it they etc.
            if (Game.Instance.player.EquipmentManager.EquipmentList().Contains(item))
            {
                // An equipped item is swapped for another inventory copy with the same id; with no
                // other copy the item becomes null and the sale is rejected below.
                Item nonEquippedVersion = Game.Instance.player.inventory.GetItemsWithID(item.id).Where(x => x != item).FirstOrDefault();
                // Sell an unequipped copy of the item instead, if there is one.
                item = nonEquippedVersion;
            }

            if (item == null)
            {
                DLogger.Error(951, $"Tried to sell equipped item {saleItem} without first unequipping it. Ignoring sale.", ErrorSeverity.Critical, ProcessTag.Buildings);
                return;
            }

            // The adjusted price is paid straight into the player's gold; zero or negative prices
            // pay nothing.
            int goldToRemove = (int)(service.adjustedCost);

            if (goldToRemove > 0)
            {
                Game.Instance.player.inventory.AddGold(goldToRemove);
            }

            if (service.executeMethod != null)
            {
                service.executeMethod(service.payload);
            }

            if (service.putInInventory)
            {
                // The shop gets a clone, and the player's original is removed next when
                // removefromInventory is set.
                this.AddSaleToInventory(item.Clone());
            }

            if (service.removefromInventory)
            {
                Game.Instance.player.inventory.Remove(item);
            }

            if (payload is Weapon weapon)
            {
                Game.Instance.player.UnEquipWeapon(weapon);
            }

            string response = utility.Choose("Thank you.", "A good deal for both of us.", "Excellent.");

            // A positive discount on a sale is reported as extra gold given to the player.
            int discount = (int)service.GetDiscount();

            if (discount > 0)
            {
                response += string.Format(" I gave you {0} more.", Tag.Gold(discount));
            }

            SystemConversation.SetPrimaryConversationText(response);

            if (this.doBusiness)
            {
                this.Owner.DoBusiness(service.name);
            }

            Menu.Refresh();

            // Sales raise the town's tally for the item's commodity tag; a first sale of a tag
            // starts it at 1.
            if (this.town != null && item != null)
            {
                ItemTag itemTag = this.town.GetCommodityTag(item.GetItemTags());

                if (this.town.itemsPurchased.ContainsKey(itemTag))
                {
                    this.town.itemsPurchased[itemTag]++;
                }
                else
                {
                    this.town.itemsPurchased.Add(itemTag, 1);
                }
            }

            Player.Log($"Player successfully sold {service.name} in building {this.GetType()} for {service.adjustedCost} gold.");
        }

        protected void ShowTradeMenu(Type type, NPCMenuFilter filter)
        {
            // The window is set up to buy from the player only when the owner's job allows buying;
            // with no owner it is not.
            HUDController.Instance.SetUpWindowTrade(this.Owner?.Job.data.isAbleToBuy ?? false, false);

            NPCMenuHeaderData headerData = new NPCMenuHeaderData();
            headerData.headerText = filter.ToSpacedString();
            headerData.filter = filter;
            HUDController.Instance.AddTradeHeaderToMenu(headerData);

            // Each shop aggregate of the given item type becomes one sale entry under the header.
            foreach (var aggregate in inventory.GetItemAggregatesOfType(type))
            {
                GenerateGenericSaleItem(aggregate);
            }
            HUDController.Instance.DisplayMenuItems();
        }

        public async Task ShowGenericSellableMenu()
        {
            // The trade window is fetched once and reused on later calls.
            HUDController.Instance.SetUpWindowTrade(this.Owner?.Job?.data.isAbleToBuy ?? false, this.showMarketFilters);

            if (tradeWindow == null)
            {
                tradeWindow = HUDController.Instance.GetWindowTrade();
            }

            // Only an owner who can buy registers as the seller and reads the window's buy/sell
            // toggle; otherwise sellToNPC keeps its last value.
            if (this.Owner?.Job?.data.isAbleToBuy ?? false)
            {
                tradeWindow.RegisterSeller(this);
                this.sellToNPC = tradeWindow.SellToNPC;
            }

            // Creates the name-seeded generator now, if not done already, before any list is
            // built.
            this.GetRandom();

            var tierData = this.Owner?.Job?.GetCurrentSkillTierData();

            if (sellToNPC)
            {
                BuildSellList();
            }
            else
            {
                BuildBaseList();

                if (tierData != null)
                {
                    // Tier services and items are awaited one at a time, so menu entries appear in
                    // the order given by the tier data; unknown service ids are warned about and
                    // skipped.
                    foreach (var serviceId in tierData.availableServices ?? Array.Empty<string>())
                    {
                        var serviceTemplate = ServiceManager.TryGetServiceTemplate(serviceId);
                        if (serviceTemplate == null)
                        {
                            Debug.LogWarning($"No Service Template found matching \"{serviceId}\"");
                            continue;
                        }
                        await GenerateServiceTemplateItem(serviceTemplate);
                    }

                    foreach (var itemId in tierData.availableItems ?? Array.Empty<string>())
                    {
                        await GenerateItemTemplate(itemId);
                    }
                }
            }
            // The subclass hook runs after all entries are added and before the menu is displayed.
            RefreshTradeMenuInternal();
            HUDController.Instance.DisplayMenuItems();
        }

        protected virtual void BuildBaseList()
        {
        }

        protected virtual void BuildSellList()
        {
        }

        protected static List<ItemAggregate> GetSellableItemAggregatesFromPlayerInventory<T>() where T : Item
        {
            // Equipped items are subtracted from the matching inventory aggregate so they are not
            // offered for sale: 3 swords with 1 equipped show 2, and 1 sword that is equipped
            // removes the aggregate.
            List<ItemAggregate> inventoryItems = Game.Instance.player.inventory.GetItemAggregatesOfType(typeof(T));

            foreach (var equipmentGroup in Game.Instance.player.EquipmentManager.EquipmentList().OfType<T>().GroupBy(x => x.id))
            {
                string equipmentGroupId = equipmentGroup.Key;
                int equippedCount = equipmentGroup.Count();

                ItemAggregate matchingEquipmentAggregate = inventoryItems.FirstOrDefault(a => a.Id == equipmentGroupId);

                if (matchingEquipmentAggregate != null)
                {
                    matchingEquipmentAggregate.quantity -= equippedCount;

                    if (matchingEquipmentAggregate.quantity <= 0)
                    {
                        inventoryItems.Remove(matchingEquipmentAggregate);
                    }
                }
            }

            return inventoryItems;
        }

        protected void GenerateGenericSaleItem(ItemAggregate aggregate, NPCMenuFilter filter = NPCMenuFilter.Goods)
        {
            // The aggregate's item is used as the priced service, starting from its gold value
            // before PriceAdjuster applies this building's buy modifiers.
            ItemOrService itemService = (ItemOrService)aggregate.item;
            itemService.cost = aggregate.item.GetGoldValue();
            PriceAdjuster.CalculateBuyPrice(itemService, this);
            NPCMenuItemOrService data = new NPCMenuItemOrService(itemService);
            data.icon = aggregate.item.GetIcon();
            data.name = aggregate.item.GetName();
            data.description = aggregate.item.GetMenuDescription();
            data.quantity = aggregate.quantity;
            data.filter = filter;
            // The argument the menu passes is ignored; selecting the entry always buys the
            // captured item.
            data.action = (serviceTemplate) => Buy(itemService);
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Find the earliest start time of any job, else default to openTime.
        /// </summary>
        public int EarliestStartTime()
        {
            // For example, openTime 9 with jobs starting at 6 and 10 gives 6; with no jobs
            // openTime is returned.
            int earliest = this.openTime;

            foreach (Job job in this.jobs)
            {
                if (job.StartTime < earliest)
                {
                    earliest = job.StartTime;
                }
            }

            return earliest;
        }

        /// <summary>
        /// Find the latest end time of any job, else default to closeTime.
        /// </summary>
        public int LatestEndTime()
        {
            // For example, closeTime 17 with jobs ending at 20 and 15 gives 20; with no jobs
            // closeTime is returned.
            int latest = this.closeTime;

            foreach (Job job in this.jobs)
            {
                if (job.EndTime > latest)
                {
                    latest = job.EndTime;
                }
            }

            return latest;
        }

        /// <summary>
        /// Find all days which this building is always/usually closed.
        /// </summary>
        public List<int> DaysClosed()
        {
            // With no jobs no day counts as closed.
            if (this.jobs.Count == 0)
            {
                return new List<int>();
            }

            // A day counts as closed only if every job has it off. For example, jobs with days off
            // {1,7} and {7} give {7}.
            List<int> daysClosed = this.jobs[0].DaysOff;

            for (int i = 0; i < this.jobs.Count - 1; i++)
            {
                daysClosed = daysClosed.Intersect(jobs[i + 1].DaysOff).ToList();
            }

            return daysClosed;
        }

        public override string GetToolTip()
        {
            return string.Format(this.GetToolTipInfoText() + "\n\n" + this.helpText + "\n\n" + Tag.Flavor(this.flavorText));
        }

        /// <summary>
        /// Show building details.
        /// </summary>
        protected virtual string GetToolTipInfoText()
        {
            // The closure reason shown is the first match in this order: repair, construction,
            // abandonment, after hours, owner absent.
            string text = string.Format("{0}\nType: {1}\n", Tag.Title(this.name), this.buildingCategory);

            if (this.IsClosed())
            {
                text += Tag.Bad("CURRENTLY CLOSED.\n");
                text += "<i>";

                if (this.damaged)
                {
                    text += Tag.Bad(string.Format("  Closed and under repair.  Will reopen {0}", this.nextOpenDate.ToString()));
                }
                else if (this.construction)
                {
                    text += Tag.Bad(string.Format("  Under construction.  Will open {0}", this.nextOpenDate.ToString()));
                }
                else if (this.Has<Character>(Facts.owner).AndIs(null))
                {
                    text += Tag.Bad("  Closed and abandoned by previous owner.");
                }
                else if (!IsAlwaysOpen && (Game.Instance.Now.Hour <= openTime || Game.Instance.Now.Hour >= closeTime))
                {
                    text += Tag.Bad("  after hours");
                }
                else if (this.Owner == null || this.Owner.currentLocation != this)
                {
                    text += Tag.Bad("  owner absent");
                }

                text += "</i>";
                text += "\n";
            }

            // Start and end landing on the same hour of the day, such as 0 and a full day later,
            // are read as open around the clock.
            if (this.EarliestStartTime() % WorldDate.hoursPerDay == this.LatestEndTime() % WorldDate.hoursPerDay)
            {
                text += $"Open all hours";
            }
            else
            {
                text += string.Format("Open most days from {1} to {2}.",
                    Tag.Title(this.name),
                    TimeUIText.TimeAsString(this.EarliestStartTime()),
                    TimeUIText.TimeAsString(this.LatestEndTime()));
            }

            // Show when this building is closed, assuming any of the jobs will be closed.
            // E.g. a butcher might work all the day. A fabricator is more a worker and a fisher is just living at the docks.
            List<int> closedDays = this.DaysClosed();

            if (closedDays.Count > 0)
            {
                text += "\nClosed: ";

                foreach (int day in closedDays)
                {
                    text += Game.Instance.Now.DayOfWeekFullname(day) + ", ";
                }

                // Cuts the text at the last comma, dropping the trailing ", " so "Saturday,
                // Sunday, " ends as "Saturday, Sunday".
                text = text.Remove(text.LastIndexOf(','));
            }

            text += this.GetBusinessDetails();
            //check if there are any characters in the location, if so show the names separated by commas

            return text;
        }

        private string GetBusinessDetails()
        {
            var sb = new StringBuilder();

            if (this.jobs.Count > 0)
            {
                sb.Append("\nJobs Here: ");
                // One filled or blank icon per job, in list order, shows which positions are
                // staffed.
                sb.Append(string.Join(" ", this.jobs.Select(x => (x.Character != null ? Tag.Icon("spellpatternhit") : Tag.Icon("spellpatternblank")))));
            }

            List<Character> charactersHere = this.GetAllPeopleHere();

            // Don't nuke loops with big scenarios.
            if (charactersHere != null && charactersHere.Any())
            {
                // At most the first five people present are listed, keeping the tooltip short in
                // crowded buildings.
                charactersHere = charactersHere.GetRange(0, Math.Min(charactersHere.Count, 5));
            }

            // Workers are people present who hold one of this building's jobs, whatever their
            // shift; everyone else present is listed as a customer.
            var workers = charactersHere.Where(c => this.jobs.Find(j => j.Character != null && j.Character == c) != null);

            if (workers.Any())
            {
                sb.Append("\nWorkers: ");
                sb.Append(string.Join(", ", workers.Select(x => x.NameTextColoredBasedonRelationship(x))));
            }

            var customers = charactersHere.Except(workers);

            if (customers.Any())
            {
                sb.Append("\nCustomers: ");
                sb.Append(string.Join(", ", customers.Select(x => x.NameTextColoredBasedonRelationship(x))));
            }

            return sb.ToString();
        }

        public void FillPositions()
        {
            // Only vacant jobs are filled; occupied ones are left as they are.
            foreach (var job in this.jobs)
            {
                if (job.Character == null)
                {
                    this.FillPosition(job);
                }
            }
        }

        /// <summary>
        /// Associate a villager with some profession
        /// </summary>
        public void FillPosition(Job job)
        {
            // Prefers a town NPC who already has this job type but no workplace, so an unplaced
            // worker is reused before anyone new is hired.
            Character employeeToReassign = this.town.npcs
                .Where(npc => npc.Has<Job>(Facts.job).AndNot(null))
                .Where(npc => npc.Job.JobType == job.JobType)
                .Where(npc => npc.Job.workplace == null)
                .FirstOrDefault();

            if (employeeToReassign != null)
            {
                // The reused NPC's old job is released before they take this one.
                employeeToReassign.UnassignJob();

                job.FillPosition(employeeToReassign);
            }
            else
            {
                // With no match the job fills itself by its own means.
                job.FillPosition();
            }
        }

        /// <summary>
        /// Player control of hiring in the event they run the building.
        /// </summary>
        public void AssignWorker(Job job, Character worker)
        {
            if (worker == null)
            {
                return;
            }

            // If there is no owner, or the owner is not alive, the new worker also becomes the
            // owner before being recruited.
            if (this.Has<Character>(Facts.owner).And(owner => owner?.IsAlive) != true)
            {
                this.AssignOwner(worker);
            }

            this.Recruit(job, worker);
        }

        /// <summary>
        /// Recruit a new employee, potentially shifting them from previous job.
        /// </summary>
        public void Recruit(Job job, Character worker)
        {
            // The job is tied to this building first; a worker already holding a job loses it,
            // even the same job, which is logged as error 905 and then given back.
            job.workplace = this;

            if (worker.Has<Job>(Facts.job).AndNot(null))
            {
                if (job == worker.Job)
                {
                    DLogger.Error(905, "Character tried to be assigned to a job that they already had. Unassigning them, and then giving them the job back. But this shouldn't happen.");
                }
                worker.UnassignJob();
            }

            worker.StartNewJob(utility.random, job);
        }

        public virtual void AssignOwner(Character owner)
        {
            // Stores the owner fact, which IsClosed, Owner and Output read.
            this.Set<Character>(Facts.owner, owner);
        }

        public virtual string GenerateName(System.Random random)
        {
            return name;
        }

        public override void InitializeInventory(Inventory inventory)
        {
            // The shop starts locked, named after the building, and with 1000 gold.
            inventory.locked = true;
            inventory.name = this.name;
            inventory.SetGold(1000);

            if (this.Owner != null)
            {
                // Blocks until the owner's context is attached, so the inventory is usable as soon
                // as this returns.
                inventory.SetParentContext(this.Owner.GetOwnerContext())
                    .Wait();
            }
        }

        //Generates amounts based on the town size.
        public virtual int GetProductionAmount()
        {
            // Output rises by 10 per size step, from 10 for a village to 50 for a large city; any
            // size not listed yields 1.
            switch (this.town.size)
            {
                case TownSize.Village:
                    {
                        return 10;
                    }
                case TownSize.SmallTown:
                    {
                        return 20;
                    }
                case TownSize.LargeTown:
                    {
                        return 30;
                    }
                case TownSize.SmallCity:
                    {
                        return 40;
                    }
                case TownSize.LargeCity:
                    {
                        return 50;
                    }
            }

            return 1;
        }

        public virtual List<Item> ProduceItems(System.Random random)
        {
            return new List<Item>();
        }

        /// <summary>
        /// Returns the items a building can generate given all their needs.
        /// </summary>
        public List<Item> GetItemsFromSource(ItemTag tag)
        {
            // Without a town, or when the first source for the tag is missing or inaccessible,
            // nothing is produced.
            if (this.town == null)
            {
                return new List<Item>();
            }

            TradeSource source = this.town.tradeSources.FirstOrDefault(x => x.tag == tag);

            if (this.town.SourceIsAccessible(source, tag) == false)
            {
                return new List<Item>();
            }

            // The serving building is looked up once and stored on the source, so later calls
            // reuse it.
            source.building ??= GetSourceBuilding(source);

            return source.building?.ProduceItems(utility.random) ?? new List<Item>();
        }

        private Building GetSourceBuilding(TradeSource source)
        {
            // Looks for a building of the source's type in the source's town; a local source, or a
            // remote one in a visited town, with no such building yields null.
            var building = source.town.Buildings.FirstOrDefault(building => building.buildingType == source.buildingType);

            if (building == null)
            {
                if (source.isLocal)
                {
                    return null;
                }
                else if (!source.isLocal && source.town.visited)
                {
                    return null;
                }
                else
                {
                    // Only an unvisited remote town gets a fresh building of that type forced into
                    // it, keeping the source usable without changing towns the player has seen.
                    building = Building.GetBuildingInstance(source.buildingType, false);
                    source.town.ForceBuildBuilding(building, source.town);
                }
            }

            // A building without an owner gets its positions filled so it can produce.
            if (building.Owner == null)
            {
                building.FillPositions();
            }

            return building;
        }

        /// <summary>
        /// Similar to GetItemsFromSource, but adds items to the provided inventory.
        /// </summary>
        public bool AddItemsFromSource(ItemTag tag, Inventory inventory)
        {
            List<Item> itemsFromSource = GetItemsFromSource(tag);

            inventory.Add(itemsFromSource);

            // Returns true whether or not any items were added.
            return true;
        }

        /// <summary>
        /// Consumes all needed items from trade sources and creates a list of produced items.
        /// </summary>
        protected List<Item> ProduceFromJob(Job job = null)
        {
            // Vacant positions are refilled before producing.
            this.FillPositions(); // because retired people sometimes get stuck

            List<Item> items = new List<Item>();

            if (job == null)
            {
                // Without a job argument the owner's job is used, so this needs an owner.
                job = Owner.Get<Job>(Facts.job);
            }

            // Crafting needs every one of the job's needs to have an accessible source;
            // availability is a yes or no, not a count.
            bool shouldCraft = true;

            // We can't make anything if have 0 available.
            // We don't keep track of how much we have, just that there is something available to trade for.
            foreach (var itemNeed in job.Needs)
            {
                // At least one needed item just isn't available.
                shouldCraft &= town.SourceIsAccessible(itemNeed);
            }

            if (shouldCraft == false)
            {
                return items;
            }

            // For example, a small town gives 20, so two template ids in createsByTemplateId add
            // 40 items on top of what the job crafts.
            int amount = GetProductionAmount();

            // Find sellable goods from crafting.
            foreach (var creation in job.Creates)
            {
                items.AddRange(job.Produce(creation, amount));
            }

            // Find sellable goods from purchasing.
            if (job.data.createsByTemplateId != null)
            {
                foreach (string creation in job.data.createsByTemplateId)
                {
                    for (int i = 0; i < amount; i++)
                    {
                        Item item = Item.CreateByTemplateId(creation);
                        // Each template item records its maker, or "Unknown" for a vacant job, and
                        // this town as its origin.
                        item.creator = job.Character?.FullName ?? "Unknown";
                        item.origin = this.town.name;
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        public void AddRelevantPurchaseModifiers(List<PriceModifier> list, ItemOrService itemOrService)
        {
            // Discounts for skilled craftspeople.
            if (this.Owner != null && this.Owner.Job != null && this.Owner.Job.DoesPerksAffectPurchases())
            {
                // Only the first perk percentage counts, turned into a discount: a perk of 10 adds
                // a -10 modifier.
                List<int> perks = this.Owner.Job.GetPerkPercentages();
                if (perks.Any())
                {
                    list.Add(new PriceModifier(-1 * perks[0], $"Job Perk"));
                }
            }

            // Town modifiers are added after the job perk.
            if (this.town != null)
            {
                this.town.AddRelevantPurchaseModifiers(list, itemOrService);
            }
        }

        public void AddRelevantSellModifiers(List<PriceModifier> list, ItemOrService itemOrService)
        {
            if (town != null)
            {
                town.AddRelevantSellModifiers(list, itemOrService);
            }
        }

        public virtual void Interact(Character c, int timeAvailable)
        {
        }

        public Building Clone()
        {
            // A shallow copy: the clone shares the jobs list, town and other references with the
            // original.
            return (Building)this.MemberwiseClone();
        }

        public override string GetSprite()
        {
            // The sprite is chosen once at random from the medium list and then reused while it
            // stays determined.
            if (this.spriteData.AlreadyDetermined == false)
            {
                string path = GetSpritePath();
                List<string> list = GetSpriteList();
                spriteData.image = path + "/" + utility.ChooseOne(list);
                spriteData.type = "building";
            }
            return spriteData.image;
        }

        protected override string GetSpritePath()
        {
            return SpriteCache.meduimBuildingsPath;
        }

        protected override List<string> GetSpriteList()
        {
            return buildingsMedium;
        }

        public static List<string> buildingsSmallHouse = new List<string> { "hut (1)", "hut (2)", "hut (3)", "hut (4)", "hut (5)", "hut (6)", "hut (7)", "hut (8)" };

        public static List<string> buildingsSmall = new List<string> { "house nice (1)", "house nice (2)", "house nice (3)", "house nice (4)",
                                                     "tower",
                                                     "house (1)", "house (2)", "house (3)", "house (4)", "house (5)", "house (6)", "house (7)",
                                                     "house (8)", "house (9)", "house (10)", "house (11)", "house (12)", "house (13)"};

        public static List<string> buildingsMedium = new List<string> { "Building01", "Building02", "Building03", "Building04", "Building05", "Building06",
                                          "Building07", "Building08", "Building09", "Building10", "Building11", "Building12", "Building13" };

        public static List<string> buildingsLarge = new List<string> { "cluster-1", "cluster-2", "cluster-3", "cluster-4", "cluster-5",
                                  "cluster-6", "cluster-7", "cluster-8", "cluster-9", "cluster-10", "cluster-11" };

        public override string ToString()
        {
            // The name followed by the map coordinates, separated by a comma.
            return string.Format("{0} {1},{2}", this.name, x, y);
        }

        public virtual string Output()
        {
            string text = string.Format("\n---{0} {1}gp---", this.name, this.inventory.Gold);

            string ownerString = "not generated yet";

            // No owner fact gives "not generated yet"; a fact that holds null gives "Vacant".
            if (this.Has<Character>(Facts.owner))
            {
                ownerString = this.Owner != null ? this.Owner.FullName : "Vacant";
            }

            text += "\nOwner: " + ownerString;


            foreach (Job job in this.jobs)
            {
                string work = "Vacant";

                Character person = job.Character;
                if (person != null)
                {
                    work = string.Format("{0} Personal Gold: {1}", person.FullName, person.inventory.Gold);
                }

                text += string.Format("\n{0}: {1}", job.Name, work);

                // for debugging
                string producing = "";
                if (job.currentProductionItem != null)
                {
                    producing = job.currentProductionItem.ToString();
                }

                // Each job line adds its production state after the holder.
                text += string.Format(" Task: {0} {1} Supplied: {2}", job.haveATask, producing, job.haveWhatINeed);
            }

            text += "\nInventory: " + this.inventory.ToString();

            return text;
        }

        public void PayMonthlyExpenses()
        {
        }

        // clear People Here
        public void ClearPeople()
        {
            // Replaces the list with a new empty one rather than clearing the old one.
            this.peopleHere = new List<Character>();
        }

        public List<Character> GetGuests()
        {
            // Guests are everyone here minus the workers currently on shift.
            var workersHere = GetWorkersActive();
            var peopleHere = GetAllPeopleHere();

            peopleHere.Remove(workersHere);
            return peopleHere;
        }

        public override string GetLocationAudioID()
        {
            return this.buildingAudioData.audioID;
        }

        public override FadableAudioData PlayLocationAudio(string audioID)
        {
            FadableAudioData audioData = this.buildingAudioData;

            // Ambience starts at zero volume and is faded up below; if it cannot be played, null
            // is returned and the entry sound is skipped.
            audioData.soundResult = MasterAudio.PlaySound(this.buildingAudioData.audioID, 0, null, 0, null, null, false, false); ;

            if (audioData.soundResult == null)
            {
                return null;
            }

            // Fades to full volume over the quarter-second fade-in time.
            audioData.soundResult.ActingVariation.FadeToVolume(1, this.buildingAudioData.fadeInTime);

            PlaySound(EnterBuildingSound);

            return audioData;
        }

        public override List<string> GetLocationAudioOverlayIDs()
        {
            return new List<string>();
        }

        public override List<FadableAudioData> PlayLocationOverlayAudio(List<string> audioIDs)
        {
            return new List<FadableAudioData>();
        }

        #region Save Data
        [Design]
        public static readonly string EnterBuildingSound = "SFX_Movement_EnterBuilding";

        [Design]
        private static readonly string LeaveBuildingSound = "SFX_Movement_ExitBuilding";

        /// <summary>
        /// Scalar building state is copied by value; the town, owner building, dates and jobs are
        /// stored as row ids and resolved later in FillReference.
        /// </summary>
        public class AbstractBuildingDataRow : Location.DataRow
        {
            public ulong townID;
            public ulong ownerBuildingID;
            public ulong nextOpenDateID;
            public ulong dateRequirementsNotMetID;
            public List<ulong> jobsIDs = new List<ulong>();
            public bool damaged;
            public bool construction;
            public int quality;
            /// <summary>
            /// Kept in the row layout but never written or read here.
            /// </summary>
            [Obsolete]
            public int shelfSize;
            public int inventorySize;
            public float serviceModifier;
            public int buildingSize;
            public int maxWorkers;
            public float playerDiscount;
            public int revenue, expenses, operatingCost, taxes;
            public int moneyOwed;
            public bool ignoreMinimumRequirements;
            public bool insufficientPopulation;
            public bool insufficientEconomy;
            public bool indestructible;
            public AbstractBuildingDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(AbstractBuildingDataRow).ToString();
            }

            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);

                var building = (Building)location;

                foreach (var job in building.jobs)
                {
                    this.jobsIDs.Add(job.CreateDataRow());
                }

                // A missing reference is saved as id 0.
                this.townID = building.town?.CreateDataRow() ?? 0;
                this.ownerBuildingID = building.ownerBuilding?.CreateDataRow() ?? 0;
                this.nextOpenDateID = building.nextOpenDate?.CreateDataRow() ?? 0;
                this.dateRequirementsNotMetID = building.dateRequirementsNotMet?.CreateDataRow() ?? 0;

                this.damaged = building.damaged;
                this.construction = building.construction;
                this.quality = building.quality;
                this.inventorySize = building.inventorySize;
                this.serviceModifier = building.serviceModifier;
                this.buildingSize = (int)building.buildingSize;
                this.maxWorkers = building.maxWorkers;
                this.playerDiscount = building.playerDiscount;
                this.revenue = building.revenue;
                this.expenses = building.expenses;
                this.operatingCost = building.operatingCost;
                this.taxes = building.taxes;
                this.moneyOwed = building.moneyOwed;
                this.ignoreMinimumRequirements = building.ignoreMinimumRequirements;
                this.insufficientPopulation = building.insufficientPopulation;
                this.insufficientEconomy = building.insufficientEconomy;
                this.indestructible = building.indestructible;
            }

            /// <summary>
            /// Restores only scalar fields; references are filled in by FillReference once every
            /// row is loaded.
            /// </summary>
            public override void SetBaseLocation(Location location)
            {
                base.SetBaseLocation(location);

                var building = (Building)location;

                building.damaged = this.damaged;
                building.construction = this.construction;
                building.quality = this.quality;
                building.inventorySize = this.inventorySize;
                building.serviceModifier = this.serviceModifier;
                building.buildingSize = (BuildingSize)this.buildingSize;
                building.maxWorkers = this.maxWorkers;
                building.playerDiscount = this.playerDiscount;
                building.revenue = this.revenue;
                building.expenses = this.expenses;
                building.operatingCost = this.operatingCost;
                building.taxes = this.taxes;
                building.moneyOwed = this.moneyOwed;
                building.ignoreMinimumRequirements = this.ignoreMinimumRequirements;
                building.insufficientPopulation = this.insufficientPopulation;
                building.insufficientEconomy = this.insufficientEconomy;
                building.indestructible = this.indestructible;
            }
        }
        #endregion

        public override ulong CreateDataRow()
        {
            // A building that was already saved returns its existing row id, which also stops
            // reference cycles through the town and jobs from recursing.
            if (GameSaveSystem.visitedObjects.ContainsKey(this) == true)
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new AbstractBuildingDataRow();

            // The row is registered before its fields are written, so any reference back to this
            // building met while saving jobs or the town resolves to this row.
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseLocationRow(this);

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            // Job, town, owner building and date references are looked up by their saved ids; a
            // missing object becomes null after the cast.
            var saveData = row as AbstractBuildingDataRow;

            foreach (ulong jobId in saveData.jobsIDs)
            {
                this.jobs.Add(GameSaveSystem.GetById(jobId) as Job);
            }

            this.town = GameSaveSystem.GetById(saveData.townID) as Town;
            this.ownerBuilding = GameSaveSystem.GetById(saveData.ownerBuildingID) as Building;
            this.nextOpenDate = GameSaveSystem.GetById(saveData.nextOpenDateID) as WorldDate;
            this.dateRequirementsNotMet = GameSaveSystem.GetById(saveData.dateRequirementsNotMetID) as WorldDate;

        }
        /// <summary>
        /// Prototype cache filled by GetBuildingInstance, keyed by building type and shared across
        /// all buildings.
        /// </summary>
        public static Dictionary<BuildingType, Building> buildingInstances = new Dictionary<BuildingType, Building>();

        /// <summary>
        /// Tags gold spent in Buy with the bought service, reported by its name.
        /// </summary>
        private class SpendItemBuilding : SpendDetails.ISpendItem
        {
            public ItemOrService itemOrService;

            public string ToTrackingFriendlyString()
            {
                return this.itemOrService.name;
            }
        }
    }
}
