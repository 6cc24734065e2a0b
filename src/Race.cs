using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage {

    /// <summary>
    ///     Represents any race that currently exists in Archmage. This class is the base for
    ///     any specific races you may create (such as humans).
    /// </summary>
    [System.Serializable]
    public class Race : ISaveable {
        /// <summary>
        /// Plain defaults container for race settings. Budgets default to a 300 to 1000 range, and
        /// names default to visible "UNNAMED" markers so a missing value stands out on screen.
        /// </summary>
        public class ParametersBase  {
            public bool takesPrisoners;
            public bool interrogate;
            public bool communicable;
            public int patrolPerceptionModifier;
            public bool aggressive = true;
            public string name = "UNNAMED";
            public string namePlural = "UNNAMED PLURAL";
            public string nameLeader = "UNNAMED LEADER";
            public int minLairBudget = 300;
            public int maxLairBudget = 1000;

            /// <summary>
            /// These are environment types that this race can inhabit.  It doesn't indicate a preference, merely can live in.
            /// </summary>
            public List<string> inhabitableEnvironmentTypes = new List<string>();
            
            /// <summary>
            /// These tags indicate that a race prefers to live in a place.  They don't have to have preferences, but it helps to show up
            /// more often if they do have preferences. 
            /// </summary>
            public List<string> preferredLocationFeatures = new List<string>();

            public int numberOfFeet = 2;
            public int speed = 6;
            public int perception = 6;
        }

        [Design]
        public RaceType type;
        [Design]
        public int turnFrequency;
        [Design]
        public bool isMonster;
        [Design]
        public bool takesPrisoners;
        [Design]
        public bool interrogate;
        [Design]
        public bool isPrimary;
        [Design]
        public bool communicable;
        /// <summary>
        /// This is the only field written to and read back from a save. It also acts as the weight
        /// in GetRandomRaceFromList, and a race at zero or below is never offered as a secondary
        /// race.
        /// </summary>
        public float populationMultiplier = 1f;
        [Design]
        public int fillPerTurnMin;
        [Design]
        public int fillPerTurnMax;
        [Design]
        public int maxFill;
        [Design]
        public string name;
        [Design]
        public string namePlural;
        [Design]
        public int raceLethalityModifier;

        //The races this race can attack
        [Design]
        public List<RaceType> attackRaces;
        [Design]
        public int maxLairGold;
        [Design]
        public int incomePerTurn;
        [Design]
        public int costAttack;
        [Design]
        public int costNewLair;
        [Design]
        public int costRecruit;
        [Design]
        public int slaveValueMin;
        [Design]
        public int slaveValueMax;
        [Design]
        public int newLairCooldownMin;
        [Design]
        public int newLairCooldownMax;
        [Design]
        public int recruitCooldownMin;
        [Design]
        public int recruitCooldownMax;
        [Design]
        public int distanceBetweenLairsOfSameType = 5;
        //Distance from lair to affect the world overmap
        [Design]
        public int territoryDistance     = 2;
        [Design]
        public int territoryRadiusBase;
        [Design]
        public int territoryRadiusGain;
        [Design]
        public int territoryRadiusMax;
        [Design]
        public int attackTownThreshold;
        [Design]
        public int maxPatrols;
        
        [Design]
        public string leaderTitle = "leader";
        
        [Design]
        public int speed;
        [Design] 
        public int perception;

        /// <summary>
        /// This is a rate per 5 rooms. For example, 0.5 in a 20-room dungeon gives 20 / 5 * 0.5 = 2
        /// patrols.
        /// </summary>
        [Design]
        // The minimum number of hostile patrols for this race for every 5 dungeon rooms.
        public float minPatrolsPerDungeonRooms;    
        [Design]
        // The maximum number of hostile patrols for this race for every 5 dungeon rooms.
        public float maxPatrolsPerDungeonRooms;

        [Design]
        // A race which is unauthorized is a race that will be hostile to the player because they are carrying
        // the stench of another race with them.  This number is how large of a hit their stealth will take when
        // facing off against this race.
        public int patrolPerceptionModifier;

        [Design]
        public List<string> mapIcons = new List<string> {Constants.unknownPatrolIcon};

        [Design]
        public int minLairBudget;
        [Design]
        public int maxLairBudget;

        /// <summary>
        /// The loreType of this character.  If null, they have no specific loreType.
        /// </summary>
        [Design]
        public Stat? loreType;

        /// <summary>
        /// What can you call this race?  For combat.
        /// Serkonnian
        /// Flock of...
        /// Fearsome
        /// </summary>
        [Design]
        public List<string> combatNamePrefixes = new List<string>();

        /// <summary>
        /// What can you call this character's race?
        /// </summary>
        [Design]
        public List<string> names;
        
        [Design]
        public List<string> slang;
        
        [Design]
        public List<string> slangPlural;

        /// <summary>
        /// These are environment types that this race can inhabit.  It doesn't indicate a preference, merely can live in.
        /// </summary>
        [Design]
        public List<BaseEnvironments> inhabitableEnvironmentTypes = new List<BaseEnvironments>();    
        [Design]
        public List<EnvironmentFeatures> inhabitableFeatures = new List<EnvironmentFeatures>();          
        
        /// <summary>
        /// These tags indicate that a race prefers to live in a place.  They don't have to have preferences, but it helps to show up
        /// more often if they do have preferences. 
        /// </summary>
        [Design]
        public List<string> preferredLocationFeatures = new List<string>();           

        /// <summary>
        /// Set to white in the constructor before the data file is applied, so the file can replace
        /// it.
        /// </summary>
        public Color combatTextColor;
           

        /// <summary>
        /// Initializes the race! woo! If you wish to create a race with this class, you
        /// MUST call base() when initializing
        /// </summary>
        public Race() {
            // Loads "Data/Races/<runtime class name>", so a plain Race reads "Race" and RaceBandit
            // reads "RaceBandit". A subclass constructor body runs after this one, so any field it
            // assigns replaces the value from the file.
            combatTextColor = Color.white;

            //Get the name of the class and use it to load the Json file by that same name.
            var classType = GetType();
            var raceName = classType.Name;
            var contents = GameSaveSystems.ResourceLoader.GetFileContents("Data/Races/" + raceName, false);
            JsonUtility.FromJsonOverwrite(contents, this);
            
            // Guarantees at least one icon, even when the file sets the list to null or empty.
            if (mapIcons == null || mapIcons.Count == 0) {
                mapIcons = new List<string> {Constants.unknownPatrolIcon};
            }
        }
        
        /// <summary>
        /// Handles any special requirements (like skinning for animals and monsters) on the passed body and also calls
        /// character.DropInventoryToGround().
        /// </summary>
        /// <param name="lair"></param>
        /// <param name="c"></param>
        public virtual void HandleBody(Lair lair, Body c ) {
            // The base version only drops inventory. Overrides that add body handling must still
            // drop it themselves.
            c.character.DropInventoryToGround();
        }

        /// <summary>
        /// Fish and Polymorphs return null, so callers must handle null. Any other type not listed
        /// here throws.
        /// </summary>
        public static Race GenerateByType(RaceType race) {
            switch (race) {
                case RaceType.Bandit:
                    return new RaceBandit();
                case RaceType.Bat:
                    return new RaceBat();
                case RaceType.Boar:
                    return new RaceBoar();
                case RaceType.Crocodon:
                    return new RaceCrocodon();
                case RaceType.Deer:
                    return new RaceDeer();
                case RaceType.Ettin:
                    return new RaceEttin();
                case RaceType.Fish:
                    return null;
                case RaceType.Fox:
                    return new RaceFox();
                case RaceType.Gargoyle:
                    return new RaceGargoyle();
                case RaceType.Goblin:
                    return new RaceGoblin();
                case RaceType.Hare:
                    return new RaceHare();
                case RaceType.Hawk:
                    return new RaceHawk();
                case RaceType.Human:
                    return new RaceHuman();
                case RaceType.Polymorphs:
                    return null;
                case RaceType.Scorpion:
                    return new RaceScorpion();
                case RaceType.Skeleton:
                    return new RaceSkeleton();
                case RaceType.Slime:
                    return new RaceSlime();
                case RaceType.Spider:
                    return new RaceSpider();
                case RaceType.Wolf:
                    return new RaceWolf();
                case RaceType.Worm:
                    return new RaceWorm();
                default:
                    throw new ArgumentOutOfRangeException(nameof(race), string.Format("RaceType not accounted for: {0}", race));
            }
        }
        
        public static Race GenerateByType(string raceName) {
            // Matching ignores case and accepts singular or plural forms. "deer" is used for both,
            // and "polymorphs" only matches the plural. A null name throws from ToLower.
            switch (raceName.ToLower()) {
                case "bandit":
                case "bandits":
                    return new RaceBandit();
                case "bat":
                case "bats":
                    return new RaceBat();
                case "boar":
                case "boars":
                    return new RaceBoar();
                case "crocodon":
                case "crocodons":
                    return new RaceCrocodon();
                case "deer":
                    return new RaceDeer();
                case "ettin":
                case "ettins":
                    return new RaceEttin();
                case "fish":
                    return null;
                case "fox":
                case "foxes":
                    return new RaceFox();
                case "gargoyle":
                case "gargoyles":
                    return new RaceGargoyle();
                case "goblin":
                case "goblins":
                    return new RaceGoblin();
                case "hare":
                case "hares":
                    return new RaceHare();
                case "hawk":
                case "hawks":
                    return new RaceHawk();
                case "human":
                case "humans":
                    return new RaceHuman();
                case "polymorphs":
                    return null;
                case "scorpion":
                case "scorpions":
                    return new RaceScorpion();
                case "skeleton":
                case "skeletons":
                    return new RaceSkeleton();
                case "slime":
                case "slimes":
                    return new RaceSlime();
                case "spider":
                case "spiders":
                    return new RaceSpider();
                case "wolf":
                case "wolves":
                    return new RaceWolf();
                case "worm":
                case "worms":
                    return new RaceWorm();
                default:
                    throw new ArgumentOutOfRangeException(nameof(raceName), "Race not accounted for: " + raceName);
            }
        }

        public static Race GetRandomRaceFromList(System.Random random, List<Race> options) {
            // Returns null for a null or empty list. Chained callers such as ChooseSecondaryRace
            // pass that null on.
            if (options == null || options.Count == 0) return null;

            var weights = new List<float>();

            // The weights line up with options by index, so the two lists must stay the same
            // length and order.
            foreach (var r in options) {
                weights.Add(r.populationMultiplier);
            }
            
            return utility.ChooseWeightedCustom(random, options, weights);
        }

        public static Race GetRandomInWorld(System.Random random) {
            return GetRandomRaceFromList(random, Game.Instance.world.races.Values.ToList());
        }

        public static Race GetRandomPrimaryMonsterInWorld(System.Random random) {
            return GetRandomRaceFromList(random, Game.Instance.world.MonsterPrimaryRaces);
        }

        public virtual string GetPrisonerHandlingDescription(Character c) {
            return string.Format("What are {0} doing capturing prisoners?", namePlural);
        }

        public override string ToString() {
            return namePlural;
        }
        
        public virtual string Slang() {
            return "";
        }
        
        public virtual string SlangPlural() {
            return "";
        }

        public virtual string GetBasicBattleFamilyGuid() {
            return "family_" + namePlural.ToLower();
        }

   
        public virtual void RecruitChieftain(System.Random random, Lair lair) {
        }

        /// <summary>
        /// Returns true if this location is habitable for the given race.  Used for spawning of lairs.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public bool CanInhabitLocation(Location location) {
            // Either a matching base environment or any one matching feature is enough. Preference
            // is not considered here.
            var environment = location.Environment.environment;
            var features    = location.features;

            if (inhabitableEnvironmentTypes.Contains(environment)) {
                return true;
            }

            if (inhabitableFeatures.ContainsAny(features)) {
                return true;
            }

            return false;

        }
        
        /// <summary>
        /// Returns true if a race prefers this location.  Certain
        /// races may prefer certain locations.  This is for when you have 20 location choices to place a lair and you need to
        /// decide which ones each race prefers... </summary>
        public bool DoesPreferToInhabitLocation(Location location) {
            return preferredLocationFeatures.ContainsAny(location.environmentalTags);
        }

  
        /// <summary>
        /// Calculates the population state of the race as a territory radius.
        /// </summary>
        public int CalculateTerritoryRadius(float population) {
            // The radius grows linearly, is capped at territoryRadiusMax, and the cast then
            // truncates. For example, base 2, gain 3 and population 1.5 give 6.5, which becomes 6
            // if the max is 8.
            return (int) Mathf.Min(this.territoryRadiusBase + population * this.territoryRadiusGain, this.territoryRadiusMax);
        }
        
        public int GetOverworldPatrolBudget() {
            // Overworld patrols take 40 to 60 percent of the way from min to max budget. For
            // example, 300 and 1000 at 0.5 give 650.
            return (int) utility.Lerp((float) this.minLairBudget, (float) this.maxLairBudget, utility.RandomRangePrecision(0.4f, 0.6f, 100));
        }
        
        public int GetDungeonPatrolBudget() {
            // Dungeon patrols use the 60 to 80 percent band, which sits above overworld and below
            // boss.
            return (int) utility.Lerp((float) this.minLairBudget, (float) this.maxLairBudget, utility.RandomRangePrecision(0.6f, 0.8f, 100));
        }
        
        public int GetBossPatrolBudget() {
            // Boss patrols use the top band, 80 to 100 percent, so they can reach maxLairBudget.
            return (int) utility.Lerp((float) this.minLairBudget, (float) this.maxLairBudget, utility.RandomRangePrecision(0.8f, 1f, 100));
        }

        public Race ChooseSecondaryRace(System.Random random) {
            // Returns null when no secondary type has a positive populationMultiplier.
            return GetRandomRaceFromList(random, GetSecondaryRaceOptions());
        }

        public List<Race> GetSecondaryRaceOptions() {
            var options = new List<Race>();
            
            foreach (var o in GetSecondaryRaceTypes()) {
                // Uses the game's shared race instance, so its saved populationMultiplier applies
                // here.
                var r = Game.Instance.GetRace(o);
                if (r.populationMultiplier > 0) options.Add(r);
            }

            return options;
        }

        /// <summary>
        /// By default a race draws no allies. Subclasses list the types they draw.
        /// </summary>
        protected virtual List<RaceType> GetSecondaryRaceTypes() {
            return new List<RaceType>();
        }

        /// <summary>
        /// Generates a name for a character.  This character should have a gender already decided.
        /// </summary>
        /// <returns></returns>
        public virtual string GetCharacterFirstName(System.Random random, bool isMale) {
            // Reached only when a subclass does not override it. The error is logged and a
            // placeholder name is returned so generation can carry on.
            DLogger.Error(626, string.Format("No race names set for gender {0} of race {1}.", isMale ? "Male" : "Female", this), ErrorSeverity.Error, ProcessTag.world, ProcessTag.generation);
            return "Unknown";
        }

        public string GetCharacterFirstNameMale(System.Random random) {
            return GetCharacterFirstName(random, true);
        }
        
        public string GetCharacterFirstNameFemale(System.Random random) {
            return GetCharacterFirstName(random, false);
        }

        /// <summary>
        /// What this race drops when slaughtered!
        /// </summary>
        /// <returns></returns>
        public virtual Item MeatType() {
            // Default drop for races that do not override this.
            return new MeatBear();
        }
        
        #region "Speech and Text"
        
        public virtual List<string> GetSpeechStartCombat() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechStartCombatAlreadyEncountered() {
            return new List<string>();
        }
        
        public virtual List<string> GetSpeechStartTurn() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechAttack() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechDealDamageSuccess() {
            return new List<string>();
        }
        
        public virtual List<string> GetSpeechDealDamageFail() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechTakeDamage() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechDodge() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechEnemyAllyRan() {
            return new List<string>();           
        }

        public virtual List<string> GetSpeechEnemyAllyDied() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechEnemyDied() {
            return new List<string>();
        }

        public virtual List<string> GetSpeechPlayerCompanionRan() {
            return new List<string>();          
        }

        public virtual List<string> GetSpeechPlayerCompanionDied() {
            return new List<string>();                   
        }
        
        public virtual List<string> GetSpeechEnemyIsRunning() {
            return new List<string>();          
        }

        public virtual List<string> GetSpeechOnLastEnemy() {
            return new List<string>();          
        }

        
        #endregion
        
        #region "Serialization"
        
        public virtual ulong CreateDataRow() {
            // A race already written in this save returns its existing id. This stops a shared
            // instance from being stored twice.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this]; 
            
            var row = new RaceDataRow();
            // The row is registered first, then filled. Only populationMultiplier is stored, and
            // everything else comes back from the data file on load.
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseRaceRow(this);
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row) { }

        public class RaceDataRow : BaseDataRow {
            public float populationMultiplier;

            public RaceDataRow() {
                // Every row takes a fresh id when it is constructed.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(RaceDataRow).ToString();
            }

            public override ISaveable Extract() {
                // Building a new Race reloads its data file. The save then overrides only
                // populationMultiplier.
                var race = new Race();
                SetBaseRace(race);
                return race;
            }
            
            public void SetBaseRaceRow(Race race) {
                populationMultiplier = race.populationMultiplier;
            }

            public void SetBaseRace(Race race) {
                race.populationMultiplier = populationMultiplier;
            }
        }

        #endregion
    }
}
