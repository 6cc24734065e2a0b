/*
 * Models one person in the simulated world and most of what happens to it. Name, birth, gender,
 * family, job, wealth and household are facts read and written through this.Get, Set and Has,
 * while hit points, hunger, relationships, followers, creatures, commitments and verb usage are
 * fields. Stats are created on first use by GetStats, and total stat values combine the stats
 * manager with every buff manager gathered from equipment, traits, owned creatures and the mount.
 * Social contact runs through Interact and UpdateRelationship, and damage runs through the HP
 * setter and ProcessDeath, which can call Die to record the death, fail quests and hand job,
 * commitments and home to an heir. The static factories call Init before setting gender, birth,
 * expiration and names, and the nested DataRow saves references as ids that FillReference resolves
 * in a second pass.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Archmage.Bard;
using Archmage.Bard.Shared;
using Archmage.ChunkyMageTower;
using Archmage.Creatures;
using Archmage.NPCs;
using Archmage.Services;
using Archmage.Stats;
using Archmage.TimelineSystem;
using Archmage.UI;
using Defiance;
using UnityEngine;
using Archmage.BuffSystem;
using Archmage.DataStructure;
using UnityEngine.Events;
using Defiance.SaveSystem;
using Debug = UnityEngine.Debug;
using Random = System.Random;

namespace Archmage
{
    /// <summary>
    /// Characters are the least complex objects that an Agent can possess.
    /// Therefore they hold the most variables.
    /// Characters can be possessed by Agents.
    /// </summary>
    public class Character : IBuffable, ISimulatable, IFactable, ISaveable, ITextGenContext, ITraveler, ICullable
    {
        [DesignAttribute]
        public static int defaultChanceOfInjury = 2;
        [DesignAttribute]
        public static int colossalChanceOfInjury = 12;
        /// <summary>
        /// Number of in-game days that earns one job skill level in UpdateJobExperience; it
        /// defaults to the length of a month, so shorter visits add nothing.
        /// </summary>
        [DesignAttribute] protected int JobExperienceUpdateInterval = WorldDate.daysPerMonth;
        /// <summary>
        /// Design tuning values; the job modifiers and the weather comment chance are not read by
        /// the code in this class.
        /// </summary>
        [DesignAttribute] protected float HardWorkerJobModifier = 1.2f;
        [DesignAttribute] protected float LazyJobModifier = -0.5f;
        [DesignAttribute] protected int WeatherCommentChance = 33;
        /// <summary>
        /// Bounds in days for the random delay chosen by SetQuestCooldown, which clamps the minimum
        /// to zero and lifts the maximum to the minimum if it is lower.
        /// </summary>
        [DesignAttribute] protected int MinDaysForQuestCooldown = 1;
        [DesignAttribute] protected int MaxDaysForQuestCooldown = 7;

        /// <summary>
        /// Shortcut to the stats manager's own buff manager. Reading it calls GetStats, so the
        /// first read creates the stats manager and rolls the stats if none exist yet.
        /// </summary>
        [Obsolete] public BuffManager buffs => GetStats().GetBuffManager();

        public string portraitOverride;

        /// <summary>
        /// Assigned from Game.Instance.GetNextId in Init and restored from the saved instanceID, so
        /// references to this character survive a reload.
        /// </summary>
        public ulong id { get; set; }
        /// <summary>
        /// The leader this character currently follows; StartFollowing sets it and StopFollowing
        /// clears it, and Die calls StopFollowing when it is set.
        /// </summary>
        public Character following;
        /// <summary>
        /// Once the game clock passes this date, OnPlayerNearby kills a non-quest character by
        /// natural causes; SetExpiration fills it and AdjustDeathDate shifts it.
        /// </summary>
        public WorldDate expirationDate;
        /// <summary>
        /// Quest characters are exempt from the natural death in OnPlayerNearby and from Suicide.
        /// </summary>
        public bool questNPC;

        public Brain brain;
        public Soul soul;
        private float hunger;
        /// <summary>
        /// Starting at positive infinity keeps IsAlive true until the first write through the HP
        /// property, which clamps the value into 0 to MaxHP.
        /// </summary>
        private float hp = float.PositiveInfinity;

        public TravelComponent traveler;

        /// <summary>
        /// Separate from id; used for keyword lookups in Die and for the rival check in
        /// GetCharacterVerbs.
        /// </summary>
        public int characterId = 0;

        /// <summary>
        /// Explicit location written by the currentLocation setter; it is the only location part
        /// that is saved, as DataRow.currentLocation.
        /// </summary>
        protected Location currentLocationOverride;
        public virtual Location currentLocation {
            // Resolution order: the override (or an open workplace), then null when there is no
            // player, then the timeline node for the current time mapped to a building in the
            // hometown. The setter writes only the override, so assigning null falls back to the
            // computed lookup.
            get {
                var locationOverride = GetCurrentLocationOverride();
                if (locationOverride != null) {
                    return locationOverride;
                }

                if (Game.Instance.player == null) {
                    return null;
                }
                
                var node = Timelines.GetNodeAt(this, Game.Instance.Now);
                if (node == null) {
                    return null;
                }

                return Hometown.GetBuildingAtWhichPersonIsLocated(this, (BuildingType) node.Location);
            }
            set => currentLocationOverride = value;
        }

        public Location GetCurrentLocationOverride()
        {
            // With no explicit override, an employed character is reported at the workplace while
            // it is open; a closed or missing workplace falls through to the null override.
            if (currentLocationOverride == null && HasJob())
            {
                if (Job.workplace?.IsOpen() ?? false)
                {
                    return Job.workplace;
                }
            }

            return currentLocationOverride;
        }

        /// <summary>
        /// The creature currently ridden; its mounted buff manager joins the stat calculation in
        /// GetAllEffectingBuffManagers.
        /// </summary>
        public Creature mountedCreature;
        public virtual Inventory inventory { get; set; }
        public int workers, slaves, apprentices;
        public bool playerKnowsJob;
        public WorldDate dateLastSpokenTo;

        /// <summary>
        /// Null means a quest can be offered at once; otherwise CanOfferQuest waits until the clock
        /// is strictly past this date.
        /// </summary>
        public WorldDate dateCanGiveQuest;
        /// <summary>
        /// ReOfferQuest returns this quest ahead of asking the quest system for a fresh one.
        /// </summary>
        public Quest offeredQuest;
        public int availableQuestIndex;

        public bool tellJokeNow = false;
        /// <summary>
        /// While set, ProcessDeath keeps the character at 1 HP instead of letting it die.
        /// </summary>
        public bool isInDuel = false;

        public bool hasShownDeadPortraitAnimation;
        /// <summary>
        /// Created on demand by GetStats; HasStats and GetAllEffectingBuffManagers test the field
        /// directly so they do not force creation.
        /// </summary>
        private StatsManager statsManager;
        public int portraitVariationId;

        /// <summary>
        /// People this character is searching for; seeing one through See removes it from the list
        /// and forgets the missing-person memory.
        /// </summary>
        public List<Character> peopleLookingFor = new List<Character>();
        /// <summary>
        /// Followers of this character as leader, capped at Constants.maxCompanions by
        /// StartFollowing.
        /// </summary>
        public List<Character> followers = new List<Character>();
        /// <summary>
        /// One entry per known character. Knows is a key lookup here, and MakeNewRelationship uses
        /// Dictionary.Add, which throws on an existing key, so callers check Knows or ContainsKey
        /// first.
        /// </summary>
        public Dictionary<Character, Relationship> relationships = new Dictionary<Character, Relationship>();
        /// <summary>
        /// Cache filled by GetTraitOpinion so each target's opinion is rolled only once.
        /// </summary>
        public Dictionary<Character, TraitOpinion> traitOpinions = new Dictionary<Character, TraitOpinion>();
        public List<Recipe> knownRecipes = new List<Recipe>();

        /// <summary>
        /// A fresh guid per instance; it is saved, and on load an empty saved value is replaced
        /// with a new one.
        /// </summary>
        public string guid = utility.NewGuid();

        /// <summary>
        /// Ongoing obligations checked by ProcessCommitments, totalled by GetNextMonthExpenses and
        /// inherited or ended when the character dies.
        /// </summary>
        public List<Commitment> commitments = new List<Commitment>();
        private Context context;

        /// <summary>
        /// Owned creatures; dead ones are pruned whenever GetCreatures runs TestCreaturesValid.
        /// </summary>
        protected List<Creature> creatures = new List<Creature>();
        public List<KeyValuePair<string, float>> possessions = new List<KeyValuePair<string, float>>();

        /// <summary>
        /// Cleared on the first GetCharacterVerbs call of a new day; it gates verbs that can be
        /// used once per day.
        /// </summary>
        public List<Verb> verbsUsedToday = new List<Verb>();
        /// <summary>
        /// Never cleared in this class; it gates verbs whose repeatability is None for the rest of
        /// the game.
        /// </summary>
        public List<Verb> verbsUsed = new List<Verb>();
        /// <summary>
        /// Replaced in Init by an instance seeded per character; GetCharacterVerbs derives a
        /// System.Random from it for each call.
        /// </summary>
        public SquirrelNoise5.RandomSquirrelNoise verbActionsRNG { get; protected set; } = new SquirrelNoise5.RandomSquirrelNoise();

        /// <summary>
        /// Hours of talk time written into Facts.timeForPlayer when the first conversation of a day
        /// begins.
        /// </summary>
        public static readonly int availableTimeToChat = 3;
        /// <summary>
        /// Static, so every Character shares these verb objects; any state a verb keeps, such as
        /// what VerbFlatter.ComputeDC sets, is shared too. Only these keys can be offered by
        /// GetCharacterVerbs; other Verb values are not listed here.
        /// </summary>
        public static readonly Dictionary<Verb, VerbAction> verbs = new Dictionary<Verb, VerbAction>()
        {
            { Verb.AboutDay, new VerbAskAboutDay()},
            { Verb.Chat, new VerbChat()},
            { Verb.Compliment, new VerbCompliment()},
            { Verb.Insult, new VerbInsult()},
            { Verb.Attack, new VerbAttackRival()},
            { Verb.Flatter, new VerbFlatter()},
            { Verb.Gift, new VerbGift()},
            { Verb.ReasonHere, new VerbAskWhyHere()},
        };

        public int maxPhysicalArmor = 200;
        public int maxMagicArmor = 200;

        [DesignAttribute] public int actionPointsGainedPerRound = 8;
        [DesignAttribute] public int maxActionPoints = 12;

        public enum Verb
        {
            AboutDay,
            Chat,
            Compliment,
            Insult,
            Flatter,
            Gift,
            Attack,
            LocationContextual,
            HappyBirthday,
            GetToKnow,
            Joke,
            InviteActivity,
            CheerUp,
            DeepConversation,
            LocalAreaKnowledge,
            Hug,
            Unburden,
            TeachSkill,
            Borrow,
            LocalNews,
            TellAboutWork,
            WhereIsX,
            WhereCanMakeCoin,
            DirectionsToX,
            Purchase,
            ReasonHere,
            QuestExtension,
            QuestAbandon,
        }

        public enum ContextComments
        {
            SuccessfulBattle,
            VisitMayor,
            CaughtFish,
            BigSpender,
            DrunkInPublic,
        }

        /// <summary>
        /// A name that can be used in many scenarios where the character's name is needed.
        /// </summary>
        public string FirstName => this.Get<string>(Facts.firstName);
        /// <summary>
        /// Read from the immediate family rather than the family of origin.
        /// </summary>
        public string LastName => this.Get<Family>(Facts.familyImmediate).GetFamilyName();

        public string FullName => FirstName + " " + LastName;

        public Family FamilyOfOrigin => this.Get<Family>(Facts.familyOfOrigin);
        public Family FamilyImmediate => this.Get<Family>(Facts.familyImmediate);

        public WorldDate BirthDate => this.Get<WorldDate>(Facts.birth);

        public Context GetOwnerContext()
        {
            return context;
        }

        /// <summary>
        /// Declared async without any await, so it runs to completion synchronously and an awaiting
        /// caller continues at once.
        /// </summary>
        public async Task SetParentContext(Context parentContext) {
            context.parentContext = parentContext;
        }

        /// <summary>
        /// Sets this context's parent, then hangs the inventory and buff manager contexts under
        /// this one. The inventory must already exist, which Init ensures by creating it before
        /// calling here.
        /// </summary>
        public async Task InitializeContextChain(Context parentContext)
        {
            await SetParentContext(parentContext);
            await inventory.InitializeContextChain(context);
            await buffs.InitializeContextChain(context);
        }

        public event Action OnPortraitUpdated;
        public event Action OnNameUpdated;
        public event Action<Creature> OnMountCreature;
        public event Action<Creature> OnUnmountCreature;
        public event Action<PayloadCharacterCreatures> OnRemoveCreature;
        public event Action<PayloadCharacterCreatures> OnAddCreature;
        
        /// <summary>
        /// Receives the signed number of minutes passed to AdjustDeathDate.
        /// </summary>
        public event Action<int> OnAdjustDeathDate;

        public event Action<Weapon> OnChangeWeapon;
        public event Action<Context> OnChangeArmor;
        public event Action<Equipment> OnChangeEquipment;

        /// <summary>
        /// Event payload carrying the character a new relationship was made with.
        /// </summary>
        public struct PayloadOnMakeNewRelationship
        {
            public Character WithCharacter;

            public PayloadOnMakeNewRelationship(Character character)
            {
                this.WithCharacter = character;
            }
        }

        public event Action<PayloadOnMakeNewRelationship> OnMakeNewRelationship;

        public string him => IsMale ? "him" : "her";
        public string Him => IsMale ? "Him" : "Her";
        public string he => IsMale ? "he" : "she";
        public string He => IsMale ? "He" : "She";
        public string his => IsMale ? "his" : "her";
        public string His => IsMale ? "His" : "Her";
        /// <summary>
        /// Falls back to the text "the player" when no first name fact is set.
        /// </summary>
        public string name => FirstName ?? "the player";

        public string wealthBasedHouse => WealthBasedHouseDescription();

        public string badName => "[player.Name]";
        public string goodName => "[player.name]";

        /// <summary>
        /// Reading gives the calendar-year age from GetAge; writing moves the birth date through
        /// Facts.birth.SetByAge.
        /// </summary>
        public int FactAge {
            get => GetAge();
            set => Facts.birth.SetByAge(this, value);
        }

        public bool FactGender
        {
            get => this.Get<GenderData>(Facts.gender).IsMale;
            set => this.Set(Facts.gender, new GenderData(value));
        }

        /// <summary>
        /// Writes the level into the existing Wealth fact rather than replacing the fact.
        /// </summary>
        public WealthLevel FactWealthLevel {
            get => this.Get<Wealth>(Facts.wealth).Level;
            set => this.Get<Wealth>(Facts.wealth).SetLevel(value);
        }

        public JobType FactJob {
            // A missing job fact reads as JobType.None; writing replaces the job with a new one
            // made by Job.Create.
            get => this.Get<Job>(Facts.job)?.JobType ?? JobType.None;
            set => this.Set(Facts.job, Archmage.Job.Create(value));
        }

        /// <summary>
        /// Both accessors go through the existing RivalData fact, so the fact must be present.
        /// </summary>
        public School FactRivalSchool {
            get => this.Get<RivalData>(Facts.rival).school;
            set => this.Get<RivalData>(Facts.rival).school = value;
        }

        public Location FactLastKnownLocation {
            get => this.Get<LastKnownData>(Facts.lastKnown).location;
            set => this.Get<LastKnownData>(Facts.lastKnown).location = value;
        }

        public string NameEx
        {
            get
            {
                // Characters without a hometown are described as being "of the Wilds".
                if (Hometown == null)
                {
                    return FullName + " of the Wilds";
                }

                return FullName + " of " + Hometown.name;
            }
        }

        public bool IsMale => this.Get<GenderData>(Facts.gender).IsMale;
        public bool IsFemale => this.Get<GenderData>(Facts.gender).IsFemale;

        public string Pronoun => IsMale ? "he" : "she";
        public string PronounPossessive => IsMale ? "his" : "her";
        public string PronounObject => IsMale ? "him" : "her";

        public string ManWoman => IsMale ? "man" : "woman";

        public bool IsRightHanded()
        {
            return this.Get<bool>(Facts.handedness);
        }

        public string GenderByAge
        {
            get
            {
                // Buckets the calendar-year age into a phrase; the female and male bands differ
                // above 40, so at age 42 a man reads "man" and a woman "middle-aged woman".
                var age = GetAge();
                if (IsMale)
                {
                    if (age <= 13) return "boy";
                    if (age <= 25) return "young man";
                    if (age <= 45) return "man";
                    if (age <= 60) return "middle-aged man";
                    
                    return "old man";
                }
                if (age <= 13) return "girl";
                if (age <= 25) return "young woman";
                if (age <= 40) return "woman";
                if (age <= 60) return "middle-aged woman";

                return "old woman";
            }
        }

        /// <summary>
        /// Ages come from GetAge, so these bands are whole years: 0 to 2 baby, 3 to 15 child, 16
        /// and up adult and accountable.
        /// </summary>
        public bool IsBaby => GetAge() <= 2;
        public bool IsChild => GetAge() > 2 && GetAge() < 16;
        public bool IsAccountable => GetAge() >= 16;

        public bool IsAdult => GetAge() >= 16;
        /// <summary>
        /// Die sets HP to 0, so IsAlive turns false at once even though HasDied only becomes true
        /// after the clock passes the recorded death date.
        /// </summary>
        public bool IsAlive => HP > 0 && !HasDied();
        /// <summary>
        /// True when a captor lair fact is set and not null; BecomePrisoner sets it.
        /// </summary>
        public bool IsImprisoned => this.Has<Lair>(Facts.captor).AndNot(null);

        public Stats.StatsManager GetStats()
        {
            // Lazy creation: the first call makes a stats manager and rolls this character's stats
            // with the shared random source.
            if (statsManager == null)
            {
                statsManager = StatsManagers.CreateNewStatsManager();
                SetUpStats(statsManager, utility.random);
            }

            return statsManager;
        }

        public bool HasStats()
        {
            return statsManager != null;
        }
        
        public bool HasDied()
        {
            // Strict comparison: a death recorded at the current time does not count until the
            // clock moves on.
            return this.Has<DeathData>(Facts.deathData).And(death => death.date < Game.Instance.Now);
        }

        public WorldDate NextBirthday => this.Get<WorldDate>(Facts.birth).GetNextAnnualOccurrence();
        public WorldDate LastBirthday => this.Get<WorldDate>(Facts.birth).GetPreviousAnnualOccurrence();

        /// <summary>
        /// Characters with no race fact are treated as human.
        /// </summary>
        private RaceType RaceType => this.Has<RaceType>(Facts.raceType) ? this.Get<RaceType>(Facts.raceType) : RaceType.Human;
        public Race Race => Game.Instance.GetRace(RaceType);

        /// <summary>
        /// A character's actual HP.
        /// </summary>
        public virtual float HP
        {
            get => hp;
            // All HP writes, including damage from TakeDamage and healing from Heal, pass through
            // this setter.
            set
            {
                // With the developer lock on, every write to a Player's HP is dropped, damage and
                // healing alike.
                if (DeveloperTools.isLockingCorePlayerStats && this is Player)
                {
                    return;
                }
                
                var origin = hp;
                float max = GetTotalStatValue(Stat.MaxHP);
                // Clamped into 0 to MaxHP, so overheal is cut off and HP never goes negative.
                // Example: hp 25, MaxHP 30, value 40 stores 30 and OnHeal receives 5.
                hp = Mathf.Clamp(value, 0, max);
                var myDelta = hp - origin;
                if (myDelta != 0)
                {
                    // Listeners get the new value truncated to an int, while the stored HP keeps
                    // its fraction.
                    OnHPChanged?.Invoke((int)hp);
                }
                if (myDelta < 0)
                {
                    // The delta is negative here, so OnTakeDamage receives a value such as -7 for
                    // seven points lost.
                    OnTakeDamage?.Invoke((int)myDelta);
                }

                if (myDelta > 0)
                {
                    OnHeal?.Invoke((int) myDelta);
                }
            }
        }

        public float MaxHP => GetTotalStatValue(Stat.MaxHP);

        public Town Hometown
        {
            get => this.Get<Town>(Facts.hometown);
            set => this.Set(Facts.hometown, value);
        }

        public float Wellbeing
        {
            get => this.Get<float>(Facts.wellbeing);
            set
            {
                // Gains are increased by the WellbeingGains stat through ToPercent while losses
                // pass through unchanged; the sum is truncated and clamped to 0 to 100. Example:
                // from 50, setting 53 with a ToPercent result of 0.5 gives 54.5, stored as 54.
                var originalWellbeing = this.Get<float>(Facts.wellbeing);
                var change = value - originalWellbeing;
                if (change > 0)
                {
                    change += change * GetTotalStatValue(Stat.WellbeingGains).ToPercent();
                }
                var newWellbeing = originalWellbeing + change;
                // Truncation toward zero keeps the stored wellbeing a whole number, which the
                // banding in GetWellbeingStatus relies on.
                newWellbeing = (int) newWellbeing;
                newWellbeing = utility.Clamp(newWellbeing, 0f, 100f);
                this.Set(Facts.wellbeing, newWellbeing);
                WellbeingChanged?.Invoke((int) newWellbeing);
            }
        }

        public EquipmentManager EquipmentManager => this.Get<EquipmentManager>(Facts.equipmentManager);

        public event EventHandler HungerHasChanged;
        public event Action<int> OnTakeDamage;
        public event Action<int> OnHeal;
        public event Action<int> OnHPChanged;
        public event Action<int> WellbeingChanged;

        public float Hunger
        {
            get => hunger;
            set
            {
                float originalHunger = hunger;
                hunger = value;
                // Hunger has a floor of zero and no ceiling here; higher values mean better fed,
                // since eating adds to it.
                if (hunger < 0)
                {
                    hunger = 0;
                }
                // The event fires only on an actual change, so clamping an already-zero value
                // raises nothing.
                if (originalHunger != hunger)
                {
                    HungerHasChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Home Home
        {
            get
            {
                // Reading Home asks the hometown to build one if needed, so a plain property read
                // can create a home; the result is the first home that lists this character among
                // its residents, or null.
                Hometown.BuildHomeIfNeeded(this);
                return Hometown.Homes.FirstOrDefault(x => x.residents.Contains(this));
            }
        }

        public Secret Secret => this.Get<Secret>(Facts.secret);

        public Interests Interests => this.Get<Interests>(Facts.interests);

        public List<Joke> KnownJokes => this.Get<List<Joke>>(Facts.jokes);

        public virtual Job Job => this.Get<Job>(Facts.job);

        public Wealth Wealth => this.Get<Wealth>(Facts.wealth);

        /// <summary>
        /// Adults and children need different amounts of foodstuff, which NPCEat uses to size raw
        /// foodstuff portions.
        /// </summary>
        public int NutritionRequirement => IsAdult ? Constants.FoodStuffRequiredPerAdult : Constants.FoodStuffRequiredPerChild;

        public Personality Personality => this.Get<Personality>(Facts.personality);

        public Weapon CurrentWeapon => EquipmentManager?.GetWeapon();

        public string FirstImpression
        {
            get
            {
                // Builds "A <age phrase> is <activity>. <job sentence>." with an exact age up to
                // 19 and a decade word above it.
                string impression;
                string doing = WhatAreYouDoing();

                if (GetAge() <= 19)
                {
                    impression = $"A {GetApproximateAge()} year old {GenderByAge}";
                }
                else
                {
                    impression = $"A {GenderByAge} in {PronounPossessive} {GetApproximateAge()}";
                }

                // The unemployed sentence stays unless a non-null job fact exists.
                string job = $"{Pronoun.Capitalize()} looks unemployed";
                if (this.Has<Job>(Facts.job).AndNot(null).ThenGet(out Job j))
                {
                    // Format arguments are the capitalised pronoun, the job name, the lowercase
                    // pronoun and the article for the job name, picked into one of four templates.
                    job = string.Format(utility.Choose("{0} looks like {3} {1}", "{0} is dressed like {3} {1}", "{0} appears to be {3} {1}", "You gather {2} is {3} {1}"),
                        Pronoun.Capitalize(), j.Name, Pronoun, utility.GetArticle(j.Name));
                }
                    
                impression += $" is {doing}. {job}.";
                return impression;
            }
        }
        
        #region Constructor

        /// <summary>
        /// DO NOT USE! It should only ever been used for serialization purposes.
        /// </summary>
        [ForSerializationOnly]
        public Character()
        {
            // Every character, including ones made by the factories and by DataRow.Extract, gets
            // its own Context here; Wait blocks until the async registration finishes.
            context = new Context(null, "Character");
            context.Set<ValueFunctionMyCharacter>(this).Wait();
        }
        #endregion

        public static Character NewCharacter(Random random, string _firstname, string _lastname, bool _male,
            int age = 0)
        {
            // Init must come first, since it assigns the id and creates brain, inventory, traveler
            // and soul before any fact is written.
            Character character = new Character();
            character.Init(random);
            character.Set(Facts.gender, (GenderData) _male);

            // An age of 0 means born now, so a newborn and a call without an age end up with the
            // same birth date.
            if (age != 0)
            {
                Facts.birth.SetByAge(character, age);
            }
            else
            {
                Facts.birth.Set(character, Game.Instance.Now);
            }

            // Runs after the birth date is set because SetExpiration reads the birth year.
            character.SetExpiration(random);
            character.Set(Facts.firstName, _firstname);
            // The last name is written on the root family that GetRootFamily returns, not on the
            // immediate family itself.
            character.Get<Family>(Facts.familyImmediate).GetRootFamily().Set(Facts.familyName, _lastname);
            // Registration happens last, once the character has its facts.
            Characters.AddNewCharacter(character);
            return character;
        }

        protected virtual void SetExpiration(Random random)
        {
            // Death year is the birth year plus 16, two d10 and three d20; with dice from 1 to
            // their face count that spans 21 to 96 years. Example: rolls 5, 7, 10, 12 and 3 give
            // birth year plus 53.
            this.expirationDate = WorldDate.GetRandomDay(random, this.Get<WorldDate>(Facts.birth).Year + 16 + utility.d10(random) + utility.d10(random) + utility.d20(random) + utility.d20(random) + utility.d20(random));
        }
        
        /// <summary>
        /// Creates a placeholder NPC that can be used for testing or missing extras.
        /// </summary>
        /// <returns></returns>
        public static Character GeneratePlaceholderNPC(Random random)
        {
            // Placeholders are always male and get no name, birth date or hometown here; their
            // expiration year is three d10 and one d20 after the game's start year.
            Character character = new Character();
            character.Init(random);
            character.Set(Facts.gender, (GenderData) true);
            character.expirationDate = WorldDate.GetRandomDay(random, Game.Instance.StartWorldDate.Year + utility.d10(random) + utility.d10(random) + utility.d10(random) + utility.d20(random));
            Characters.AddNewCharacter(character);
            return character;
        }

        public static Character GenerateRandomNPC(Random random, Town town)
        {
            Character character = GenerateRandomNPC(random);
            // The hometown is set after NewCharacter has already registered the character.
            character.Set(Facts.hometown, town);
            return character;
        }

        public static Character GenerateRandomNPC(Random random)
        {
            // Gender is a coin flip and age comes from RandomRange(random, 16, 32), the same
            // recipe GenerateTestNPCs repeats per character.
            bool male = utility.Choose(random, true, false);
            string _firstname = WorldGenerator.names.GenerateFirstName(random, male);
            string _lastname = WorldGenerator.names.GenerateLastName(random);
            int age = utility.RandomRange(random, 16, 32);
            return NewCharacter(random, _firstname, _lastname, male, age);
        }

        public static List<Character> GenerateTestNPCs(Random random, int count = 2)
        {
            List<Character> l = new List<Character>();
            for (int i = 0; i < count; i++)
            {
                bool male = utility.Choose(random, true, false);
                string _firstname = WorldGenerator.names.GenerateFirstName(random, male);
                string _lastname = WorldGenerator.names.GenerateLastName(random);
                int age = utility.RandomRange(random, 16, 32);
                Character d = NewCharacter(random, _firstname, _lastname, male, age);
                l.Add(d);
            }

            return l;
        }

        #region Init

        /// <summary>
        /// Initializes the character once it is created.
        /// </summary>
        public virtual void Init(Random random)
        {
            // Order matters: the id, brain, inventory and traveler must exist before the buffs
            // access below, the milestone and the context chain use them.
            id = Game.Instance.GetNextId();
            this.brain = new Brain(random, this);
            this.inventory = new InventoryCharacter(this);
            this.traveler = new TravelComponent(this);

            // Reading buffs forces GetStats to create and roll the stats manager, then points that
            // buff manager back at this character.
            this.buffs.character = this;

            // Starting hunger is 20 plus utility.Random(random, 70).
            Hunger = 20 + utility.Random(random, 70);
            
            this.AddMilestone(new MilestoneBirthday(this));
            CreateSoul();

            // Seeded from a string that includes the guid, so each character gets its own
            // reproducible verb ordering.
            verbActionsRNG = new SquirrelNoise5.RandomSquirrelNoise(FullName + "_" + guid + "_VerbActions");

            // Context chaining needs the game's owner context and is skipped when no game exists;
            // Wait blocks on the async chain.
            if (Game.Instance != null) {
                InitializeContextChain(Game.Instance.ownerContext).Wait();
            }
        }

        protected virtual void CreateSoul()
        {
            soul = new Soul();
        }

        public void FinalSetup()
        {

        }
        #endregion

        #region Stringables

        public string WhatAreYouDoing()
        {
            // Starts from "doing nothing", becomes "working" at the workplace, and any remembered
            // last action replaces both; the result always begins with "is".
            string doing = "doing nothing";

            Memory mostRecentNode = brain.RetrieveLastThingDone();
            if (IsAtWork())
            {
                doing = "working";
            }

            if (mostRecentNode != null)
            {
                doing = "is " + mostRecentNode.context;
            }
            else
            {
                doing = "is " + doing;
            }
            
            return doing;
        }

        public string GetApproximateAge()
        {
            // Ages up to 19 return their digits; older ages are divided by ten with integer
            // division, so 47 becomes 4 and maps to "fourties".
            string age = "";
            int realAge = GetAge();
            if (realAge > 19)
            {
                realAge /= 10;
                if (realAge <= 2)
                {
                    age = "twenties";
                }
                else if (realAge <= 3)
                {
                    age = "thirties";
                }
                else if (realAge <= 4)
                {
                    age = "fourties";
                }
                else if (realAge <= 5)
                {
                    age = "fifties";
                }
                else if (realAge <= 6)
                {
                    age = "sixties";
                }
                else if (realAge <= 7)
                {
                    age = "seventies";
                }
                else if (realAge <= 8)
                {
                    age = "eighties";
                }
                else if (realAge <= 9)
                {
                    age = "nineties";
                }
            }
            else
            {
                age = realAge.ToString();
            }
            
            return age;
        }

        /// <summary>
        /// Get the Inventories in the order they should be paid from.
        /// </summary>
        /// <param name="preferOnPerson"></param>
        /// <returns></returns>
        public virtual List<Inventory> GetAllInventoriesInPreferredOrder(bool preferOnPerson = true)
        {
            // Payers walk the returned list in order: the personal inventory first when
            // preferOnPerson is true, otherwise after every treasury.
            MageTowers.GetMyTowers();
            var orders = new List<Inventory>();
            orders.AddRange(GetAllTreasuryInventories());
            if (preferOnPerson)
            {
                orders = orders.Prepend(inventory).ToList();
            }
            else
            {
                orders.Add(inventory);
            }

            return orders;
        }

        public virtual List<Inventory> GetAllTreasuryInventories()
        {
            // A plain Character has no treasuries, so every treasury total below is zero unless a
            // subclass overrides this.
            return new List<Inventory>();
        }

        public int GetGoldTotal()
        {
            // Combines the carried gold with every treasury's gold.
            int money = inventory.Gold;
            money += GetGoldInTreasuries();
            return money;
        }

        public int GetGoldInTreasuries()
        {
            int money = 0;

            foreach (Inventory inventory in GetAllTreasuryInventories())
            {
                money += inventory.Gold;
            }

            return money;
        }

        public int GetNetWorthInGold()
        {
            return inventory.GetNetWorthInGold();
        }

        public bool TryPayGoldFromTreasuriesTo(int amount, Inventory targetInventory)
        {
            // All-or-nothing: nothing moves unless the treasuries together hold the full amount,
            // so a false return means no gold changed hands.
            if (GetGoldInTreasuries() < amount)
            {
                return false;
            }

            int amountToPay = amount;
            foreach (Inventory inventory in GetAllTreasuryInventories())
            {
                // Each treasury pays what it can in list order. Example: treasuries holding 30 and
                // 50 paying 60 give 30 then 30, leaving 20 in the second.
                int toPay = Mathf.Min(amountToPay, inventory.Gold);
                inventory.PayGold(toPay, targetInventory);
                amountToPay -= toPay;
                if (amountToPay < 0)
                {
                    DLogger.Error(434, $"Paid more than needed from treasuries. Ended up at {amountToPay} gold remaining from {inventory}", ProcessTag.CharacterMoneyIssues);
                }
                // Stops as soon as the debt is covered so later treasuries are untouched.
                if (amountToPay <= 0)
                {
                    break;
                }
            }

            return true;
        }

        public List<ItemCreature> GetCreaturesAsItems()
        {
            // Reads the field directly, so dead creatures not yet pruned by GetCreatures are
            // included.
            List<ItemCreature> creatureItems = new List<ItemCreature>();
            foreach (Creature creature in creatures)
            {
                creatureItems.Add(new ItemCreature(creature));
            }

            return creatureItems;
        }

        public void UnassignJob()
        {
            // Does nothing without a non-null job, so a second call changes nothing.
            if (this.Has<Job>(Facts.job).AndNot(null))
            {
                Job job = this.Get<Job>(Facts.job);
                // The memory is recorded before the job is cleared, while the job name can still
                // be read.
                brain.Remember(MemoryType.LostJob, this, "I lost my job as " + job.Name, null, job);

                job.OnQuit();
                if (job.workplace != null)
                {
                    // Ownership of the workplace is released only if this character held it, and a
                    // new opening for the same job is posted there.
                    if (job.workplace.Has<Character>(Facts.owner).AndIs(this))
                    {
                        job.workplace.Set(Facts.owner, (Character) null);
                    }
                    job.workplace.Add(Facts.jobOpenings, new JobOpening(job));
                }

                this.Set<Job>(Facts.job, null);
            }
        }

        private void LeaveTown(Town t)
        {
            // Only household members are processed; the character itself is handled only if it is
            // listed among them.
            if (this.Has<Household>(Facts.household).AndNot(null).ThenGet(out Household h))
            {
                foreach (Character c in h.members)
                {
                    c.UnassignJob();
                    t.npcs.Remove(c);
                }
            }
        }

        public int GetReputation()
        {
            // Reputation is the hometown's public opinion of this character, so a hometown is
            // required.
            return Hometown.PublicOpinion(this);
        }

        public string GetReputationName()
        {
            return Relationship.RelationshipScoreInText(GetReputation());
        }

        public string GetTopSkills()
        {
            string s = "";
            // Keeps the three highest stats and formats them with raw values, for example "Cooking
            // (9), Persuasion (7), Fire (5)".
            Dictionary<Stat, int> top =
                GetStats()
                    .OrderByDescending()
                    .Take(3)
                    .ToDictionary(pair => pair.Key, pair => pair.Value);

            int count = 0;
            foreach (Stat key in top.Keys)
            {
                if (count > 0)
                {
                    s += ", ";
                }

                s += $"{key} ({GetStats().GetRawStatValue(key)})";
                ++count;
            }

            return s;
        }

        public void DoBusiness(string item)
        {
            // The relationship effect of a trade follows wellbeing: above Fine it is
            // utility.Random(2), at Fine utility.Random(1), below Fine zero. It goes to Interact
            // with the player as doer and the item in the memory text.
            int text = 0;
            Wellbeing state = GetWellbeingStatus();
            if (state > Archmage.Wellbeing.Fine)
            {
                text = utility.Random(2);
            }

            if (state == Archmage.Wellbeing.Fine)
            {
                text = utility.Random(1);
            }

            if (state < Archmage.Wellbeing.Fine)
            {
                text = 0;
            }

            Interact(MemoryType.Social, "Commerce: " + item,
                Game.Instance.player, text, true);
        }

        public bool IsWillingToTrade()
        {
            // Only an owner standing in their own building can refuse trade; anywhere else,
            // including someone else's building, trade is allowed.
            if (!(this.currentLocation is Building building))
            {
                return true;
            }

            if (building.Owner != this)
            {
                return true;
            }

            return building.CanPlayerTradeHere();
        }

        public string GetTradeRejectionText()
        {
            // The text comes from the building only in the owner-in-own-building case that
            // IsWillingToTrade can reject.
            if (this.currentLocation is Building building && building.Owner == this)
            {
                return building.GetTradeRejectionText();
            }

            DLogger.Error(784, "Trade was rejected for unknown reason, so no NPC line is available.");
            return string.Empty;
        }

        public FactNodeSingle<Character> HasSpouse()
        {
            // The spouse is the parent of the immediate family whose id differs from this
            // character's.
            return this.Has<Family>(Facts.familyImmediate).ThatHave(Facts.parents).Where(parent => parent?.id != id).First();
        }

        public Character Spouse()
        {
            if (!HasSpouse())
            {
                this.Get<Family>(Facts.familyImmediate).GetAll(Facts.parents);
            }

            return HasSpouse().Get();
        }

        public FactNodeSingle<Character> HasFather()
        {
            // The father is the first parent in the family of origin whose gender fact is male.
            return HasParents().Where(parent => parent.Has<GenderData>(Facts.gender).AndIs((GenderData) true)).First();
        }

        public Character Father()
        {
            // When no father exists one is generated, forced male and added to the family of
            // origin, so reading Father can add a new character to the world.
            if (!HasFather())
            {
                Character father = GenerateRandomNPC(utility.random);
                father.Set(Facts.gender, (GenderData) true);
                this.Get<Family>(Facts.familyOfOrigin).Add(Facts.parents, father);
            }

            return HasFather().Get();
        }

        public FactNodeSingle<Character> HasMother()
        {
            return HasParents().Where(parent => parent.Has<GenderData>(Facts.gender).AndIs((GenderData) false)).First();
        }

        public Character Mother()
        {
            // Same as Father: a missing mother is generated, forced female and added to the family
            // of origin.
            if (!HasMother())
            {
                Character mother = GenerateRandomNPC(utility.random);
                mother.Set(Facts.gender, (GenderData) false);
                this.Get<Family>(Facts.familyOfOrigin).Add(Facts.parents, mother);
            }

            return HasMother().Get();
        }

        public FactNodeList<Character> HasParents()
        {
            // Null parent entries are filtered out before callers pick from the list.
            return this.Has<Family>(Facts.familyOfOrigin).ThatHave(Facts.parents)
                .Where(parent => parent != null);
        }

        public FactNodeList<Character> HasChildren()
        {
            return this.Has<Family>(Facts.familyImmediate).ThatHave(Facts.children)
                .Where(child => child != null);
        }

        public FactNodeList<Character> HasSiblings()
        {
            // Siblings are the children of the family of origin other than this character.
            return this.Has<Family>(Facts.familyOfOrigin).ThatHave(Facts.children)
                .Where(child => child?.id != id);
        }

        public FactNodeSingle<Home> HasHome()
        {
            return this.Has<Household>(Facts.household).Access(household => household?.home);
        }

        public bool WithSpouse()
        {
            // False when there is no spouse or no known location; otherwise checks whether the
            // spouse is among the people at the current location.
            if (HasSpouse())
            {
                Location loc = currentLocation;
                if (loc == null)
                {
                    return false;
                }

                return loc.GetAllPeopleHere().Any(npc => npc == Spouse());
            }

            return false;
        }

        public bool WithChildren()
        {
            Location loc = currentLocation;
            if (loc == null)
            {
                return false;
            }
            // Matches anyone present against this character's immediate-family children.
            return loc.GetAllPeopleHere().Any(npc => HasChildren().Contains(npc));
        }

        public string GetFamousLastWords()
        {
            // Builds a pool: spouse lines, lines about one randomly chosen living child, and three
            // generic lines, then picks one at random.
            List<string> words = new List<string>();

            if (HasSpouse())
            {
                Character spouse = Spouse();
                if (spouse.IsAlive)
                {
                    words.Add($"Tell {spouse.FirstName} that I loved {spouse.PronounObject}.");
                }
                else
                {
                    words.Add($"{spouse.FirstName.Capitalize()}? Is that you?");
                }
            }

            if (HasChildren().Where(child => child.IsAlive).ThenGet(out List<Character> children))
            {
                Character child = children.ChooseOne();
                words.Add($"Tell {child.FirstName} that I loved {child.PronounObject}.");
                words.Add($"Keep an eye on {child.FirstName} for me. You're {child.PronounPossessive} only hope.");
            }

            words.Add("No! I had so much more I wanted to do.");
            words.Add("Avenge me or so help me...");
            words.Add("I suppose it was bound to happen eventually.");

            return words.ChooseOne();
        }

        public string GetHungerStatus()
        {
            // Bands are tested from the lowest threshold up, so the first fit wins and anything
            // above StuffedThreshold reads "Stuffed".
            if (Hunger <= Constants.StarvingThreshold)
            {
                return "Starving";
            }
            else if (Hunger <= Constants.HungryThreshold)
            {
                return "Hungry";
            }
            else if (Hunger <= Constants.StuffedThreshold)
            {
                return "Full";
            }
            else return "Stuffed";
        }

        public void EquipBestEquipment()
        {
            // Keeps, per slot, the immediate inventory item with the highest gold value and then
            // equips each winner. Equal values keep the earlier item because the comparison is
            // strict, and slots with no candidate are left as they are.
            var items = inventory.GetAllImmediateItemReferences();
            var equipment = new Dictionary<Slot, Equipment>();
            List<Slot> bestSlots = new List<Slot>
            {
                Slot.Head,
                Slot.Neck,
                Slot.Weapon,
                Slot.Ring,
                Slot.Body,
                Slot.Feet,
            };
            foreach (var item in items)
            {
                if (item is Equipment e)
                {
                    var slot = e.slot;
                    equipment.TryGetValue(slot, out Equipment currEquipment);
                    var newGoldValue = e.GetGoldValue();
                    var currGoldValue = currEquipment?.GetGoldValue() ?? 0;
                    if (newGoldValue > currGoldValue)
                    {
                        equipment[slot] = e;
                    }
                }
            }

            foreach (var (slot, e) in equipment)
            {
                var currentEquipment = e;
                EquipmentManager.Equip(currentEquipment);
            }
        }

        public void OnEquip(Equipment equipment)
        {
            // Each buff the equipment carries is added to this character's own buff manager and
            // removed again in OnUnequip.
            foreach (Buff buff in equipment.buffModifiersAppliedWhenEquiped)
            {
                buffs.AddBuff(buff);
            }

            // Weapon and armor events fire in addition to the general equipment event, which
            // always fires last.
            if (equipment is Weapon weapon)
            {
                OnChangeWeapon?.Invoke(weapon);
            }

            if (equipment is Armor)
            {
                OnChangeArmor?.Invoke(context);
            }

            OnChangeEquipment?.Invoke(equipment);
        }

        public void OnUnequip(Equipment equipment)
        {
            foreach (Buff buff in equipment.buffModifiersAppliedWhenEquiped)
            {
                // Removal passes false as isGenuine, the same flag the public RemoveBuff overloads
                // expose.
                buffs.RemoveBuff(buff, false);
            }

            if (equipment is Weapon)
            {
                // Unequip events pass null, so listeners treat null as an empty slot.
                OnChangeWeapon?.Invoke(null);
            }

            if (equipment is Armor)
            {
                OnChangeArmor?.Invoke(null);
            }

            OnChangeEquipment?.Invoke(null);
        }

        public void Heal(int amount)
        {
            // Adds through the HP setter, which raises OnHeal and already clamps to MaxHP.
            HP += amount;
            if (HP > GetTotalStatValue(Stat.MaxHP))
            {
                HP = GetTotalStatValue(Stat.MaxHP);
            }
        }

        public float TakeDamage(Damage damage, string deathReason = "", MemoryType category = MemoryType.Local, bool inBattle = false)
        {
            // Negative damage is raised to zero so mitigation can never heal.
            if (damage.value < 0)
            {
                damage.value = 0; // Never let Damage Mitigation pass "negative" damage.
            }

            if (damage.value > 0)
            {
                HP -= damage.value;
            }

            // Buff expiry runs with isGenuine true, and ProcessDeath runs even for zero damage.
            // The return is damage.value, not the HP actually lost, so 12 damage at 5 HP returns
            // 12.
            buffs.TryExpireBuffs(true);
            ProcessDeath(deathReason, category);
            return damage.value;
        }

        public void GenerateInjury(string source = "")
        {
            // A global toggle; with injuries disabled no buff is added.
            if (!Constants.EnableInjuries)
            {
                return;
            }
            // The injury is a random buff of the MinorInjury category, tagged with the given
            // source text.
            Buff injury = Buffs.GetRandomOfCategory(BuffCategory.MinorInjury);
            injury.source = source;
            AddBuff(injury);
        }

        /// <summary>
        /// This function checks and handles death of a character.
        /// Must be called anytime hp changes.
        /// </summary>
        public virtual void ProcessDeath(string deathReason, MemoryType category)
        {
            // Handles the case where HP has reached zero; any other value returns without effect.
            if (HP <= 0)
            {
                // We don't want to kill characters under 16 as it is too much developer burden
                if (GetAge() < 16 || isInDuel)
                {
                    HP = 1; // But we can't let them die, so instead we leave them with 1 hp.
                    return;
                }

                // An empty reason is replaced before Die records it in the death data.
                if (deathReason == "")
                {
                    deathReason = "Died of Unknown causes.";
                }

                // The death is dated now and placed at the current location.
                Die(Game.Instance.Now, deathReason, currentLocation, category);
            }
        }

        public bool NeedsMedicalCare()
        {
            // The dead never need care; otherwise a disease buff or any missing HP counts.
            if (IsAlive == false)
            {
                return false;
            }

            if (IsDiseased())
            {
                return true;
            }

            if (HP < GetTotalStatValue(Stat.MaxHP))
            {
                return true;
            }

            return false;
        }

        public bool IsDiseased()
        {
            // Looks only in the character's own buff manager, not equipment or trait managers.
            if (buffs.GetBuffByType(BuffType.Diseased) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True while any MilestonePregnancy is among the character's milestones.
        /// </summary>
        public bool IsPregnant => this.GetMilestones(utility.random).OfType<MilestonePregnancy>().Any();

        public void Sex(Character partner)
        {
            // Only opposite-gender pairs go on, and the female partner is the one who tries to
            // become pregnant; same-gender pairs do nothing.
            if (IsMale != partner.IsMale)
            {
                if (IsFemale)
                {
                    TryBecomePregnant(partner);
                }
                else
                {
                    if (partner.IsFemale)
                    {
                        partner.TryBecomePregnant(this);
                    }
                }
            }
        }

        public void TryBecomePregnant(Character partner)
        {
            if (IsMale)
            {
                DLogger.Error(881, "Tried to make a man pregnant: " + ToString());
                return;
            }

            // Any buff manager on either partner can veto the "Impregnation" action type.
            if (!IsGameActionTypeAvailable("Impregnation") || !partner.IsGameActionTypeAvailable("Impregnation"))
            {
                return;
            }

            if (!IsAccountable || !partner.IsAccountable)
            {
                return;
            }

            // An existing pregnancy blocks a second one.
            if (IsPregnant)
            {
                return;
            }

            float myFertility = GetTotalStatValue(Stat.Fertility);
            float theirFertility = partner.GetTotalStatValue(Stat.Fertility);
            if (myFertility <= 0 || theirFertility <= 0)
            {
                return;
            }

            // The chance passed to Roll is the average of both fertility stats; fertilities 6 and
            // 10 give 8.
            if (utility.Average(myFertility, theirFertility).Roll())
            {
                // Term is 40 weeks plus RandomRange(-3, 3), converted to days with daysPerWeek.
                int weeks = 40 + utility.RandomRange(-3, 3);
                WorldDate dueDate = Game.Instance.Now.AddDays(weeks * WorldDate.daysPerWeek);
                this.AddMilestone(new MilestonePregnancy(dueDate));
            }
        }

        public void GiveBirth(WorldDate dueDate, Character biologicalFather)
        {
            // The baby joins the mother's household and takes the household's last name, with a
            // first name from the father's race.
            Household household = this.Get<Household>(Facts.household);
            bool male = utility.Choose(true, false);
            Character baby = NewCharacter(utility.random,
                biologicalFather.Race.GetCharacterFirstName(utility.random, male), household.lastname, male, 0);
            household.AddMember(baby);

            Character mother = this;
            Character father = biologicalFather;

            // Mother and baby start at relationship strength 1000 each way, father and baby at
            // 500.
            baby.MakeNewRelationship(mother, 1000, RelationshipType.Parent);
            mother.MakeNewRelationship(baby, 1000, RelationshipType.Child);

            mother.brain.Remember(MemoryType.BabyBorn, baby, "Baby " + baby.FullName + " born!");

            if (father != null)
            {
                baby.MakeNewRelationship(father, 500, RelationshipType.Parent);
                father.MakeNewRelationship(baby, 500, RelationshipType.Child);
                father.brain.Remember(MemoryType.BabyBorn, baby, "Baby " + baby.FullName + " born!");
            }

            LoggerEx.Log("Baby {0} born in {1}!", baby.FullName, baby.Hometown.name);
        }

        public Dictionary<Stat, int> SkillsByHighestValue()
        {
            return GetStats().OrderByDescending();
        }

        public void LearnRandomSkillFrom(Character teacher)
        {
            // Picks one of the teacher's stats with ChooseOneWeighted over the list ordered from
            // highest, then raises this character's stat by 1, 2 or 3.
            Stat skill =
                utility.ChooseOneWeighted(teacher.SkillsByHighestValue().Keys
                    .ToList());
            AdjustStat(skill, utility.ChooseWeighted(new int[] {1, 2, 3}));
        }
        
        public virtual void TurnMonth()
        {
            // Only logs a message when the next birthday is at most a month away.
            if ((NextBirthday - Game.Instance.Now).IsLessThanOrEqualTo(1, TimeUnit.Month))
            {
                UnityEngine.Debug.Log(FullName + "'s birthday is coming up. It's shaping up to be quite the spectacle.");
            }
        }

        #endregion
        #region Visits and Experiences

        public void StartNewJob(Random random, Job job)
        {
            // The job fact is written before the job's own SetCharacter and SetupNewJob calls,
            // then a memory and a random feeling about the job are recorded.
            this.Set(Facts.job, job);
            job.SetCharacter(random, this);
            job.SetupNewJob();
            brain.Remember(MemoryType.NewJob, this, "I have a new job as a " + job.Name, null, job);
            brain.feelingAboutJob = utility.Choose(random, "I enjoy it.", "I like it.", "It's alright.",
                "I don't care for it.", "I don't like it.", "I hate it.");
        }

        public void See(Character c)
        {
            // Seeing oneself is ignored.
            if (c == this)
            {
                return;
            }

            // The sighting memory also records who the seen character is following.
            brain.Remember(MemoryType.Sighting, this, $"Saw {c.FullName}", null, null, 0f, c.following);
            ProcessSee(c);
        }

        public void ProcessSee(Character c)
        {
            if (peopleLookingFor.Contains(c))
            {
                StopMissPerson(c);
            }
        }

        public Memory GetLastSeen(Town t, Character person)
        {
            // Asks every NPC of the town for their last sighting of person and keeps the most
            // recent date; null when nobody remembers one. This character is asked only if it is
            // among the town's NPCs.
            Memory lastSeen = null;

            foreach (Character c in t.npcs)
            {
                Memory memory = c.brain.GetLastSeen(person);
                if (memory != null)
                {
                    if (lastSeen == null || memory.date > lastSeen.date)
                    {
                        lastSeen = memory;
                    }
                }
            }

            return lastSeen;
        }

        public void StopMissPerson(Character c, bool success = true)
        {
            // The missing-person memory is forgotten even if the person was not in the search
            // list.
            brain.Forget(MemoryType.MissingPerson, c);
            if (peopleLookingFor.Contains(c))
            {
                peopleLookingFor.Remove(c);
            }
        }

        #endregion

        public bool AreYouInHometown()
        {
            if (Hometown == null)
            {
                return false;
            }

            // Compares the town of the current location with the hometown; an unknown location
            // counts as away.
            if (currentLocation?.GetTownAtLocation() == Hometown)
            {
                return true;
            }

            return false;
        }

        public bool AreYouAroundHome()
        {
            if (AreYouInHometown())
            {
                return true;
            }

            // Besides the hometown itself, any hex adjacent to it counts as around home.
            if (Hometown != null && Hometown.GetAdjacentHexes().FirstOrDefault(x => x == currentLocation) != null)
            {
                return true;
            }

            return false;
        }

        public void GoHome(string reason)
        {
            // Halts the traveler with FullStop; no destination is set here.
            traveler.FullStop();
        }

        public int GetAge()
        {
            // Counts calendar years only, so age rises at the change of year rather than on the
            // birthday: born late in year 10, a character is 20 all through year 30.
            return Game.Instance.Now.Year - this.Get<WorldDate>(Facts.birth).Year;
        }

        public float GetHoursSinceLastBirthday()
        {
            // Hours between the most recent birthday and now.
            return (Game.Instance.Now - LastBirthday).InPartialHours;
        }

        public WorldDate GetWorldDateAtAge(int age)
        {
            // Steps back from now by the age difference in years and then by the hours since the
            // last birthday, landing on the birthday at which the character turned that age; age
            // 16 for a 40-year-old goes back 24 years.
            WorldDate date = Game.Instance.Now;
            var yearsToReduce = GetAge() - age;
            date.SubtractYears(yearsToReduce);
            date.SubtractHours(GetHoursSinceLastBirthday());
            return date;
        }

        public WorldDate GetRandomChildDate()
        {
            // Draws a random hour between the date the character was 3 and an end date based on
            // now, which AddYears(13) adjusts for adults.
            WorldDate date = GetWorldDateAtAge(3);
            WorldDate startDate = Game.Instance.Now;

            if (IsAdult)
            {
                startDate.AddYears(13);
            }

            return WorldDate.GetFromHours(utility.RandomRange(date.PureHours, startDate.PureHours));
        }

        public WorldDate GetRandomAdultDate(Random random)
        {
            // A random hour between the 16th birthday and now.
            WorldDate date = GetWorldDateAtAge(16);
            return WorldDate.GetFromHours(utility.RandomRange(random, date.PureHours, Game.Instance.Now.PureHours));
        }

        public CalendarEvent GetEventKnown()
        {
            // Picks from the hometown calendar's events.
            return GetEventsKnown().ChooseOne();
        }

        public List<CalendarEvent> GetEventsKnown()
        {
            return Hometown?.calendar?.events;
        }

        public void BecomePrisoner(Lair lair)
        {
            // Capture by the same lair a second time only logs a warning and returns.
            if (this.Has<Lair>(Facts.captor).And(captor => captor == lair))
            {
                Debug.LogFormat("WARNING: {0} of {1} has already been captured by {2}. Bug??", FullName, Hometown.name, lair.race.namePlural);
                return;
            }
            // The captor fact, the hostage entry in the lair's dungeon, a memory and the visit all
            // follow in that order.
            this.Set(Facts.captor, lair);
            lair.dungeon.AddHostage(this);
            brain.Remember(MemoryType.Captured, this, "", lair);
            Visit(lair);
        }

        public void BecomeBandit()
        {
            // Delegates to LeaveTown for the hometown, which clears the jobs of household members
            // and removes them from the town's NPC list.
            LeaveTown(Hometown);
        }

        public void Visit(Location destination, bool ignoreProcessing = false)
        {
            // The travel memory is written only when the current location is known.
            if (currentLocation != null)
            {
                brain.Remember(MemoryType.Travel, this, "Travelling " + currentLocation.NameAndPosition + "->" + destination.NameAndPosition);
            }
            // The destination decides what the visit does; the reason text passed is fixed.
            destination.CharacterVisit(utility.random, this, "Going to work");
        }

        public void Leave(Location location)
        {
            location.Leave(this);
        }

        public void OnAddTask(AITask task)
        {
            // Binds the task to this character and its traveler before it runs.
            task.me = this;
            task.traveler = traveler;
        }

        public void OnCompletedAllTasks()
        {
            
        }

        public void OnCull()
        {
            // Both culling and removal leave the current location and drop any patrol entry for
            // this character.
            currentLocation.Leave(this);
            Game.Instance.RemovePatrol(this);
        }

        public void OnRemoved()
        {
            currentLocation.Leave(this);
            Game.Instance.RemovePatrol(this);
        }

        public virtual string GetMapIcon()
        {
            // Employed characters show their job's icon; everyone else uses the citizen icon.
            if (this.Has<Job>(Facts.job).AndNot(null).ThenGet(out Job j))
            {
                return j.Icon;
            }

            return "citizen";
        }

        public virtual float GetMapIconScale()
        {
            return 1.5f;
        }

        #region Relationships

        public void Interact(MemoryType verb, string interaction, Character doer, float relationshipEffect, bool remember = true, int wellbeingEffect = 0, object payload = null)
        {
            // Self-interaction is ignored, and a first interaction creates a neutral relationship
            // before the update.
            if (doer == this)
            {
                return;
            }

            if (!Knows(doer))
            {
                MakeNewRelationship(doer);
            }

            // The doer's mood scales the effect; a Despondent doer gives 0.8, so 20 points become
            // 16 before UpdateRelationship applies trait and town adjustments.
            float wellbeingModifier = doer.WellbeingRelationshipModifier();
            relationshipEffect *= wellbeingModifier;

            // The state is read before the update so the player notice below can compare old and
            // new standing.
            RelationshipState oldState = relationships[doer].GetState();
            UpdateRelationship(doer, relationshipEffect);

            // The conversation window refreshes only when this character is the current primary
            // conversation partner.
            if (SystemConversation.Instance.GetCharacterPrimary() == this)
            {
                WindowConversation.UpdateRelationshipUI(RelationshipWithPlayer(), this, true);
            }

            if (doer is Player player)
            {
                player.AddStar(this);
            }

            if (remember)
            {
                brain.Remember(verb, this, interaction, doer, payload, relationshipEffect, null);
            }

            // Strong effects also move wellbeing by one: -10 or worse costs 1, 20 or more adds 1,
            // on top of the caller's wellbeingEffect.
            if (relationshipEffect <= -10)
            {
                wellbeingEffect -= 1;
            }

            if (relationshipEffect >= 20)
            {
                wellbeingEffect += 1;
            }

            Wellbeing += wellbeingEffect;

            // Notices are shown only when the player is involved and the relationship state moves
            // to a different position in RelationshipStateInOrder.
            if (this is Player || doer is Player)
            {
                RelationshipState newState = relationships[doer].GetState();
                int oldIndex = Relationship.RelationshipStateInOrder.IndexOf(oldState);
                int newIndex = Relationship.RelationshipStateInOrder.IndexOf(newState);
                if (newIndex > oldIndex)
                {
                    Game.Instance.Notice("Relationship improved to " + relationships[doer].AsText(), true);
                }

                if (newIndex < oldIndex)
                {
                    Game.Instance.Notice("Relationship decreased to " + relationships[doer].AsText(), "RelationshipBad");
                }
                
            }
        }

        public void Meet(Character c)
        {
            Meet(utility.random, c);
        }

        public void Meet(Random random, Character c)
        {
            // Already-known characters, and the character itself, are skipped, so repeated
            // meetings change nothing.
            if (Knows(c))
            {
                return;
            }
            float relationshipScore = 0;
            // With the feature toggle off, both sides start at exactly 0.
            if (Constants.FeatureToggles.NewRelationshipModifiers)
            {
                // Babies always start friendly at 10; everyone else starts at RandomRange(-10,
                // 10).
                relationshipScore = this.IsBaby ? 10 : utility.RandomRange(-10, 10);

                // The higher FirstImpression stat of the two is used as the percent chance.
                int fI = (int) GetTotalStatValue(Stat.FirstImpression);
                if (fI < (int) c.GetTotalStatValue(Stat.FirstImpression))
                {
                    fI = (int) c.GetTotalStatValue(Stat.FirstImpression);
                }

                // A negative start is mirrored to positive when d100 is at or under the chance: a
                // start of -6 with a chance of 40 and a roll of 25 becomes +6.
                if (utility.d100() <= fI && relationshipScore < 0)
                {
                    Game.Instance.Notice($"First Impression of {fI} turned meeting friendly!", false);
                    relationshipScore *= -1;
                }

                // Soul compatibility is added after the first-impression flip, so it can still
                // push the score negative.
                relationshipScore += soul.GetSoulCompatability(c.soul);
            }
            
            // Both sides get the same starting score, but only this character stores the memory of
            // the meeting.
            MakeNewRelationship(c, relationshipScore);
            c.MakeNewRelationship(this, relationshipScore);
            brain.Remember(MemoryType.Social, c, "First Impression", null, null, relationshipScore);
        }

        public void MeetSimple(Character c)
        {
            if (Knows(c))
            {
                return;
            }

            // A simpler form of Meet: a fixed 90 percent chance to mirror a negative start, and no
            // stats or soul compatibility.
            float relationshipScore = utility.RandomRange(-10, 10);
            if (this.IsBaby)
            {
                relationshipScore = 10;
            }
            int fI = 90;
            if (utility.d100() <= fI && relationshipScore < 0)
            {
                relationshipScore *= -1;
            }

            MakeNewRelationship(c, relationshipScore);
            c.MakeNewRelationship(this, relationshipScore);
            brain.Remember(MemoryType.Social, c, "First Impression", null, null, relationshipScore);
        }

        public void MakeNewRelationship(Character c, float strength = 0f, RelationshipType type = RelationshipType.Other)
        {
            // Dates the first and last interaction to now; Add throws if the character is already
            // known.
            Relationship relationship = new Relationship();
            relationship.strength = strength;
            relationship.type = type;
            relationship.firstInteraction = Game.Instance.Now;
            relationship.lastInteraction = Game.Instance.Now;
            relationships.Add(c, relationship);

            // A relationship with the player also puts this character on the player's star list.
            if (c is Player player)
            {
                player.stars.Add(this);
            }

            PayloadOnMakeNewRelationship payload = new PayloadOnMakeNewRelationship(c);
            OnMakeNewRelationship?.Invoke(payload);
        }

        public bool Knows(Character c)
        {
            // Everyone counts as knowing themselves.
            if (c == this)
            {
                return true;
            }

            return relationships.ContainsKey(c);
        }

        public bool KnownByPlayer => Game.Instance.player.Knows(this);

        public int RomanceChance()
        {
            // Strength above 25 is divided by 50 and capped at 0.9, then shown as a percent:
            // strength 50 gives 50, strength 100 gives 90 after the cap. Requires an existing
            // relationship with the player.
            float chance = relationships[Game.Instance.player].strength - 25f;
            if (chance < 0)
            {
                chance = 0;
            }

            chance /= 50f;
            if (chance > 0.9f)
            {
                chance = 0.9f;
            }

            return Convert.ToInt32(chance * 100f);
        }

        public Relationship RelationshipWithPlayer()
        {
            // Null when there is no player or no relationship with the player.
            if (Game.Instance.player == null)
            {
                return null;
            }

            if (!Knows(Game.Instance.player))
            {
                return null;
            }

            if (!relationships.ContainsKey(Game.Instance.player))
            {
                return null;
            }

            return relationships[Game.Instance.player];
        }

        public List<Item> GiveJobGift()
        {
            // Only a non-null job yields a gift list; otherwise null.
            if (this.Has<Job>(Facts.job).AndNot(null))
            {
                return Job.GetGift();
            }

            return null;
        }
        #endregion

        public override string ToString()
        {
            // During loading only a fixed label is returned, since facts and inventory may not be
            // restored yet.
            if (ApplicationMaster.isLoading)
            {
                return "Character";
            }

            string firstName = this.GetValueAsString(Facts.firstName);
            string lastName = "NA";
            if (this.Has<Family>(Facts.familyImmediate).ThenGet(out var family))
            {
                lastName = family.GetFamilyName();
            }
            string job = this.GetValueAsString(Facts.job);
            string birth = this.GetValueAsString(Facts.birth);
            string gold = inventory?.Gold.ToString() ?? "NA";
            string lastSeen = (this.GetLastVisited()?.ToString()) ?? "NA";
            // Missing family or gold read as "NA"; the location is appended only when known.
            string info = firstName + " " + lastName + ", " + job + " " + birth + " gold: " + gold + ", LastSeen: " + lastSeen + " ";
            if (currentLocation != null)
            {
                info += string.Format($"{currentLocation.name} {currentLocation.x},{currentLocation.y}");
            }

            return info;
        }
        #region For when I finally die Ugh!

        public virtual void Die(WorldDate timeOfDeath, string reason, Location problemHex = null, MemoryType category = MemoryType.Local)
        {
            // HP is zeroed first so IsAlive is false for everything below.
            HP = 0;
            if (following != null)
            {
                StopFollowing(following);
            }

            // The location is captured before leaving it so the death data and the body use where
            // the death happened.
            Location location = currentLocation;
            location?.Leave(this);

            this.Set(Facts.deathData, new DeathData()
            {
                date = timeOfDeath,
                location = location,
                reason = reason
            });
            
            brain.Remember(MemoryType.Death, this, "Died");
            
            // A known keyword for this name is looked up as a rival first, then as a person, and
            // invalidated if found.
            UI.SubjectPanel.SubjectNoun keyword = Game.Instance.subjectKnowledgeManager.GetKnownKeyword(FullName, SubjectCategory.Rival, characterId);
            if (keyword == null)
            {
                keyword = Game.Instance.subjectKnowledgeManager.GetKnownKeyword(FullName, SubjectCategory.Person, characterId);
            }
            if (keyword != null)
            {
                Game.Instance.subjectKnowledgeManager.InvalidateKeyword(keyword);
            }

            // Quests are failed when this character gave them or appears among their variables;
            // the list is copied before failing so FailQuest can change activeQuests safely during
            // the loop.
            IEnumerable<Quest> activeQuests = QuestSystem.Instance.activeQuests.Where(x =>
            {
                return x.questGiver == this || x.variables.Values.OfType<Character>().Where(y => y == this).FirstOrDefault() != null;
            }).ToList();
            foreach (Quest quest in activeQuests)
            {
                QuestSystem.Instance.FailQuest(quest);                
            }

            // A body item is left in the location's inventory; finding it later triggers
            // DeclareDead through ItemAddedToGround.
            if (location != null)
            {
                Body body = new Body(this);
                location.inventory.Add(body);
            }

            // Only human characters pass on job, commitments and home; other races stop here.
            if (Race.type != RaceType.Human)
            {
                return;
            }
            
            // This section handles inheritances.

            Character heir = GetHeir();

            // With no heir the job is released and every commitment simply ends.
            if (heir == null)
            {
                UnassignJob();
                foreach (var c in commitments)
                {
                    c.End();
                }
                return;
            }

            if (this.Has<Job>(Facts.job).AndNot(null).ThenGet(out Job job))
            {
                // An owned workplace passes to the heir before the job is released, so the job
                // opening posted by UnassignJob goes to a building the heir now owns.
                if (job.workplace != null && job.workplace.Has<Character>(Facts.owner).AndIs(this))
                {
                    job.workplace.AssignOwner(heir);
                }

                this.UnassignJob();
                // The heir is recruited into the job only if the heir already holds a job with a
                // lower income level.
                bool heirBetter = heir.Has<Job>(Facts.job).AndNot(null)
                    .And(heirJob => job.IncomeLevel > heirJob.IncomeLevel);
                if (job.workplace != null)
                {
                    if (heirBetter)
                    {
                        job.workplace.Recruit(job, heir);
                    }
                } 
            }

            // Each commitment decides for itself whether it can pass to the heir.
            foreach (var c in commitments)
            {
                c.TryInherit(this, heir);
            }

            // A home owned by the deceased passes to the heir.
            if (HasHome().ThenGet(out Home h) && h.Owner == this)
            {
                h.Set(Facts.owner, heir);
            }
        }

        protected virtual Character GetHeir()
        {
            // No household or an empty household means no heir; otherwise the spouse comes first,
            // then the first living adult child, else null.
            Household h = this.Get<Household>(Facts.household);
            if (h == null)
            {
                return null;
            }
            if (h.members.IsEmpty())
            {
                return null;
            }

            if (HasSpouse())
            {
                return Spouse();
            }
            else
            {
                List<Character> children = HasChildren().Where(child => child.IsAdult && child.IsAlive).Get();
                if (children.Any())
                {
                    return children.FirstOrDefault();
                }

                return null;
            }
        }

        public virtual void DeclareDead()
        {            
            List<Character> listToMakeGrieve = new List<Character>();
            if (this.Has<Household>(Facts.household).AndNot(null).ThenGet(out Household h))
            {
                // Grief goes to living adult household members other than this character and to
                // living family members; a relative in both lists grieves twice.
                listToMakeGrieve.AddRange(h.members.Where(x => x != this && x.IsAdult && x.IsAlive).ToList());
            }
            listToMakeGrieve.AddRange(GetFamilyMembers());
            foreach (var c in listToMakeGrieve)
            {
                // Family grief lasts 6 to 12 weeks, converted to hours for the Grieving buff.
                int grieveWeeks = utility.RandomRange(6, 12);
                Grieving grieving = new Grieving(c, c.GetRelationName(this), grieveWeeks * WorldDate.hoursPerWeek);
                c.buffs.AddBuff(grieving);
            }

            // Friends outside the family grieve for 3 to 6 weeks.
            foreach (var c in GetFriends())
            {
                if (listToMakeGrieve.Contains(c))
                {
                    continue;
                }
                if (!(relationships[c].strength > 25))
                {
                    continue;
                }

                Grieving grieving = new Grieving(c, c.GetRelationName(this), utility.RandomRange(WorldDate.hoursPerWeek * 3, WorldDate.hoursPerWeek * 6));
                c.buffs.AddBuff(grieving);
            }

            // The household removal and job release happen here, when the death is declared, not
            // in Die.
            h?.RemoveMember(this);
            this.UnassignJob();
        }

        public virtual void Missing(WorldDate timeOfMissing)
        {

        }

        #endregion

        public string GetRelationName(Character otherCharacter, bool capitalize = false)
        {
            if (otherCharacter == this)
            {
                return "";
            }

            // Family titles win; anyone else is called "friend".
            string relationName = GetFamilyRelationName(otherCharacter);

            if (relationName == null)
            {
                relationName = "friend";
            }

            if (capitalize)
            {
                relationName = relationName.Capitalize();
            }

            return relationName;
        }

        public string GetFamilyRelationName(Character otherCharacter)
        {
            // Checks run in a fixed order and later matches overwrite earlier ones, so a sibling
            // match wins over any earlier match; null when no family tie is found.
            string relationName = null;
            if (otherCharacter == this)
            {
                return null;
            }

            if (HasFather().And(father => father == otherCharacter))
            {
                relationName = "father";
            }

            if (HasMother().And(mother => mother == otherCharacter))
            {
                relationName = "mother";
            }

            if (HasSpouse() && Spouse() == otherCharacter)
            {
                if (Spouse().IsMale)
                {
                    relationName = "husband";
                }
                else
                {
                    relationName = "wife";
                }
            }

            Character child = HasChildren().Where(child => child == otherCharacter).GetFirst();

            if (child != null)
            {
                relationName = child.IsMale ? "son" : "daughter";
            }

            Character siblings = HasSiblings().Where(sibling => sibling == otherCharacter).GetFirst();
            if (siblings != null)
            {
                if (siblings.IsMale)
                {
                    relationName = "brother";
                }
                else
                {
                    relationName = "sister";
                }

                // An adopted flag on either sibling adds the "half-" prefix, for example
                // "half-sister".
                if (siblings.Has<bool>(Facts.adopted) || this.Has<bool>(Facts.adopted))
                {
                    relationName = "half-" + relationName;
                }
            }
            
            return relationName;
        }

        public void AddChild(Character baby)
        {
            // Delegates to MeetFamily for the baby.
            MeetFamily(baby);
        }

        public void MeetFamily(Character character)
        {
            // Introduces character, not this one, to each of character's parents and siblings;
            // Meet returns at once for anyone already known or for character itself.
            List<Character> familyMembers = new FamilyMembers(character).WithParents().WithSiblings();
            foreach (var m in familyMembers)
            {
                character.Meet(m);
            }
        }

        public string GreetThePlayer()
        {
            // Greeting text comes from the dynamic greeting provider.
            return Archmage.DynamicDialogue.DynamicGreetingProvider.GetGreeting(this);
        }

        public bool HasChildrenLivingAtHome()
        {
            // Counts any living non-adult household member, not only this character's own
            // children.
            return this.Has<Household>(Facts.household).AndNot(null).And(household =>
            {
                return household.members.Any(member => member.IsAlive && !member.IsAdult);    
            });
        }

        public bool HasJob()
        {
            // A missing job and a job of type None both count as unemployed.
            Job job = Job;
            if (job == null)
            {
                return false;
            }

            if (job.JobType == JobType.None)
            {
                return false;
            }
            return true;
        }

        private string GetChildTalk()
        {
            List<string> thingsKidsLike = new List<string>()
            {
                "cats", "bats", "horses", "goblins", "dogs", "thunder", "lightning", "tea", "pie", "dolls", "rocks",
                "dragons", "cake", "sweets", "vegetables", "to dance", "spiders", "fairies", "children", "babies"
            };

            // A d6 of 1 to 3 uses a template with a random thing kids like; 4 to 6 picks a fixed
            // child question.
            int roll = utility.d6();

            if (roll == 1)
            {
                return $"Do you like {thingsKidsLike.ChooseOne()}?";
            }

            if (roll == 2)
            {
                return $"I don't like {thingsKidsLike.ChooseOne()}.";
            }

            if (roll == 3)
            {
                return $"I like {thingsKidsLike.ChooseOne()}.";
            }

            return utility.Choose("Why do ducks float?", "Did you know the human head weighs 7 pounds?", "Why do we breathe?",
                    "What's above the sky?", "What are clouds made of?", "Why does ice float?",
                    "Would you like some tea?", "How high can you jump?", "Are you fast?", "I know where babies come from.");
        }

        public bool IsSleeping()
        {
            // Depends only on the clock hour, not on the character: awake whenever the hour lies
            // between 9 and 22.
            if (Game.Instance.Now.Hour.Between(9, 22))
            {
                return false;
            }

            return true;
        }

        public bool IsAtWork()
        {
            // True only when a non-null job's workplace is the current location.
            return this.Has<Job>(Facts.job).AndNot(null).And(job => job.workplace == currentLocation);
        }

        public bool IsAtHome()
        {
            return HasHome().And(home => home == currentLocation);
        }

        public bool IsOutdoors()
        {
            // Buildings and dungeons count as indoors; every other location, and no location,
            // counts as outdoors.
            if (this.currentLocation is Building || IsInDungeon())
            {
                return false;
            }

            return true;
        }

        public virtual bool IsInDungeon()
        {
            // The base version looks at the current dungeon and the player's dungeon state rather
            // than this character's.
            if (Dungeons.CurrentDungeon != null && Game.Instance.player.IsInDungeon())
            {
                return true;
            }

            return false;
        }

        public virtual void AutoEat()
        {
        }

        public bool NPCEat(Food food)
        {
            // Raw foodstuff ignores its own nourishment and gives 100 divided by the nutrition
            // requirement with integer division, so a requirement of 3 gives 33.
            int wellbeingEffect = food.wellbeing;
            int nourishment = food.nourishment;
            if (food is Foodstuff)
            {
                nourishment = 100 / this.NutritionRequirement;
            }
            Wellbeing += wellbeingEffect;
            Hunger += nourishment;

            brain.Remember(MemoryType.Eat, this, "Ate " + food.GetName(), null, food, nourishment);

            // The return tells the caller the character is now stuffed and can stop eating.
            if (Hunger >= Constants.StuffedThreshold)
            {
                return true;
            }

            return false;
        }

        public Food PrepareMeal()
        {
            // The character's own inventory is searched first, then the home's; the first food
            // item found is used and removed from wherever it came from.
            bool myInventory = true;
            List<Item> allFood =  this.inventory.GetItemsOfType(typeof(Food));
            if (allFood.Count == 0 && HasHome().ThenGet(out Home h))
            {
                allFood = h.inventory.GetItemsOfType(typeof(Food));
                if (allFood.Count != 0)
                {
                    myInventory = false;
                }
            }
            if (allFood.Count == 0)
            {
                return null;
            }

            Food food = allFood[0] as Food;
            if (myInventory)
            {
                this.inventory.Remove(food);
            }
            else
            {
                HasHome().Get()?.inventory.Remove(food);
            }

            // Raw foodstuff is cooked into a dish chosen by the Cooking stat: below 5 porridge, 5
            // to 7 roasted root vegetables, 8 and above pot pie.
            if (food is Foodstuff)
            {
                int chance = (int) GetTotalStatValue(Stat.Cooking);
                food = new FoodPorridge();
                if (chance >= 5)
                {
                    food = new FoodRoastedRootVegetables();
                }

                if (chance >= 8)
                {
                    food = new FoodPotPie();
                }
            }

            return food;
        }

        public void Drink(Drink c)
        {
            Wellbeing += c.wellbeing;
            int addictiveQuality = c.alcohol;

            // A d100 at or under the alcohol resistance stat cancels the drink's alcohol entirely,
            // though its wellbeing effect has already been applied.
            if (utility.d100() <= GetTotalStatValue(Stat.ResistanceAlcohol))
            {
                addictiveQuality = 0;
                if (this is Player)
                {
                    Game.Instance.Notice("Alcohol Resisted!", true);
                }
            }

            AdjustStat(Stat.BloodAlcohol, addictiveQuality);

            // If the character is already drunk, the alcohol feeds addiction; otherwise a blood
            // alcohol of 6 or more may make them drunk when a d20 rolls under it.
            if (Drunk())
            {
                AdjustStat(Stat.AddictionAlcohol, addictiveQuality);
            } else if (GetTotalStatValue(Stat.BloodAlcohol) >= 6 && utility.d20() < GetTotalStatValue(Stat.BloodAlcohol))
            {
                buffs.AddBuff(new Drunk(this, "Alcohol"));
            }

            buffs.TryExpireBuffs();

            // Above 12 blood alcohol there is a 10 in 20 chance of nausea, which then blocks
            // further eating and drinking through CanEat and CanDrink.
            if (GetTotalStatValue(Stat.BloodAlcohol) > 12 && utility.d20() <= 10)
            {
                buffs.AddBuff(new Nausea(this, "Alcohol"));
            }

            // Any alcohol taken in clears hangover and withdrawal buffs.
            if (addictiveQuality > 0)
            {
                buffs.RemoveBuffByType(BuffType.Hangover);
                buffs.RemoveBuffByType(BuffType.AlcoholWithdrawal);
            }
        }

        public bool StartFollowing(Character leader)
        {
            bool madeFollower = false;
            // Joining is refused when already following this leader or when the leader is at the
            // companion cap; the meetings below still run either way.
            if (!leader.followers.Contains(this) && leader.followers.Count < Constants.maxCompanions)
            {
                leader.followers.Add(this);
                madeFollower = true;
                this.following = leader;
                this.brain.Remember(MemoryType.FollowingStart, this, "", null, null, 0, this.following);
                // A follower without a weapon gets one from the job, or a staff, added to the
                // inventory and equipped.
                if (this.EquipmentManager.GetWeapon() == null)
                {
                    Weapon weapon = this.Get<Job>(Facts.job)?.GenerateWeaponForAdventuring() ??
                                    Weapon.CreateWeapon(utility.random, WeaponType.Staff, 0, false, true);
                    this.inventory.Add(weapon);
                    this.EquipmentManager.Equip(weapon);
                }

                // A follower without armor gets random body armor with a speed value from a d10.
                if (this.EquipmentManager.GetArmor() == null)
                {
                    int armorSpeed = utility.d10();
                    Armor armor = Armor.CreateArmorRandom(utility.random, Slot.Body, armorSpeed);
                    this.inventory.Add(armor);
                    this.EquipmentManager.Equip(armor);
                }
            }

            // Every other follower and this one see and meet each other so they hold memories and
            // relationships of one another.
            foreach (Character c in leader.followers)
            {
                if (c == this)
                {
                    continue;
                }

                // Necessary Meetings to remember encounters and see each other
                c.See(this);
                this.See(c);
                c.Meet(this);
            }

            Meet(leader);

            // The companion list UI is refreshed only for the player's party.
            if (leader is Player)
            {
                Messenger<List<Character>>.Broadcast(Events.UpdateCompanionList, leader.followers);
            }

            return madeFollower;
        }

        public void StopFollowing(Character leader)
        {
            Character follower = this;
            leader.followers.Remove(follower);
            
            follower.following = null;
            // Only living, free followers are sent home; the dead or imprisoned stay where they
            // are.
            if (follower.IsAlive && follower.IsImprisoned == false)
            {
                GoHome("Done following");
            }

            follower.brain.Remember(MemoryType.FollowingStopped, follower, "", null, null, 0, leader);
            if (leader is Player)
            {
                // The companion list is not refreshed during combat.
                if (!Game.IsInCombat)
                {
                    Messenger<List<Character>>.Broadcast(Events.UpdateCompanionList, leader.followers);
                }

                // The player's Follower commitment to this follower ends with the following.
                Commitment c = leader.commitments.FirstOrDefault(c =>
                    c.type == Commitment.Type.Follower && c.to == follower);
                if (c != null)
                {
                    c.End();
                }
            }
        }

        public void ItemAddedToGround(Item i)
        {
            // Players are told about the item; for anyone, seeing a body declares its character
            // dead.
            if (this is Player)
            {
                Game.Instance.Notice(i.GetName() + " is on the ground.");
            }

            if (i is Body)
            {
                SeeBody(i as Body);
            }
        }

        public void SeeBody(Body b)
        {
            // Grief and household removal therefore happen when a body is found, not when Die
            // runs.
            b.character.DeclareDead();
        }

        #region Jokes

        public virtual bool HeardThisJokeBefore(Joke j)
        {
            // Known jokes live in the jokes fact list.
            return KnownJokes.Contains(j);
        }

        public virtual string HearJoke(Joke j, Character teller, SkillTestResult str)
        {
            string text = "";
            int relStrength = 0;
            int wellbeingModifier = 0;

            // The joke counts as heard before any outcome, even a failed telling.
            KnownJokes.Add(j);

            // A critical failure costs 30 relationship points and returns at once.
            if (str.CritFail)
            {
                relStrength = -30;
                text = utility.Choose($"You have offended me, {(teller.IsMale ? "sir" : "madam")}.", "That joke is terrible! Just wretched!");
                text += $"\n{Tag.Relationship(relStrength, true)}.";

                Interact(MemoryType.Joke, "Joke " + j.name, teller, relStrength);

                return text;
            }

            // A plain failure costs 10 relationship points and 2 wellbeing for the teller.
            if (str.Fail)
            {
                relStrength = -10;
                wellbeingModifier = -2;
                text = utility.Choose(
                    "I'm sure it is funny when told by someone more skilled.",
                    "I'm sure it would have been funny had you not bungled it.",
                    "Next time try to save the punch line until the end, it works better that way.",
                    "Perhaps with some practice you can learn how to be funny.");
                text += $"\n{Tag.Relationship(relStrength, true)}. Wellbeing {Tag.GoodBadNumber(wellbeingModifier, false, false)}";
                Interact(MemoryType.Joke, "Joke " + j.name, teller, relStrength);
                
                teller.Wellbeing += wellbeingModifier;
                return text;
            }

            // Even a successful telling falls flat on a d10 of 1, with no relationship change.
            if (utility.d10() == 1)
            {
                relStrength = 0;
                text = utility.Choose("Wait, that's it? Oh.", 
                    $"Hmmm yes, I'm sure some find {j.character1} jokes amusing.", 
                    $"I don't understand why it was a {j.character1}.");
                Interact(MemoryType.Joke, "Joke " + j.name, teller, relStrength);
                return $"{text}";
            }

            // A landed joke gives both sides wellbeing equal to its funniness and three times that
            // in relationship: funniness 4 means +4 wellbeing each and +12 before Interact adjusts
            // it.
            wellbeingModifier = j.funniness;
            relStrength = j.funniness * 3;
            text = utility.Choose("Ha ha ha! Oh that's a good one!",
                    $"Ha! Stop! Please! My sides. The {j.character1} said that! Brilliant!",
                    $"Ha ha ha, it was the {j.character1} the whole time! Ha!");

            text += $"\nRelationship {Tag.GoodBadNumber(relStrength, false, false)}. Wellbeing {Tag.GoodBadNumber(wellbeingModifier, false, false)}";
            Wellbeing += wellbeingModifier;
            teller.Wellbeing += wellbeingModifier;
            Interact(MemoryType.Joke, "Joke " + j.name, teller, relStrength);
            MasterAudioObjectController.PlaySound(IsMale ? "LaughMale" : "LaughFemale");
            return text;
        }

        #endregion

        #region Relationship Text

        public string AngryResponse()
        {
            // Builds a pool from betrayal and suspicion lines when they apply, adds fixed retorts,
            // picks one and may add a threat.
            List<string> choices = new List<string>();


            Betrayal(choices);
            Suspected(choices);
            choices.Add($"Incredulous {InsultEngine.Generate(Game.Instance.player)}!");
            choices.Add(Tag.Narrator($"{Pronoun.Capitalize()} stares coldly at you and says, ") + "\"Leave. Now.");
            choices.Add($"You {InsultEngine.Generate(Game.Instance.player)}!");
            
            return choices.ChooseOne() + UpsetAddendum();
        }

        void Suspected(List<string> choices)
        {
            // Indexes the relationship with the player directly, so this character must already
            // know the player; strength below -100 adds these lines.
            if (relationships[Game.Instance.player].strength < -100)
            {
                choices.Add(
                    $"I long suspected you were a {utility.Choose("vulgar", "crude", "improper", "foul-mouthed", "uncivilized")} {utility.Choose("cur", "vagrant", "failure", "disappointment", "traitor")}!");
                choices.Add("This is why I never liked you.");
            }
        }

        void Betrayal(List<string> choices)
        {
            // Casual friends of the player get betrayal lines.
            if (relationships[Game.Instance.player].IsCasualFriend())
            {
                choices.Add("I thought you were better than this.");
                choices.Add("I was just starting to like you.");
                choices.Add("I trusted you.");
                choices.Add("We were getting on so well.");
                choices.Add("Now you reveal the true fabric of your character.");
                choices.Add("Why do you hurt those who like you?");
                choices.Add("What have I ever done to deserve this?!");
                choices.Add("Is this how you treat your friends?!");
            }
        }

        string UpsetAddendum()
        {
            string append = "";
            // A d20 above 14 adds a threat, six of the twenty faces.
            if (utility.d20() > 14)
            {
                append = utility.Choose(" Out of my sight before I send my friends after you!", " Be gone before I send the guards after you!", " I ought to strike you dead where you stand.");
            }

            return append;
        }

        public void AdjustDeathDate(int minutes)
        {
            if (minutes == 0)
            {
                return;
            }

            // The sign picks the direction and the magnitude is cast to ulong, so -90 subtracts 90
            // minutes from the expiration date.
            if (minutes > 0)
            {
                expirationDate.AddMinutes((ulong)minutes);
            } else if (minutes < 0)
            {
                expirationDate.SubtractMinutes((ulong)(minutes * -1));
            }
            
            OnAdjustDeathDate?.Invoke(minutes);
        }
        
        public string InsultResponse()
        {
            // Same construction as AngryResponse with a different set of fixed lines.
            List<string> choices = new List<string>();
            Betrayal(choices);
            Suspected(choices);
            choices.Add("Well! I never!");
            choices.Add("I was just starting to like you.");
            choices.Add("What have I ever done to deserve this?!");
            choices.Add($"I'll not stand for that!");
            choices.Add($"How dare you! You {InsultEngine.Generate(Game.Instance.player)}");
            choices.Add($"I won't be treated this way!");
            choices.Add($"Heap your abuse upon someone else, I'll have none of it!");
            choices.Add($"Is that the same mouth you kiss your mother with?");
            choices.Add(Tag.Narrator($"{Pronoun.Capitalize()} stares coldly at you and says, ") + "\"Leave. Now.");

            return choices.ChooseOne() + UpsetAddendum();
        }

        public string GenerateResponseAfterServiceWasUsed(Service service)
        {
            StringBuilder myResponse = new StringBuilder();
            // Only the BuyItem template produces a response; other services return an empty
            // string.
            switch (service.template.GetGuid())
            {
                case "BuyItem":
                    myResponse.Append($"{Brain.GetResponse(this.brain.educationLevel, this.brain.mood, Brain.Stimulus.PurchaseActive)}");
                    break;
            }
            
            return myResponse.ToString();
        }

        #endregion

        #region Gifts

        public bool IsBirthday()
        {
            WorldDate dob = this.Get<WorldDate>(Facts.birth);
            WorldDate now = Game.Instance.Now;
            // Compares month and day only, so the birth year plays no part.
            return dob.Month == now.Month && dob.Day == now.Day;
        }

        public int CalculateMaxGiftSize(Character giver)
        {
            // A quarter of the strength, squared, plus 50: strength 40 gives 10 squared plus 50,
            // so 150.
            float c = relationships[giver].strength / 4f;
            return (int) ((c * c) + 50);
        }

        public bool EvenPossible(Stat skill, int required)
        {
            // A check counts as possible when the total stat is within 20 of the requirement: 35
            // required needs at least 15.
            return GetTotalStatValue(skill) >= required - 20;
        }
        
        public SkillTestResult SkillCheck(Stat skill, float difficulty, float modifier, bool suppressSkillUp = false)
        {
            // Rolls a d20 here; the other overload takes a fixed roll so callers can replay or
            // force a result.
            return SkillCheck(skill, difficulty, modifier, utility.d20(), suppressSkillUp);
        }

        public SkillTestResult SkillCheck(Stat skill, float difficulty, float modifier, int d20Value, bool suppressSkillUp = false)
        {
            SkillCheck check = new SkillCheck(skill, difficulty, modifier, suppressSkillUp);
            return check.Perform(this, d20Value);
        }
        
        #endregion

        #region Skills

        public void SetStat(Stat stat, float value)
        {
            // The value is truncated to an int, so 7.9 stores 7.
            GetStats().SetStat(stat, (int) value);
        }

        public void AdjustStat(Stat stat, float amount)
        {
            // Amounts are truncated the same way, so adjustments under 1 in size change nothing.
            GetStats().AdjustStat(stat, (int) amount);
        }

        public float GetTotalSchoolStatValue(School school)
        {
            // Maps the school to its stat and includes every buff manager that affects the
            // character.
            return GetStats().GetTotalStatValue(Game.GetStatFromSchool(school), GetAllEffectingBuffManagers());
        }

        public float GetTotalStatValue(Stat skill)
        {
            return GetStats().GetTotalStatValue(skill, GetAllEffectingBuffManagers());
        }

        public float GetRawStatValue(Stat stat)
        {
            return GetStats().GetRawStatValue(stat);
        }

        public bool IsGameActionTypeAvailable(string type)
        {
            // Any one buff manager can veto the action type.
            foreach (BuffManager buffManager in GetAllEffectingBuffManagers())
            {
                if (!buffManager.IsGameActionTypeAvailable(type))
                {
                    return false;
                }
            }

            return true;
        }

        //Returns the school of magic that the character is best at.
        public School MainSpellSchool()
        {
            // Arcane is the default when no school stat is above 0; the strict comparison keeps
            // the earlier school on ties.
            School school = School.Arcane;
            float bestValue = 0;

            foreach (School s in Spell.GetSpellSchools())
            {
                float value = GetTotalStatValue(Game.GetStatFromSchool(s));
                if (value > bestValue)
                {
                    bestValue = value;
                    school = s;
                }
            }

            return school;
        }

        /// <summary>
        /// Gives a success chance as a percent chance.
        /// </summary>
        public int ChanceOfSuccess(Stat skill, float difficulty, float modifier = 0)
        {
            // The result is difficulty minus modifier, skill and 21; zero or more gives 0,
            // otherwise the magnitude capped at 19 times 5. Difficulty 15, skill 5, modifier 0
            // gives -11 and 55 percent; the cap makes 95 the highest chance.
            float skillValue = GetTotalStatValue(skill);

            float result = difficulty - modifier - skillValue - 21f;
            if (result >= 0)
            {
                return 0;
            }
            
            result = Math.Abs(result);
            if (result > 19)
            {
                result = 19;
            }

            return (int)(result * 5);
        }

        public void ShowCardLearnedSkill(Stat skill, float newValue, string title = "Insight Discovered!", string cardText = null)
        {
            if (cardText == null)
            {
                // Without custom text the card shows the spaced stat name in color and the new
                // value truncated.
                cardText = $"{("<color=#004655>" + skill.ToSpacedString() + "</color>")} improved to {(int) newValue}";
            }
            EventCardManager.QueueEventCard(new EventCardData(title, EventCardManager.SkillImage(skill), cardText, EventCardAction.None));
        }

        #endregion

        #region Misc Methods

        public void ProcessBloodAlcohol()
        {
            // Withdrawal can start only when sober, addicted at or above the base threshold,
            // passing a d100 against the addiction value, and not already in withdrawal.
            if (GetTotalStatValue(Stat.BloodAlcohol) <= 0 &&
                GetTotalStatValue(Stat.AddictionAlcohol) >= Constants.baseAddictionAlcoholWithdrawal &&
                utility.d100() <= GetTotalStatValue(Stat.AddictionAlcohol) &&
                !buffs.IsBuffActive(BuffType.AlcoholWithdrawal))
            {
                buffs.AddBuff(new BuffAlcoholWithdrawal(this, "Alcohol"));
            }

            // Blood alcohol falls by 2 per call, 3 for female characters.
            if (GetTotalStatValue(Stat.BloodAlcohol) > 0)
            {
                AdjustStat(Stat.BloodAlcohol, -2);
                if (IsFemale)
                {
                    AdjustStat(Stat.BloodAlcohol, -1);
                }
            }
        }

        public void LearnRecipe(Recipe newRecipe)
        {
            // Duplicates are ignored.
            if (!knownRecipes.Contains(newRecipe))
            {
                knownRecipes.Add(newRecipe);
                LoggerEx.Log($"Learned {newRecipe.name}");
            }
        }

        public bool Drunk()
        {
            // Looks only in the character's own buff manager.
            if (buffs.GetBuffByType(BuffType.Drunk) != null)
            {
                return true;
            }

            return false;
        }

        public bool CanEat(Food food)
        {
            // Nausea or food whose nourishment exceeds HungerMaxThreshold is refused regardless of
            // current hunger.
            if (buffs.IsBuffActive(BuffType.Nausea) || food.nourishment > Constants.HungerMaxThreshold)
            {
                return false;
            }

            return true;
        }

        public bool CanDrink()
        {
            if (buffs.IsBuffActive(BuffType.Nausea))
            {
                return false;
            }

            return true;
        }

        public void DropInventoryToGround()
        {
            // Everything carried moves into the current location's inventory.
            currentLocation.inventory.Add(inventory.TakeAllItems());
        }

        public void BreakWeapon()
        {
            Weapon w = EquipmentManager.GetWeapon();
            // Fists and weapons with a quality never break.
            if (w.id == "FISTS" || w.HasQuality)
            {
                return;
            }
            EquipmentManager.Unequip(w);
            inventory.Remove(w);
            if (this is Player)
            {
                Game.Instance.Notice(w.GetName() + " breaks!", true);
            }
        }

        /// <summary>
        /// Unequips like <c>BreakWeapon</c> except the weapon will not break.
        /// </summary>
        /// <param name="w"></param>
        public void UnEquipWeapon(Weapon w)
        {
            // The weapon stays in the inventory; only the slot is cleared.
            EquipmentManager.Unequip(w);
        }

        public void UnequipedArmor()
        {
            // Raises the armor event with this character's context, as OnEquip does.
            OnChangeArmor?.Invoke(context);
        }

        public string JobDescription
        {
            get
            {
                // A job name wins; an unemployed woman with non-adult children is described as a
                // mother, for example "mother of 2"; anyone else is a citizen.
                if (HasJob())
                {
                    return this.Get<Job>(Facts.job).Name;
                }
                else if (IsFemale)
                {
                    List<Character> kids = HasChildren().Where(child => !child.IsAdult).Get();
                    if (kids.Any())
                    {
                        if (kids.Count == 1)
                        {
                            return "mother";
                        }
                        else if(kids.Count > 1)
                        {
                            return $"mother of {kids.Count}";
                        }
                    }
                }

                return "citizen";
            }
        }

        public List<Character> GetFamilyMembers()
        {
            // Living parents, children and siblings.
            return (List<Character>)(new FamilyMembers(this).WithParents().WithChildren().WithSiblings()
                .Where(x => x.IsAlive));
        }

        public List<Character> GetFriends()
        {
            // Friends are relationships above 75, strongest first, excluding the spouse and the
            // dead.
            List<Character> friends = relationships
                .OrderByDescending(kp => kp.Value.strength)
                .Where(kp => kp.Value.strength > 75f)
                .Select(kp => kp.Key)
                .ToList();

            if (HasSpouse())
            {
                friends.Remove(Spouse());
            }

            friends.RemoveAll(x => !x.IsAlive);
            
            return friends;
        }

        /// <summary>
        /// Returns NULL if they don't have friends who care about them.
        /// </summary>
        public Character GetFriendWhoCaresAboutMe()
        {
            // Returns the strongest friend, since GetFriends sorts by strength descending.
            List<Character> friends = GetFriends();
            if (friends.Count == 0)
            {
                return null;
            }

            return friends[0];
        }

        public Wellbeing GetWellbeingStatus()
        {
            // Maps whole-number wellbeing into bands of five, with a wide Fine band from 35 to 69;
            // 72 reads Content and 100 Joyful.
            if (Wellbeing <= 4)
            {
                return Archmage.Wellbeing.Depressed;
            }
            if (Wellbeing.Between(5, 9))
            {
                return Archmage.Wellbeing.Miserable;
            }
            if (Wellbeing.Between(10, 14))
            {
                return Archmage.Wellbeing.Despondent;
            }
            if (Wellbeing.Between(15, 19))
            {
                return Archmage.Wellbeing.Gloomy;
            }
            if (Wellbeing.Between(20, 24))
            {
                return Archmage.Wellbeing.Sad;
            }
            if (Wellbeing.Between(25, 29))
            {
                return Archmage.Wellbeing.Bad;
            }
            if (Wellbeing.Between(30, 34))
            {
                return Archmage.Wellbeing.Unhappy;
            }
            if (Wellbeing.Between(35, 69))
            {
                return Archmage.Wellbeing.Fine;
            }
            if (Wellbeing.Between(70, 74))
            {
                return Archmage.Wellbeing.Content;
            }
            if (Wellbeing.Between(75, 79))
            {
                return Archmage.Wellbeing.Happy;
            }
            if (Wellbeing.Between(80, 84))
            {
                return Archmage.Wellbeing.Good;
            }
            if (Wellbeing.Between(85, 89))
            {
                return Archmage.Wellbeing.Great;
            }
            if (Wellbeing.Between(90, 94))
            {
                return Archmage.Wellbeing.Delight;
            }
            if (Wellbeing.Between(95, 99))
            {
                return Archmage.Wellbeing.Elation;
            }
            if (Wellbeing >= 100)
            {
                return Archmage.Wellbeing.Joyful;
            }

            return Archmage.Wellbeing.Fine;
        }

        public float WellbeingRelationshipModifier()
        {
            // Depends on the Wellbeing enum rising with mood. Later checks overwrite earlier ones,
            // so each state gets the factor of the last band it falls in: Despondent or lower
            // gives 0.8, Delight or higher 1.2.
            Wellbeing state = GetWellbeingStatus();
            float offset = 1f;
            if (state <= Archmage.Wellbeing.Unhappy)
            {
                offset = .95f;
            }

            if (state <= Archmage.Wellbeing.Sad)
            {
                offset = .9f;
            }

            if (state <= Archmage.Wellbeing.Despondent)
            {
                offset = .8f;
            }

            if (state >= Archmage.Wellbeing.Content)
            {
                offset = 1.05f;
            }

            if (state >= Archmage.Wellbeing.Good)
            {
                offset = 1.1f;
            }

            if (state >= Archmage.Wellbeing.Delight)
            {
                offset = 1.2f;
            }

            return offset;
        }

        public int WellBeingPersuadeModifier()
        {
            // Lower moods give a larger persuasion bonus; the last matching band wins, so
            // Miserable or lower gives 6.
            Wellbeing state = GetWellbeingStatus();
            int offset = 0;
            if (state <= Archmage.Wellbeing.Bad)
            {
                offset = 2;
            }

            if (state <= Archmage.Wellbeing.Gloomy)
            {
                offset = 4;
            }

            if (state <= Archmage.Wellbeing.Miserable)
            {
                offset = 6;
            }

            return offset;
        }

        public static string WellbeingAsString(Wellbeing state)
        {
            return state.ToString();
        }

        public void UseTalkTime(int hours)
        {
            // No lower bound is applied, so spending more hours than remain stores a negative
            // value.
            int timeForPlayer = this.Get<int>(Facts.timeForPlayer);
            timeForPlayer -= hours;

            this.Set(Facts.timeForPlayer, timeForPlayer);
        }

        public int TotalWealth()
        {
            // A fresh random value from 500 to 1000 on each call, not derived from inventory.
            return utility.RandomRange(500, 1000);
        }

        public string WealthBasedHouseDescription()
        {
            string descriptor;
            // Reads the job's income level, so the character needs a job; unlisted levels give a
            // plain "house".
            switch (Job.IncomeLevel)
            {
                case WealthLevel.Destitute:
                    descriptor = "shabby house";
                    break;
                case WealthLevel.Poor:
                    descriptor = "small house";
                    break;
                case WealthLevel.Average:
                    descriptor = "nice house";
                    break;
                case WealthLevel.High:
                    descriptor = "big house";
                    break;
                case WealthLevel.Affluent:
                    descriptor = "lavish house";
                    break;
                default:
                    descriptor = "house";
                    break;
            }

            return descriptor;
        }

        public List<Character> GetEnemies()
        {
            // Enemies are relationships below -200, weakest first, with the dead removed.
            List<Character> enemies = relationships
                .OrderBy(kp => kp.Value.strength)
                .Where(kp => kp.Value.strength < -200)
                .Select(kp => kp.Key)
                .ToList();

            enemies.RemoveAll(x => !x.IsAlive);

            return enemies;
        }

        public void Suicide()
        {
            // Quest characters are exempt.
            if (this.questNPC)
            {
                return;
            }

            this.currentLocation.Leave(this);
            GoHome("Going to commit suicide");

            // The goodbye letter mentions the spouse and children when they exist and is left in
            // the current location's inventory before the death.
            string final = "I can not take the abuse any longer. It is simply too much.";
            if (HasSpouse())
            {
                final += $"\nTo my loving {GetRelationName(Spouse())}, I'm sorry to disappoint you like this.";
            }

            if (HasChildren())
            {
                string childTerm = "child";
                if (HasChildren().Count > 1)
                {
                    childTerm = utility.NumberToWord(HasChildren().Count) + " children";
                }

                final += $"\nTo my {childTerm}, I'm sorry. I wish I were stronger for you. Remember not how I died, but how I tried to live.";
            }

            Letter l = Letter.Create(final, this, "Goodbye");

            this.currentLocation.inventory.Add(l);

            this.Die(Game.Instance.Now, "committed suicide due to depression.", this.Hometown);
        }

        public QuestItem GenerateDelivery()
        {
            QuestItem myQuestItem = new QuestItem();
            // The recipient is a random friend, and the item defaults to a letter or a book.
            Character myFriend = utility.ChooseOne(GetFriends());
            int rand = utility.d2();
            if (rand == 1)
            {
                myQuestItem.SetDescription(myFriend.Hometown, myFriend, "letter");
                myQuestItem.SetType(QuestItem.type.Letter);
            }
            else
            {
                myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"cookbook", "novel", "romance novel", "futurist novel", "diary"}));
                myQuestItem.SetType(QuestItem.type.Book);
            }

            // Certain jobs replace the default item with a job-specific one; later matching job
            // blocks overwrite earlier ones, though each job type matches at most one.
            if (HasJob())
            {

                JobType jobType = this.Get<Job>(Facts.job).JobType;
                if (jobType == JobType.Mayor)
                {
                    rand = utility.d2();
                    if (rand == 1)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"letter", "invitation", "proposal", "writ"}));
                        myQuestItem.SetType(QuestItem.type.Letter);
                    }
                    else
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"book of history", "taxation logs", "record book", "diary"}));
                        myQuestItem.SetType(QuestItem.type.Book);
                    }
                }

                if (jobType == JobType.ConclaveChapterHead)
                {
                    rand = utility.d2();
                    if (rand == 1)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"letter", "invitation", "proposal", "writ"}));
                        myQuestItem.SetType(QuestItem.type.Letter);
                    }
                    else
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"history book", "record book", "log book", "diary"}));
                        myQuestItem.SetType(QuestItem.type.Book);
                    }
                }

                if (jobType == JobType.Tailor)
                {
                    rand = utility.d2();
                    if (rand == 1)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"box of buttons", "crate of thread", "package of material"}));
                        myQuestItem.SetType(QuestItem.type.Box);
                    }
                    else
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"book of drawings", "book of patterns"}));
                        myQuestItem.SetType(QuestItem.type.Book);
                    }
                }

                if (jobType.IsOneOf(new []{JobType.Brewer, JobType.Distiller, JobType.Vinter}))
                {
                    // Brewers, distillers and vintners use a d3 across bottle, box and book items.
                    rand = utility.d3();
                    if (rand == 1)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"yeast", "sample"}));
                        myQuestItem.SetType(QuestItem.type.Bottle);
                    }

                    if (rand == 2)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"equipment"}));
                        myQuestItem.SetType(QuestItem.type.Box);
                    }

                    if (rand == 3)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"manual"}));
                        myQuestItem.SetType(QuestItem.type.Book);
                    }
                }

                if (jobType == JobType.Innkeeper)
                {
                    rand = utility.d2();
                    if (rand == 1)
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"letter", "recipe", "invitation"}));
                        myQuestItem.SetType(QuestItem.type.Letter);
                    }
                    else
                    {
                        myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"cookbook"}));
                        myQuestItem.SetType(QuestItem.type.Book);
                    }
                }

                if (jobType == JobType.Carpenter)
                {
                    myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"drawings"}));
                    myQuestItem.SetType(QuestItem.type.Letter);
                }

                if (jobType == JobType.Artist)
                {
                    myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"sketch book", "diary"}));
                    myQuestItem.SetType(QuestItem.type.Book);
                }

                if (jobType == JobType.Alchemist)
                {
                    myQuestItem.SetDescription(myFriend.Hometown, myFriend, utility.ChooseWeighted(new string[]{"medicine", "experiment"}));
                    myQuestItem.SetType(QuestItem.type.Bottle);
                }
            }

            return myQuestItem;
        }

        public string NameTextColoredBasedonRelationship(Character character, bool fullName = false, bool faded = false)
        {
            string text = fullName ? character.FullName : character.FirstName;
            // White by default, red for enemies of the player and green for the player's casual
            // friends, checked in that order so green wins if both apply; faded text uses alpha
            // 80.
            string color = "ffffff";
            string alpha = faded ? "80" : "ff";
            
            
            if (Game.Instance.player.relationships.ContainsKey(character))
            {
                Relationship rel = Game.Instance.player.relationships[character];
                if (rel.IsEnemy)
                {
                    color = "ff0000";
                }

                if (rel.IsCasualFriend())
                {
                    color = "00ff00";
                }
            }
            
            return Tag.Color(color + alpha, text);
        }

        public WealthLevel GetWealthLevel()
        {
            // Poor by default; listed trades raise it to Average and mayors and bankers to High.
            WealthLevel myWealthLevel = WealthLevel.Poor;
            if (HasJob())
            {
                JobType jobType = this.Get<Job>(Facts.job).JobType;
                if (jobType.IsOneOf(new JobType[]
                    {
                        JobType.Innkeeper, JobType.Armorer, JobType.SoldierCaptain, JobType.Weaponsmith, JobType.ConclaveChapterHead,  JobType.Jeweler, JobType.Merchant,
                    }))
                {
                    myWealthLevel = WealthLevel.Average;
                }

                if (jobType.IsOneOf(new JobType[]
                    {
                        JobType.Mayor, JobType.Banker
                    }))
                {
                    myWealthLevel = WealthLevel.High;
                }
            }

            return myWealthLevel;
        }

        public string GetRivalFamilyGuid()
        {
            string rivalFamilyGuid;
            // An Arcane rival school maps to the Fire rival family.
            if (FactRivalSchool == School.Arcane)
            {
                rivalFamilyGuid = "family_Rivals_" + School.Fire.ToString();
            }
            else
            {
                rivalFamilyGuid = "family_Rivals_" + FactRivalSchool.ToString();
            }

            return rivalFamilyGuid;
        }

        public List<Creature> GetCreatures()
        {
            // Dead creatures are pruned on every read.
            TestCreaturesValid();
            return creatures;
        }

        public bool IsMountedOnCreature()
        {
            return mountedCreature != null;
        }

        public void TestCreaturesValid()
        {
            Creature creature;
            // Walks backwards because RemoveCreature shrinks the list during the loop.
            for (int i = creatures.Count - 1; i >= 0; i--)
            {
                creature = creatures[i];
                if (!creature.IsDead(Game.Instance.Now))
                {
                    continue;
                }

                // A dead creature is dropped before its belongings move to the owner.
                RemoveCreature(creature);
                // The dead creature's items and gold move into the owner's inventory.
                creature.inventory?.MoveAllItemsAndGold(this.inventory);
            }
        }

        public void AddCreature(Creature creature)
        {
            creatures.Add(creature);
            // The payload carries the creature count after the addition.
            PayloadCharacterCreatures payloadCharacterCreatures = new PayloadCharacterCreatures(creature, this.creatures.Count);
            OnAddCreature?.Invoke(payloadCharacterCreatures);
        }

        public void RemoveCreature(Creature creature)
        {
            // A mounted creature is unmounted before removal so the mount slot never holds a
            // creature the character no longer owns.
            if (mountedCreature == creature)
            {
                UnmountCreature(creature);
            }
            
            creatures.Remove(creature);
            PayloadCharacterCreatures payloadCharacterCreatures = new PayloadCharacterCreatures(creature, this.creatures.Count);
            OnRemoveCreature?.Invoke(payloadCharacterCreatures);
        }

        public void MountCreature(Creature creature)
        {
            // Only owned creatures can be mounted, and any current mount is dismounted first.
            if (!GetCreatures().Contains(creature))
            {
                DLogger.Error(882, "Tried to mount a creature not owned by this character.");
                return;
            }
            
            if (mountedCreature != null)
            {
                UnmountCreature(mountedCreature);
            }
            
            mountedCreature = creature;
            OnMountCreature?.Invoke(creature);
        }
        
        public void UnmountCreature(Creature creature)
        {
            // Unmounting anything other than the current mount only logs an error.
            if (mountedCreature != creature)
            {
                DLogger.Error(883, "Tried to unmount a creature not mounted by this character.");
                return;
            }
            
            mountedCreature = null;
            OnUnmountCreature?.Invoke(creature);
        }

        public Creature GetMountedCreature()
        {
            return mountedCreature;
        }

        #endregion

        /// <summary>
        /// Null when the character is unknown.
        /// </summary>
        [CanBeNull]
        public Relationship GetRelationship(Character character)
        {
            relationships.TryGetValue(character, out var rel);
            return rel;
        }

        public bool HasRelationshipWith(Character character)
        {
            return relationships.ContainsKey(character);
        }

        public float GetFavorTowards(Character other)
        {
            // Persuasion over 33 plus strength over 333 plus a fixed 4: persuasion 66 and strength
            // 333 give 2 plus 1 plus 4, so 7.
            float persuadePart = other.GetTotalStatValue(Stat.Persuasion) / 33;
            
            float relationshipPart = (GetRelationship(other)?.strength ?? 0) / 333f;
            
            float freebies = 2;
            
            float bonuses = 2;

            return persuadePart + relationshipPart + freebies + bonuses;
        }
        
        public void UpdateRelationship(Character other, float adjustment)
        {
            // Each trait proposes an adjustment and the average of those proposals is used.
            List<float> relationshipAdjustment = new List<float>();
            foreach (Trait t in Personality.traits)
            {
                relationshipAdjustment.Add(t.GetRelationshipAdjustment(this, other, adjustment));
            }     

            float val = utility.Average(relationshipAdjustment);
            
            // A missing relationship is created on both sides before it is updated.
            if (!relationships.ContainsKey(other))
            {
                other.MakeNewRelationship(this);
                MakeNewRelationship(other);
            }

            RelationshipState original = relationships[other].GetState();
            var originalStrength = relationships[other].strength;
            var netChange = val;
            
            // The hometown's size bonus scales the change and it is floored: 10 with a bonus of 20
            // gives 12.
            if (Hometown != null)
            {
                float townSizeAdjustment = 1 + Relationship.TownSizeFriendlinessBonus[Hometown.size] / 100f;
                netChange *= townSizeAdjustment;
                netChange = MathF.Floor(netChange);
            }
            // Gains only are scaled by the other character's RelationshipGainsPercent and by the
            // first perk percentage of the town mayor's job.
            if (netChange > 0)
            {
                var multi = other.GetTotalStatValue(Stat.RelationshipGainsPercent).ToPercent();
                netChange *= multi;

                if (Hometown != null && Hometown.Has<JobMayor>(Facts.mayor).AndNot(null))
                {
                    var perks = Hometown.Mayor.Job.GetPerkPercentages();
                    if (perks.Any())
                    {
                        var eloquencePerkCombinedBonus = perks[0];
                        netChange *= 1 + (eloquencePerkCombinedBonus / 100f);
                    }
                }
            }
            
            relationships[other].strength += netChange;

            // A soul at Abundant or above in Pride keeps the relationship at least at the casual
            // friend maximum.
            if (soul.isTierAboveEquals(Ethic.Pride, SoulTier.Abundant))
            {
                relationships[other].strength =
                    Mathf.Max(relationships[other].strength, Relationship.CasualFriendMax());
            }

            // Sounds play only when the player is involved or this character is the current NPC.
            if (other != Game.Instance.player && Game.Instance.CurrentNPC != this)
            {
                return;
            }
            
            if (netChange < 0)
            {
                Messenger<string>.Broadcast(Events.PlaySound, "NPC_Relation_GoingDown");
            }
            else if (netChange > 0)
            {
                Messenger<string>.Broadcast(Events.PlaySound, "NPC_Relation_GoingUp");
            }
            // Special sounds mark reaching BestFriend or Loathe from a different state.
            RelationshipState current = relationships[other].GetState();
            if (original == current)
            {
                return;
            }

            if (current == RelationshipState.BestFriend)
            {
                Messenger<string>.Broadcast(Events.PlaySound, "NPC_Relation_High");
            }

            if (current == RelationshipState.Loathe)
            {
                Messenger<string>.Broadcast(Events.PlaySound, "NPC_Relation_Low");
            }
        }

        public void UpdateAllRelationshipDecays(float hours)
        {
            // Decays every relationship by the elapsed hours.
            foreach (var kv in relationships)
            {
                UpdateRelationshipDecay(kv.Key, hours);
            }
        }

        public void UpdateRelationshipDecay(Character other, float hours)
        {
            // A soul at Significant or above in Agape never decays relationships.
            if (soul.isTierAboveEquals(Ethic.Agape, SoulTier.Significant))
            {
                return;
            }
            
            List<float> relationshipAdjustment = new List<float>();
            List<float> relationshipBase = new List<float>();
            foreach (Trait t in Personality.traits)
            {
                relationshipAdjustment.Add(t.GetRelationshipDecay(this, other, hours));
                relationshipBase.Add(t.GetRelationshipBase(this, other));
            }

            // The average of the traits' decays and base values, both truncated, moves the
            // strength toward the base by at most that decay, and the result is truncated again.
            float positiveRelAdj = (int) utility.Average(relationshipAdjustment);
            float baseRel = (int) utility.Average(relationshipBase);

            var newVal = utility.MoveTowards(relationships[other].strength, baseRel, positiveRelAdj);
            newVal = (int) newVal;
            
            relationships[other].strength = newVal;
        }

        public void UpdateEmotionalStateDecay(WorldDateDifference time)
        {
            List<float> decayAdjustment = new List<float>();
            foreach (Trait trait in Personality.traits)
            {
                decayAdjustment.Add(trait.hourlyEmotionalStateDecay);
            }

            // The elapsed hours times the average trait decay rate is the most any emotion can
            // move toward its base.
            float averageDecayAdjustment = utility.Average(decayAdjustment);

            var emotionTimespan = time.InPartialHours * averageDecayAdjustment;

            var emotions = this.Personality.emotionalState.states;
            // The keys are copied first so the loop does not enumerate the dictionary it writes
            // into.
            var emotionsKeyed = emotions.Keys.ToList();
            foreach (Emotion e in emotionsKeyed)
            {
                List<float> baseEmotions = new List<float>();
                foreach (Trait trait in Personality.traits)
                {
                    baseEmotions.Add(trait.GetEmotionalStateBase(e, this));
                }

                var averageBaseEmotions = utility.Average(baseEmotions);

                emotions[e] = utility.MoveTowards(emotions[e], averageBaseEmotions, emotionTimespan);
            }
        }

        public void AdjustMood(int adjustment)
        {
            // Mood moves by the adjustment and is clamped between Hostile and Friendly as ints;
            // the two ends set Happy or Disgust as the temporary emotion, everything else Neutral.
            var currentMood = (int)this.brain.mood;
            currentMood = Math.Clamp(currentMood + adjustment, (int)Brain.Mood.Hostile, (int)Brain.Mood.Friendly);
            this.brain.mood = (Brain.Mood)currentMood;

            if (this.brain.mood == Brain.Mood.Friendly)
            {
                this.Personality.emotionalState.SetTemporaryEmotionState(Emotion.Happy);
            } 
            else if (this.brain.mood == Brain.Mood.Hostile)
            {
                this.Personality.emotionalState.SetTemporaryEmotionState(Emotion.Disgust);
            }
            else
            {
                this.Personality.emotionalState.SetTemporaryEmotionState(Emotion.Neutral);
            }
        }

        private void UpdateJobExperience(WorldDateDifference time)
        {
            // No job fact, or a null one, means no experience.
            if (!this.Has<Job>(Facts.job))
            {
                return;
            }

            if (this.Has<Job>(Facts.job).AndIs(null))
            {
                return;
            }

            if (time.InDays < JobExperienceUpdateInterval)
            {
                return;
            }

            // Whole intervals only: 65 days with an interval of 30 give 2 levels, and the
            // remainder is not carried over.
            int gainedExperience = time.InDays / JobExperienceUpdateInterval;
            Job.AdjustSkillLevel(gainedExperience);
        }

        #region buffs
        public List<Buff> GetAllActiveBuffs()
        {
            // Gathers from the own, equipment and trait managers; creature and mount managers are
            // not included here, unlike GetAllEffectingBuffManagers.
            List<Buff> activeBuffs = new List<Buff>(buffs.ActiveBuffs);
            foreach (Equipment e in EquipmentManager.EquipmentList())
            {
                activeBuffs.AddRange(e.buffManager.ActiveBuffs);
            }

            foreach (Trait t in Personality.traits)
            {
                activeBuffs.AddRange(t.buffManager.ActiveBuffs);
            }

            return activeBuffs;
        }

        public bool IsRelevantBuffManager(BuffManager otherBuffManager)
        {
            // Relevant means the own manager or one belonging to equipped items.
            if (otherBuffManager == buffs)
            {
                return true;
            }

            foreach (Equipment e in EquipmentManager.EquipmentList())
            {
                if (e.buffManager == otherBuffManager)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool AddBuff(Buff b, bool canAddZeroDurationBuffs = false)
        {
            // New buffs always go into the character's own buff manager.
            return buffs.AddBuff(b, canAddZeroDurationBuffs);
        }

        public void AdvanceBuffsInRoundTime()
        {
            // Advances round-based buffs on the own manager and on each equipped item.
            buffs.AdvanceBuffsInRoundTime();
            foreach (var equipment in EquipmentManager.EquipmentList())
            {
                equipment.buffManager.AdvanceBuffsInRoundTime();
            }
        }

        public List<BuffManager> GetAllEffectingBuffManagers()
        {
            // Order is own manager, equipment, traits, owned creatures, then mount; lookups that
            // return the first match follow this order.
            List<BuffManager> managers = new List<BuffManager>();
            if (statsManager?.HasBuffManager() ?? false)
            {
                // The own manager is included only when the stats manager exists, so this list
                // does not force stat creation.
                managers.Add(statsManager.GetBuffManager());
            }
            foreach (Equipment e in EquipmentManager.EquipmentList())
            {
                managers.Add(e.buffManager);
            }

            foreach (Trait t in Personality.traits)
            {
                managers.Add(t.buffManager);
            }

            // Reading GetCreatures here prunes dead creatures first.
            foreach (Creature c in GetCreatures())
            {
                managers.Add(c.constantBuffManager);
            }

            if (mountedCreature?.mountedBuffManager != null)
            {
                managers.Add(mountedCreature.mountedBuffManager);
            }

            return managers;
        }

        public List<Buff> GetUpdateAllActiveBuffs()
        {
            List<Buff> activeBuffs = new List<Buff>();
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                List<Buff> managerBuffs = manager.GetUpdateAllActiveBuffs();
                activeBuffs.AddRange(managerBuffs);
            }

            return activeBuffs;
        }
        
        public List<Buff> GetActiveBuffs(BuffType type)
        {
            List<Buff> activeBuffs = new List<Buff>();
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                List<Buff> managerBuffs = manager.GetActiveBuffs(type);
                activeBuffs.AddRange(managerBuffs);
            }

            return activeBuffs;
        }

        public float GetBuffStrength<T>() where T : Buff
        {
            float totalStrength = 0;
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                // Strengths of buffs of the given type are summed across all managers.
                totalStrength += manager.GetBuffStrength<T>();
            }

            return totalStrength;
        }

        public Buff GetBuffByType(BuffType type)
        {
            // Returns the first match in GetAllEffectingBuffManagers order, or null.
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                Buff b = manager.GetBuffByType(type);
                if (b != null)
                {
                    return b;
                }
            }

            return null;
        }
        
        public Buff GetBuffByGuid(string guid)
        {
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                Buff b = manager.GetBuffByGuid(guid);
                if (b != null)
                {
                    return b;
                }
            }

            return null;
        }

        public bool IsBuffActive(BuffType type)
        {
            // True when any contributing manager has the buff active.
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                if (manager.IsBuffActive(type))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsBuffActive(string buffName)
        {
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                if (manager.IsBuffActive(buffName))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsBuffActive(Type source)
        {
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                if (manager.IsBuffActive(source))
                {
                    return true;
                }
            }

            return false;
        }


        public void ProcessBuffs()
        {
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                manager.ProcessBuffs();
            }
        }

        public int TryExpireBuffs(bool isGenuine = true) {
            int numExpired = 0;
            foreach (BuffManager manager in GetAllEffectingBuffManagers()) {
                // Returns the total number expired across all managers.
                numExpired += manager.TryExpireBuffs(isGenuine);
            }
            return numExpired;
        }
        
        public int TryExpireBuffs(Predicate<Buff> expirePred, bool isGenuine = true) {
            int numExpired = 0;
            foreach (BuffManager manager in GetAllEffectingBuffManagers()) {
                numExpired += manager.TryExpireBuffs(expirePred, isGenuine);
            }
            return numExpired;
        }

        public void RemoveBuff(Buff b, bool isGenuine = true)
        {
            // Removal touches only the own manager, so equipment, trait and creature buffs are
            // untouched.
            buffs.RemoveBuff(b, isGenuine);
        }

        public void RemoveBuffByType(BuffType t)
        {
            buffs.RemoveBuffByType(t);
        }
        
        public void RemoveAllBuffs(bool isGenuine = true)
        {
            buffs.RemoveAllBuffs(isGenuine);
        }

        public void RemoveAllBuffs(Predicate<Buff> pred, bool isGenuine = true)
        {
            buffs.RemoveAllBuffs(pred, isGenuine);
        }

        public bool CanAddBuff(Buff b, bool canAddZeroDurationBuffs, out string output)
        {
            // Rejected when any manager refuses; output then holds that manager's reason.
            foreach (BuffManager manager in GetAllEffectingBuffManagers())
            {
                if (!manager.CanAddBuff(b, canAddZeroDurationBuffs, out output))
                {
                    return false;
                }
            }

            output = "Valid buff";
            return true;
        }

        public TraitOpinion GetTraitOpinion(Character target)
        {
            // Opinions are rolled once per target and cached.
            if (traitOpinions.ContainsKey(target))
            {
                return traitOpinions[target];
            }

            Trait trait = target.Personality.GetTrait();
            TraitOpinion traitOpinion = new TraitOpinion();
            traitOpinion.type = trait.myTraitType;

            // A character's opinion of its own trait is always 1.
            if (target == this)
            {
                traitOpinion.opinion = 1;
                traitOpinions.Add(target, traitOpinion);
                return traitOpinion;
            }

            // About half of targets give a neutral 0, a quarter approval 1 and the rest
            // disapproval -1.
            int roll = utility.RandomRange(1, 100);
            if (roll <= 50)
            {
                traitOpinion.opinion = 0;
            }
            else if (roll <= 75)
            {
                traitOpinion.opinion = 1;
            }
            else
            {
                traitOpinion.opinion = -1;
            }

            traitOpinions.Add(target, traitOpinion);
            return traitOpinion;
        }

        #endregion

        #region Auto Text Generation

        public virtual List<string> ContextTags => new List<string> { "npc"};

        public static ITextGenContext GetRandom()
        {
            // Chooses a random NPC from the first town that has any NPCs.
            return Game.Instance.world.towns.First(x => x.npcs.Any()).npcs.ChooseOne();
        }

        public List<string> GetRequiredTags()
        {
            return new List<string> { "npc" };
        }

        public virtual void OnPlayerVisit(Random random, WorldDateDifference time)
        {
            // Emotion decay and job experience catch up on the time since the player's last visit.
            UpdateEmotionalStateDecay(time);
            UpdateJobExperience(time);
        }

        public virtual void OnPlayerNearby(WorldDateDifference time)
        {
            // Past the expiration date, a living non-quest character dies of natural causes and
            // nothing else is processed.
            if (!this.questNPC && this.IsAlive && this.expirationDate < Game.Instance.Now)
            {
                this.Die(Game.Instance.Now, "Natural causes");
                return;
            }
            // Income is processed only when both wealth and job facts exist, and the job's income
            // level decides it.
            if (this.Has<Wealth>(Facts.wealth) && this.Has<Job>(Facts.job))
            {
                if (Job != null)
                {
                    Wealth.ProcessTime(time.InHours, Job.IncomeLevel);
                }
                else
                {
                    Wealth.ProcessTime(time.InHours, WealthLevel.Destitute);
                }
            }

            UpdateAllRelationshipDecays(time.InPartialHours);
        }

        #endregion

        public void ProcessCommitments()
        {
            // A copy is scanned so commitments can add or remove entries while being processed.
            List<Commitment> commitmentsToScan = new List<Commitment>(commitments);
            for (int i = 0, c = commitmentsToScan.Count; i < c; i++)
            {
                commitmentsToScan[i].TryMeetingCommitment(Game.Instance.Now);
            }
        }

        public int GetNextMonthExpenses()
        {
            float gold = 0;
            // Commitments only execute on the start of the month
            WorldDate beginCurrentMonth = Game.Instance.Now.SetToBeginningOfMonth();
            WorldDate beginNextMonth = beginCurrentMonth.GetBeginningOfNextMonth();
            foreach (Commitment commitment in commitments)
            {
                if (commitment.nextProcessDate < beginCurrentMonth || commitment.nextProcessDate >= beginNextMonth)
                {
                    continue;
                }

                gold += commitment.GetGoldAmountDueOnNextProcessDate();
            }

            return (int)gold;
        }

        public void AddPossession(string name, float value)
        {
            // Duplicates are kept as separate entries.
            possessions.Add(new KeyValuePair<string, float>(name, value));
        }

        public Commitment GetCommitmentOfType(Commitment.Type type, Character to = null)
        {
            // Returns the first commitment of the type, limited to the given recipient when one is
            // passed.
            List<Commitment> sorted = new List<Commitment>();
            foreach (Commitment c in commitments)
            {
                if (c.type != type)
                {
                    continue;
                }

                if (to != null && to != c.to)
                {
                    continue;
                }
                sorted.Add(c);
            }

            return sorted.FirstOrDefault();
        }

        public bool IsCommitmentOfTypeActive(Commitment.Type type, Character to = null)
        {
            return GetCommitmentOfType(type, to) != null;
        }

        public virtual void OnBirthday(WorldDate date)
        {
            if (IsFemale)
            {
                // Women with a menopause age become infertile once they reach it.
                if (this.Has<int>(Facts.menopause) || this.Has<bool>(Facts.infertile))
                {
                    if (GetAge() >= this.Get<int>(Facts.menopause))
                    {
                        this.Set(Facts.infertile, true);
                    }
                }
            }

            // Stats are rolled again only when their last landmark update is before this birthday.
            if (statsManager != null && statsManager.lastLandmarkUpdate < date)
            {
                SetUpStats(statsManager, utility.random);
            }
            
            // The soul gets its own birthday step last.
            soul.OnBirthday();
        }

        /// <summary>
        /// Set up this character's stats from their given traits and their personal development.
        /// </summary>
        /// <param name="statsManager"></param>
        /// <param name="random"></param>
        private void SetUpStats(StatsManager statsManager, Random random)
        {
            // A stats manager with no landmark date has never been set up.
            bool isFirstLoad = statsManager.lastLandmarkUpdate == null;
            // A player's first setup only stamps the date, leaving the stats to other code.
            if (isFirstLoad && this is Player)
            {
                statsManager.lastLandmarkUpdate = Game.Instance.Now;
                return;
            }
            
            
            // The spread is picked from this character before allocating.
            StatGenerator generator = new StatGenerator(statsManager, random);
            generator.SelectStatSpread(this);
            if (isFirstLoad)
            {
                generator.AllocateBaseStats();
                // An NPC's first setup gets base stats plus one extra allocation per year above
                // 16, then armor 0 and MaxHP 30; a 20-year-old gets 4 extra allocations.
                generator.AllocateAdditionalStats(this.GetAge() - 16);
                statsManager.SetStat(Stat.Armor, 0);
                statsManager.SetStat(Stat.MaxHP, 30);
            }
            
            // Later setups recompute the spread and add a single allocation.
            if (!isFirstLoad)
            {
                generator.DetermineStatSpread(this);
                generator.AllocateAdditionalStats(1);
            }

            // Fertility is rolled from 3 to 15 with a weighted range, or 0 for the infertile.
            if (!this.Has<bool>(Facts.infertile))
            {
                statsManager.SetStat(Stat.Fertility, utility.RandomRangeWeighted(random, 3, 15));
            }
            else
            {
                statsManager.SetStat(Stat.Fertility, 0);
            }
            
            // The stamp keeps OnBirthday from running the setup twice for the same birthday.
            statsManager.lastLandmarkUpdate = Game.Instance.Now;
        }

        public virtual void OnMajorBirthday()
        {
            Personality.OnMajorBirthday();
        }

        private FactNodeFirst<OutOfSyncData> IsOutOfSync(OutOfSync field)
        {
            return this.Have(Facts.outOfSyncFacts).Where(x => x.field == field).First();
        }

        public bool IsSecretRumor(Secret secretPassed)
        {
            // True when the passed secret is not this character's own.
            return !(Secret == secretPassed);
        }

        public List<VerbAction> GetCharacterVerbs(int count)
        {
            // Takes the first count verbs from the filtered, shuffled list.
            return GetCharacterVerbs().Take(count).ToList();
        }
        
        public List<VerbAction> GetCharacterVerbs()
        {
            // The first conversation of a day clears daily verb usage and restores talk time.
            if (dateLastSpokenTo == null || !Game.Instance.Now.IsSameDate(dateLastSpokenTo))
            {
                verbsUsedToday.Clear();
                this.Set(Facts.timeForPlayer, availableTimeToChat);
            }
            var timeForPlayer = this.Get<int>(Facts.timeForPlayer);
            
            // Seeded from today's day count and the remaining talk time, so reopening a
            // conversation on the same day with the same time left shows the same order.
            var r = utility.NewRandom(verbActionsRNG.Generate(Game.Instance.Now.PureDays, timeForPlayer));
            var availableVerbs = verbs.Keys.ToList();
            availableVerbs.Shuffle(r);
            // Filters out verbs used before when non-repeatable, used today when daily, longer
            // than the remaining time, outside the relationship range, or for rivals only when
            // this is not a rival.
            availableVerbs.RemoveAll(verb =>
            {
                if (verbs[verb].repeatability == VerbAction.Repeatability.None && verbsUsed.Contains(verb))
                {
                    return true;
                }

                if (verbs[verb].repeatability == VerbAction.Repeatability.Daily && verbsUsedToday.Contains(verb))
                {
                    return true;
                }

                if (verbs[verb].duration > timeForPlayer)
                {
                    return true;
                }

                if (!MeetsRelationshipRequirements(verbs[verb]))
                {
                    return true;
                }

                if (verbs[verb].rivalOnly && !Archmage.Legacy.RivalLegacyManager.IsCharacterRival(characterId))
                {
                    return true;
                }
                
                
                // Flatter's difficulty is computed as the list is filtered.
                if (verb == Verb.Flatter)
                {
                    if (verbs[verb] is VerbFlatter myVerbFlatter)
                    {
                        myVerbFlatter.ComputeDC(this);
                    }
                }
                
                return false;
            });
            return availableVerbs.Select(verb => verbs[verb]).ToList();
        }

        public void VerbUsed(Verb verb)
        {
            // Records the verb once in both lists and marks today as a conversation day.
            verbsUsedToday.AddIfDistinct(verb);
            verbsUsed.AddIfDistinct(verb);
            dateLastSpokenTo = Game.Instance.Now;
        }

        public bool MeetsRelationshipRequirements(VerbAction verb)
        {
            // Requires a relationship with the player, since RelationshipWithPlayer returns null
            // otherwise.
            var currentRelationshipState = Relationship.GetState(RelationshipWithPlayer().strength);
            // Any on either bound means no limit on that side.
            if (verb.minRelationshipState != RelationshipState.Any && currentRelationshipState < verb.minRelationshipState)
            {
                return false;
            }

            if (verb.maxRelationshipState != RelationshipState.Any &&
                currentRelationshipState > verb.maxRelationshipState)
            {
                return false;
            }

            return true;
        }

        public void SetPortraitOverride(string portraitOverride)
        {
            // Subscribers such as the portrait UI are told after the override changes.
            this.portraitOverride = portraitOverride;
            OnPortraitUpdated?.Invoke();
        }

        /// <summary>
        /// Updates the name of a character.
        /// </summary>
        public void UpdateName(string firstName, string lastName)
        {
            // The last name is set on the immediate family, so its other members' LastName reads
            // change too.
            this.Set(Facts.firstName, firstName);
            FamilyImmediate.SetFamilyName(lastName);
            OnNameUpdated?.Invoke();
        }

        public void SetQuestCooldown()
        {
            // With the defaults the quest cooldown is 1 to 7 days from now.
            int min = Math.Max(0, MinDaysForQuestCooldown);
            int max = Math.Max(min, MaxDaysForQuestCooldown);
            int cooldown = utility.RandomRange(utility.random, min, max);

            dateCanGiveQuest = Game.Instance.Now.AddDays(cooldown);
        }

        public bool CanOfferQuest()
        {
            if (dateCanGiveQuest == null)
            {
                return true;
            }

            // Strictly after the cooldown date.
            return Game.Instance.Now > dateCanGiveQuest;
        }

        /// <summary>
        /// Returns the quest offered earlier, or null.
        /// </summary>
        [CanBeNull]
        public Quest ReOfferQuest()
        {
            return offeredQuest;
        }

        public Quest GetAvailableQuest(Random random)
        {
            // A previously offered quest takes priority over a new one.
            return ReOfferQuest() ?? QuestSystem.GetAvailableQuest(random, this);
        }

        public virtual string Output()
        {
            // Builds a multi-line debug dump of location, health, buffs, travel, hunger, talk
            // time, skills, inventory, equipment and memories.
            StringBuilder information = new StringBuilder();
            if (currentLocation != null)
            {
                information.AppendFormat("\n\t\tLocation: {0}, {1}, {2}", currentLocation.name, currentLocation.x,
                    currentLocation.y);
            }
            else
            {
                information.Append("\n\t\tNull");
            }

            // HP is shown only when it differs from MaxHP.
            if (HP != GetTotalStatValue(Stat.MaxHP))
            {
                information.AppendFormat("\n\t\tHP: {0}/{1}", HP, GetTotalStatValue(Stat.MaxHP));
            }

            if (IsAlive == false)
            {
                information.Append(" DEAD");
            }

            if (NeedsMedicalCare())
            {
                information.AppendFormat(" Needs Medical Care");
            }

            if (buffs.GetUpdateAllActiveBuffs().Count > 0)
            {
                information.Append("\n\t\tBuffs: ");
                foreach (var b in buffs.GetUpdateAllActiveBuffs())
                {
                    information.AppendFormat("{0}, ", BuffUIText.GetDescription(b));
                }
            }
            
            if (traveler.IsTraveling)
            {
                information.AppendFormat("\n\tTravelling {0}: ", traveler.travelPath.Count);
                foreach (var l in traveler.travelPath)
                {
                    information.AppendFormat("{0}, ", l.ToString());
                }
            }

            information.AppendFormat("\n\t\tHunger: {0}/100", Hunger);
            information.AppendFormat("\n\t\tLast Meal: {0}", TimeUIText.GetAgeInLargestTimeUnit(brain.TimeSinceLastEvent(MemoryType.Eat, this)));
            string hungerStatus = null;
            if (buffs.IsBuffActive(BuffType.Hungry))
            {
                hungerStatus = "\n\t\t" + Tag.Bad("Hungry");
            }

            // Starving is checked after Hungry, so it replaces the Hungry line.
            if (buffs.IsBuffActive(BuffType.Starving))
            {
                hungerStatus = "\n\t\t" + Tag.Bad("Starving");
            }

            if (hungerStatus != null)
            {
                information.Append(hungerStatus);
            }

            information.AppendFormat("\n\t\tTime for player: {0}", this.Get<int>(Facts.timeForPlayer));

            information.AppendFormat("\n\t\tSKILLS: ");
            foreach (var s in GetStats().Keys)
            {
                information.AppendFormat("{0}: {1}, ", s, GetStats().GetRawStatValue(s));
            }

            if (!inventory.IsEmpty())
            {
                information.Append("\n\t\tInventory: " + inventory.ToString());
            }

            information.AppendFormat("\n\t\tEQUIPMENT: ");
            if (EquipmentManager.equipmentStore.Count > 0)
            {
                foreach (var slot in EquipmentManager.equipmentStore.Keys)
                {
                    if (EquipmentManager.equipmentStore[slot] != null)
                    {
                        information.AppendFormat("{0}: {1}, ", slot, EquipmentManager.equipmentStore[slot]);
                    }
                }
            }

            List<Memory> allMemories = brain.GetMemoriesChronologically();
            if (allMemories.Count > 0)
            {
                information.Append("\n\t\t---MEMORIES---");
                foreach (var memory in allMemories)
                {
                    memory.Output(information);
                }
            }

            return information.ToString();
        }
        /*
         * ISaveable
         */
        public virtual ulong CreateDataRow()
        {
            // Returns the existing id when this character was already written in the current save,
            // so mutual references such as two characters in each other's relationships stop
            // recursing.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow dataRow = new DataRow();
            
            // SaveRow is called before SetBaseCharacterRow fills the fields that recurse into
            // other objects.
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseCharacterRow(this);
            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            // Second pass after every row exists: saved ids are turned back into object
            // references.
            DataRow dataRow = row as DataRow;
            foreach (var pair in dataRow.relationships)
            {
                Character character = GameSaveSystem.GetById(pair.Key) as Character;
                Relationship rel = GameSaveSystem.GetById(pair.Value) as Relationship;
                relationships.Add(character, rel);
            }

            // Trait opinions are rebuilt from two parallel lists matched by index.
            traitOpinions = new Dictionary<Character, TraitOpinion>();
            for (int i = 0; i < dataRow.traitOpinionCharacterID.Count; i++)
            {
                Character character = GameSaveSystem.GetById(dataRow.traitOpinionCharacterID[i]) as Character;
                TraitOpinion to = GameSaveSystem.GetById(dataRow.traitOpinionValueID[i]) as TraitOpinion;
                traitOpinions.Add(character, to);
            }

            foreach (ulong id in dataRow.peopleLookingFor)
            {
                peopleLookingFor.Add(GameSaveSystem.GetById(id) as Character);
            }

            foreach (ulong id in dataRow.followers)
            {
                followers.Add(GameSaveSystem.GetById(id) as Character);
            }

            foreach (ulong id in dataRow.knownRecipes)
            {
                knownRecipes.Add(GameSaveSystem.GetById(id) as Recipe);
            }

            foreach (ulong id in dataRow.commitments)
            {
                commitments.Add(GameSaveSystem.GetById(id) as Commitment);
            }
            
            // Plain references are resolved by id after the collections.
            following = GameSaveSystem.GetById(dataRow.following) as Character;
            expirationDate = GameSaveSystem.GetById(dataRow.expirationDate) as WorldDate;
            brain = GameSaveSystem.GetById(dataRow.brain) as Brain;
            currentLocationOverride = GameSaveSystem.GetById(dataRow.currentLocation) as Location;
            inventory = GameSaveSystem.GetById(dataRow.inventory) as Inventory;
            traveler = GameSaveSystem.GetById(dataRow.traveler) as TravelComponent;
            
            dateLastSpokenTo = GameSaveSystem.GetById(dataRow.dateLastSpokenTo) as WorldDate;
            dateCanGiveQuest = GameSaveSystem.GetById(dataRow.dateCanGiveQuest) as WorldDate;
            offeredQuest = GameSaveSystem.GetById(dataRow.offeredQuest) as Quest;
        }

        /// <summary>
        /// Flat save form: object references become ulong ids from CreateDataRow, 0 for null;
        /// creatures use their creature ids and the stats manager its own int id, each with -1 for
        /// none.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public Dictionary<ulong, ulong> relationships = new Dictionary<ulong, ulong>();
            public List<ulong> traitOpinionCharacterID = new List<ulong>();
            public List<ulong> traitOpinionValueID = new List<ulong>();

            public List<ulong> peopleLookingFor = new List<ulong>();
            public List<ulong> followers = new List<ulong>();
            public ulong following;
            public ulong expirationDate;
            public List<ulong> knownRecipes = new List<ulong>();
            
            public List<ulong> commitments = new List<ulong>();
            
            public ulong brain;
            public ulong currentLocation;
            public ulong inventory;
            public ulong traveler;

            public List<KeyValuePair<string, float>> possessions = new List<KeyValuePair<string, float>>();

            public List<Verb> verbsUsedToday = new List<Verb>();
            public List<Verb> verbsUsed = new List<Verb>();

            public ulong dateLastSpokenTo;
            public ulong dateCanGiveQuest;
            public ulong offeredQuest;
            
            public System.Collections.Generic.List<int> creaturesIds;
            public int creatureMountedId;

            public Soul soul;
            public int seedPortrait;
            public int statsManagerId;
            public int portraitVariationId;

            public ulong instanceID;
            public int characterId = 0;
            public string guid;
            public string portraitOverride;
            
            public int workers, slaves;
            public bool playerKnowsJob;
            public float hunger, hp;
            public bool questNPC;
            public int availableQuestIndex;

            public DataRow()
            {
                // Each row gets a fresh save id and records its type name for loading.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Character.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Creates the character through the serialization constructor and copies plain
                // values; references stay unresolved until FillReference runs.
                Character character = new Character();

                SetBaseCharacter(character);
                Characters.Add(character);
                return character;
            }

            public virtual void SetBaseCharacterRow(Character character)
            {
                foreach (var kv in character.relationships)
                {
                    // Null keys and values are saved as id 0.
                    var key = kv.Key?.CreateDataRow() ?? 0;
                    var val = kv.Value?.CreateDataRow() ?? 0;
                    relationships.Add(key, val);
                }

                foreach (var kv in character.traitOpinions)
                {
                    traitOpinionCharacterID.Add(kv.Key?.CreateDataRow() ?? 0);
                    traitOpinionValueID.Add(kv.Value?.CreateDataRow() ?? 0);
                }

                foreach (var c in character.peopleLookingFor)
                {
                    peopleLookingFor.Add(c?.CreateDataRow() ?? 0);
                }

                foreach (var c in character.followers)
                {
                    followers.Add(c?.CreateDataRow() ?? 0);
                }
            
                foreach (var c in character.knownRecipes)
                {
                    knownRecipes.Add(c?.CreateDataRow() ?? 0);
                }

                foreach (var commitment in character.commitments)
                {
                    commitments.Add(commitment?.CreateDataRow() ?? 0);
                }
            
                // Only the explicit location override is saved; the computed location is rebuilt
                // from timelines.
                following = character.following?.CreateDataRow() ?? 0;                                                   
                expirationDate = character.expirationDate?.CreateDataRow() ?? 0;
                brain = character.brain?.CreateDataRow() ?? 0;
                currentLocation = character.currentLocationOverride?.CreateDataRow() ?? 0;
                inventory = character.inventory?.CreateDataRow() ?? 0;
                traveler = character.traveler?.CreateDataRow() ?? 0;

                // These lists are assigned, not copied, so the row and the character share the
                // same list objects.
                possessions = character.possessions;
                verbsUsedToday = character.verbsUsedToday;
                verbsUsed = character.verbsUsed;
                
                dateLastSpokenTo = character.dateLastSpokenTo?.CreateDataRow() ?? 0;
                dateCanGiveQuest = character.dateCanGiveQuest?.CreateDataRow() ?? 0;
                offeredQuest = character.offeredQuest?.CreateDataRow() ?? 0;

                // The soul object is stored directly in the row rather than as an id.
                soul = character.soul;
            
                // Save the character's id so if something references this character it will know how to pull this save.
                instanceID = character.id;
                characterId = character.characterId;
                this.guid = character.guid;
                this.portraitOverride = character.portraitOverride;
            
                workers = character.workers;
                slaves = character.slaves;
                this.hunger = character.hunger;
                this.hp = character.hp;
                this.questNPC = character.questNPC;
                this.availableQuestIndex = character.availableQuestIndex;
                
                this.portraitVariationId = character.portraitVariationId;
                // -1 marks that no creature is mounted.
                this.creatureMountedId = character.mountedCreature?.creatureId ?? -1;
                // creaturesIds stays null when the character owns no creatures.
                if (!character.creatures.IsEmpty())
                {
                    creaturesIds = new System.Collections.Generic.List<int>();
                    for (int i = 0; i < character.creatures.Count; i++)
                    {
                        Creature creature = character.creatures[i];
                        creaturesIds.Add(creature.creatureId);
                    }
                }

                // -1 marks that no stats manager exists yet, so GetStats creates one later.
                statsManagerId = character.statsManager?.id ?? -1;
            }

            public virtual void SetBaseCharacter(Character character)
            {
                character.possessions = possessions;
                character.verbsUsedToday = verbsUsedToday;
                character.verbsUsed = verbsUsed;

                character.soul = soul;
                character.soul = soul;
            
                character.id = instanceID;
                character.characterId = characterId;
                // An empty saved guid is replaced with a new one.
                character.guid = guid.IsContent() ? guid : utility.NewGuid();
                character.portraitOverride = portraitOverride;
                character.workers = workers;
                character.slaves = slaves;
                character.hunger = hunger;
                character.hp = hp;
                character.questNPC = questNPC;
                character.availableQuestIndex = availableQuestIndex;
                character.portraitVariationId = portraitVariationId;
                // A mounted creature is a creature so temporarily don't need to fill reference.
                if (!creaturesIds.IsEmpty())
                {
                    character.creatures = new System.Collections.Generic.List<Creature>();
                    foreach (int id in creaturesIds)
                    {
                        // Creatures are looked up by id in the global creature registry, which
                        // must already hold them for these lookups to find them.
                        Creature creature = Creatures.Creatures.GetCreatureById(id);
                        character.creatures.Add(creature);
                    }
                }
                
                if (creatureMountedId != -1)
                {
                    character.mountedCreature = Creatures.Creatures.GetCreatureById(creatureMountedId);
                }

                if (statsManagerId != -1)
                {
                    // The stats manager is looked up by id the same way; with none saved, GetStats
                    // creates a fresh one on first use.
                    character.statsManager = StatsManagers.GetStatsManagerById(statsManagerId);
                }
            }
        }
    }
}
