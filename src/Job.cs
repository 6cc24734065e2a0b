/*
 * Models a character's job. It exposes the job's design data, decides whether the holder should be
 * working or can serve customers, makes items and gifts, tracks the key skill's tier, builds perk
 * tooltips, and saves and loads its own state. Create picks a concrete subclass for a JobType, and
 * subclasses override the virtual hooks for item making, weapon kinds, activity text, tooltips and
 * save rows. The holder is not stored on the job: it is looked up through Facts.job each time
 * Character is read, while workplace is a plain field. On load, a subclass row's Extract rebuilds
 * the job with its scalar state and design data, and FillReference restores the item and workplace
 * links from their saved ids.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// Implements ISaveable for the save system and ITextGenContext so that text generation can
    /// refer to the job by its context tags.
    /// </summary>
    public class Job : ISaveable, ITextGenContext
    {
        /// <summary>
        /// Item currently being made. It is saved by row id and restored in FillReference.
        /// </summary>
        public Item currentProductionItem;
        /// <summary>
        /// The three task fields are copied as they are into JobDataRow on save and back on load.
        /// The constructor resets them to the same defaults they are declared with.
        /// </summary>
        public bool haveATask = false;
        public int taskProgress = 0;
        public bool haveWhatINeed = true;
        /// <summary>
        /// Design data looked up by identifier in JobDataCache. Every property below reads through
        /// it, so it must be set before any of them is used. A save stores only its id.
        /// </summary>
        public JobDesignData data;
        /// <summary>
        /// Building where the job is done. IsAbleToProvideServices, FillPosition, Produce and
        /// AddWorkTask all depend on it.
        /// </summary>
        public Building workplace;

        /// <summary>
        /// Asks Facts.job which objects point at this job and takes the first Character, or null
        /// when none does. The lookup repeats on every read, so methods copy the result into a
        /// local.
        /// </summary>
        public Character Character
        {
            get
            {
                return Facts.job.SourcesOf(this).OfType<Character>().FirstOrDefault();
            }
        }
        public bool IsSelfEmployed
        {
            get
            {
                return data.isSelfEmployed;
            }
        }
        public string Name
        {
            get
            {
                return data.name;
            }
        }
        public WealthLevel IncomeLevel
        {
            get
            {
                return data.incomeLevel;
            }
        }
        /// <summary>
        /// Returns the design data's own list, not a copy, as do the other list properties here.
        /// </summary>
        public List<ItemTag> Needs
        {
            get
            {
                return data.needs;
            }
        }
        public List<ItemTag> Creates
        {
            get
            {
                return data.creates;
            }
        }
        public int StartTime
        {
            get
            {
                return data.startTime;
            }
        }
        /// <summary>
        /// EndTime is an exclusive hour bound in ShouldBeAtWork, while StartTime is inclusive.
        /// </summary>
        public int EndTime
        {
            get
            {
                return data.endTime;
            }
        }
        /// <summary>
        /// Day-of-week values tested in IsWorkday. Null means every day is a workday.
        /// </summary>
        public List<int> DaysOff
        {
            get
            {
                return data.daysOff;
            }
        }
        public Stat KeySkill
        {
            get
            {
                return data.keySkill;
            }
        }
        /// <summary>
        /// GetCurrentSkillTierData scans these from the last to the first, so they must be ordered
        /// by rising requiredExp.
        /// </summary>
        public JobSkillTierDesignData[] SkillTiers
        {
            get
            {
                return data.skillTiers;
            }
        }
        /// <summary>
        /// The four perk lists, one per friend state, are chosen in
        /// GetPerkPercentagesAtRelationshipState. Tooltips use only the first entry of each.
        /// </summary>
        public List<int> PerkPercentsCasualFriend
        {
            get
            {
                return data.perkPercentsCasualFriend;
            }
        }
        public List<int> PerkPercentsGoodFriend
        {
            get
            {
                return data.perkPercentsGoodFriend;
            }
        }
        public List<int> PerkPercentsCloseFriend
        {
            get
            {
                return data.perkPercentsCloseFriend;
            }
        }
        public List<int> PerkPercentsBestFriend
        {
            get
            {
                return data.perkPercentsBestFriend;
            }
        }
        public string Icon
        {
            get
            {
                return data.icon;
            }
        }
        public JobType JobType
        {
            get
            {
                return data.jobType;
            }
        }

        public bool MustBeFilledImmediately
        {
            get
            {
                return data.mustBeFilledImmediately;
            }
        }

        /// <summary>
        /// Each job instance gets its own list, starting with the two categories "common" and
        /// "local".
        /// </summary>
        public List<string> knowledgeCategories = new List<string>() { "common", "local" };

        #region constructor
        /// <summary>
        /// Always throws, so a job is never built without design data. Subclasses call the
        /// identifier constructor instead.
        /// </summary>
        public Job()
        {
            throw new Exception("Shouldn't be making empty: " + this.GetType().FullName);
        }
        /// <summary>
        /// Registers the job with JobDataCache before loading its design data by identifier, then
        /// resets the task state.
        /// </summary>
        public Job(string identifier)
        {
            JobDataCache.AddJob(this);
            this.HookUpDesignData(identifier);
            this.taskProgress = 0;
            this.haveATask = false;
            this.haveWhatINeed = true;
        }

        /// <summary>
        /// Hook for setting up a new hire. The base does nothing.
        /// </summary>
        public virtual void SetupNewJob()
        {

        }

        /// <summary>
        /// Hook for leaving the job. The base does nothing.
        /// </summary>
        public virtual void OnQuit()
        {

        }
        #endregion

        /// <summary>
        /// The checks run in a fixed order. Ship captains can always serve and sextons never can,
        /// decided before any workplace test. Any other job needs a workplace whose owner's job is
        /// this one, and a holder standing in it. A missing holder fails the last test, because
        /// null never equals the non-null workplace.
        /// </summary>
        public bool IsAbleToProvideServices()
        {
            if (JobType == JobType.ShipCaptain)
            {
                return true;
            }
            if (JobType == JobType.Sexton)
            {
                return false;
            }
            if (workplace == null)
            {
                return false;
            }
            if (workplace.Owner.Job != this)
            {
                return false;
            }

            if (Character?.currentLocation != workplace)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// On a workday, SetupWorkDay runs only if the workplace is available. Otherwise, or on a
        /// day off, the holder records a Job memory giving the reason. The holder is read once into
        /// a local because Character repeats its lookup.
        /// </summary>
        public virtual void AddWorkTask()
        {
            Character character = Character;


            if (IsWorkday(Game.Instance.Now))
            {
                if (workplace.IsAvailable())
                {
                    this.SetupWorkDay();
                    return;
                }
                else
                {
                    character.brain.Remember(MemoryType.Job, character, "Workplace is not available", null, null);
                    return;
                }
            }
            else
            {
                character.brain.Remember(MemoryType.Job, character, "Today is my day off!", null, null);
                return;
            }
        }

        /// <summary>
        /// Start a new day, setting up the character's work
        /// </summary>
        protected virtual void SetupWorkDay()
        {
            // do nothing
        }

        protected virtual void OnStartNewTask()
        {
            // nothing needed
        }

        /// <summary>
        /// Same location test as the last step of IsAbleToProvideServices, but it expects a holder
        /// to be present.
        /// </summary>
        protected virtual bool AtWorkSite()
        {
            return Character.currentLocation == this.workplace;
        }

        /// <summary>
        /// Base jobs always report available; subclasses may narrow this.
        /// </summary>
        public virtual bool IsAvailable()
        {
            return true;
        }

        /// <summary>
        /// Make "Things" that can then be traded
        /// </summary>
        /// <param name="tag">The thing we are asking to be made</param>
        /// <param name="quantity">How many to make.  Returns list of things.</param>
        /// <returns>A list of Things, made</returns>
        public virtual List<Item> Produce(ItemTag tag, int quantity = 1)
        {
            // Returns an empty list, never null, when the job cannot make the tag, so callers can
            // always iterate the result.
            List<Item> items = new List<Item>();

            if (Creates == null || Creates.IsEmpty())
            {
                // I can't produce anything!
                return items;
            }
            if (!Creates.Contains(tag))
            {
                // I can't produce this thing
                return items;
            }

            // A quantity of zero or less runs no iterations and gives an empty list. Each item
            // comes from the subclass's MakeItemFromTag and is used without a null check, so that
            // method must return an item for every tag in Creates. Each item is stamped with the
            // holder's full name and the workplace's town name.
            for (int i = 0; i < quantity; i++)
            {
                Item item = MakeItemFromTag(tag);
                item.creator = Character.FullName;
                item.origin = workplace.town.name;
                items.Add(item);
            }

            return items;
        }

        protected virtual Item MakeItemFromTag(ItemTag tag)
        {
            return null;
        }

        /// <summary>
        /// Builds one new item per template id listed in the current skill tier's
        /// availableItemGifts. With no tier (key skill None, no tiers, or skill below every tier)
        /// or no list, the result is empty. For example, a tier listing two ids yields two fresh
        /// items on each call.
        /// </summary>
        public List<Item> GetGift()
        {
            List<Item> gifts = new List<Item>();

            JobSkillTierDesignData skillTier = GetCurrentSkillTierData();
            if (skillTier == null)
            {
                return gifts;
            }

            string[] giftArray = skillTier.availableItemGifts;
            if (giftArray == null)
            {
                return gifts;
            }

            foreach (string gift in giftArray)
            {
                Item item = Item.CreateByTemplateId(gift);
                gifts.Add(item);
            }

            return gifts;
        }

        /// <summary>
        /// Gifts are checked before the relationship, so a job with no gifts answers false even
        /// when the holder or relationship is missing. With gifts, a missing holder or relationship
        /// throws, and the answer is whatever IsCasualFriend reports.
        /// </summary>
        public bool IsAbleToGiveGiftToPlayer()
        {
            JobSkillTierDesignData skillTier = GetCurrentSkillTierData();
            if (skillTier == null)
            {
                return false;
            }
            if ((skillTier.availableItemGifts?.Length ?? 0) == 0)
            {
                return false;
            }

            if (Character?.GetRelationship(Game.Instance.player) == null)
            {
                throw new Exception("Trying to ask if I can give a gift, but have no relationship");
            }
            if (Character.GetRelationship(Game.Instance.player).IsCasualFriend())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a new hire's key skill to a random value inside one tier. A tier level is drawn
        /// first, then a value between that tier's requiredExp and one below the next tier's.
        /// </summary>
        public void RaiseCharacterStatToRequirement(System.Random random, Character c)
        {
            JobSkillTierDesignData[] skillTiers = this.data.skillTiers;

            float[] percents = new float[skillTiers.Length];
            int[] levels = new int[skillTiers.Length];
            // Fills the levels and percents arrays by the same index, so each tier's
            // chanceNewHireStartsAtTier is the weight of its own level.
            for (int i = 0; i < percents.Length; i++)
            {
                levels[i] = skillTiers[i].skillTierLevel;
                float percent = skillTiers[i].chanceNewHireStartsAtTier;
                percents[i] = percent;
            }

            int tierLevelChosen = utility.ChooseWeightedCustom(random, levels, percents);
            JobSkillTierDesignData tier = GetSkillTierData(tierLevelChosen);
            int min = tier.requiredExp;

            // Example: tiers needing 0, 20 and 50 with level 2 drawn give the range 20 to 49. The
            // highest tier has no next level, so min and max are both its requiredExp, for example
            // 50 to 50.
            JobSkillTierDesignData nextTier = GetSkillTierData(tierLevelChosen + 1);
            int max;
            if (nextTier != null)
            {
                max = nextTier.requiredExp - 1;
            }
            else
            {
                max = tier.requiredExp;
            }


            int newValue = utility.RandomRangeWeighted(random, min, max);
            c.SetStat(this.KeySkill, newValue);
        }

        /// <summary>
        /// Hires the town's best person at the key skill. Does nothing when there is no workplace.
        /// </summary>
        public void FillPosition()
        {
            if (workplace == null)
            {
                return;
            }

            Character bestAtJob = workplace.town.GetBestAt(this.KeySkill);

            this.FillPosition(bestAtJob);
        }

        /// <summary>
        /// Assigns the worker first, then removes every opening in Facts.jobOpenings that refers to
        /// this job, so the position is no longer listed. Requires a workplace.
        /// </summary>
        public void FillPosition(Character worker)
        {
            workplace.AssignWorker(this, worker);

            // remove jobs openings at my workplace
            workplace.RemoveAll(Facts.jobOpenings, (x) => { return x.job == this; });
        }

        /// <summary>
        /// A null DaysOff is logged and treated as a workday. Otherwise the date's DayOfWeek must
        /// not be in the list.
        /// </summary>
        public bool IsWorkday(WorldDate wd)
        {
            if (DaysOff == null)
            {
                UnityEngine.Debug.Log("workdays not set for " + Character.ToString());
                return true;
            }
            return !DaysOff.Contains(wd.DayOfWeek);
        }

        /// <summary>
        /// Example: StartTime 8 and EndTime 17 give true on workdays from hour 8 through 16, and
        /// false at 17.
        /// </summary>
        public virtual bool ShouldBeAtWork()
        {
            WorldDate time = Game.Instance.Now;
            if (IsWorkday(time))
            {
                if (time.Hour >= StartTime && time.Hour < EndTime)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only ever raises the skill. A holder whose raw key skill already meets tier level 1's
        /// requiredExp keeps it. Otherwise RaiseCharacterStatToRequirement sets a new value,
        /// possibly in a higher tier. Needs a tier with level 1.
        /// </summary>
        public void SetCharacter(System.Random random, Character c)
        {
            JobSkillTierDesignData skillTier = GetSkillTierData(1);
            if (c.GetRawStatValue(this.KeySkill) < skillTier.requiredExp)
            {
                RaiseCharacterStatToRequirement(random, c);
            }
        }

        /// <summary>
        /// Default activity text; subclasses supply their own phrases.
        /// </summary>
        public virtual string GetWorkActivity(bool firstPerson = true)
        {
            return "napping in the corner";
        }

        /// <summary>
        /// With a holder, the greeting comes from Brain, chosen by the holder's education level and
        /// mood for the GreetWorkplace stimulus. Without a holder it is the fixed "Welcome!".
        /// </summary>
        public virtual string GetOpener()
        {
            Character c = Character;
            if (c != null)
            {
                return Brain.GetResponse(c.brain.educationLevel, c.brain.mood, Brain.Stimulus.GreetWorkplace);
            }
            return "Welcome!";
        }
        
        /// <summary>
        /// Picks one type from this job's GetWeaponTypes and passes it with a d10 roll to
        /// Weapon.CreateWeapon, using the shared utility.random.
        /// </summary>
        public Weapon GenerateWeaponForAdventuring()
        {
            List<WeaponType> types = GetWeaponTypes();
            return Weapon.CreateWeapon(utility.random, utility.ChooseOne(utility.random, types), utility.d10(utility.random), false, true);
        }

        /// <summary>
        /// Base weapon choices; subclasses replace the list.
        /// </summary>
        protected virtual List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType> { WeaponType.Axe, WeaponType.Sword1H };
        }

        /// <summary>
        /// Returns the raw stat truncated to an int. Jobs with no key skill report 0 without
        /// reading the holder; any other job needs one.
        /// </summary>
        public int GetSkillLevel()
        {
            if (KeySkill == Stat.None)
            {
                return 0;
            }

            return (int)Character.GetRawStatValue(KeySkill);
        }

        /// <summary>
        /// The tier is read before and after the stat is set. A change that crosses a tier boundary
        /// regenerates the workplace's inventory, and one that stays within a tier does not.
        /// Example: with levels 1, 2 and 3 needing 0, 20 and 50, raising a skill of 48 by 3 gives
        /// 51 and moves it from level 2 to level 3.
        /// </summary>
        public void AdjustSkillLevel(float amount)
        {
            Character c = Character;

            // The amount is truncated toward zero before it is added: 0.9 changes nothing and -1.5
            // takes off 1. The sum is clamped to 0..100.
            int newValue = Math.Clamp(((int)c.GetRawStatValue(KeySkill)) + (int)amount, 0, Constants.GeneralStatMax);

            int oldSkillTier = GetCurrentSkillTierLevel();
            c.SetStat(KeySkill, newValue);

            if (GetCurrentSkillTierLevel() != oldSkillTier)
            {
                this.workplace.RegenerateInventory();
            }

            // The relationship UI is refreshed only when this holder is the NPC currently shown.
            if (c == Game.Instance.CurrentNPC)
            {
                // need to update relationship screen with new values
                WindowConversation.UpdateRelationshipUI(c.GetRelationship(Game.Instance.player), c);
            }
        }

        /// <summary>
        /// Falls back to level 1 when no tier applies, including jobs with no key skill or no
        /// tiers.
        /// </summary>
        public int GetCurrentSkillTierLevel()
        {
            return GetCurrentSkillTierData()?.skillTierLevel ?? 1;
        }

        public JobSkillTierDesignData GetCurrentSkillTierData()
        {
            if (KeySkill == Stat.None)
            {
                return null;
            }

            if (SkillTiers == null)
            {
                return null;
            }

            // what's my skill level?
            int skill = GetSkillLevel();
            JobSkillTierDesignData tier = null;
            // Stops at the first tier, from the highest index down, whose requiredExp the skill
            // meets. Example: with requirements 0, 20 and 50 and a skill of 35, the tier needing
            // 50 is skipped and the one needing 20 is picked. A skill below every requirement
            // leaves null.
            for (int index = SkillTiers.Length - 1; index >= 0; index--)
            {
                if (skill >= this.SkillTiers[index].requiredExp)
                {
                    tier = this.SkillTiers[index];
                    break;
                }
            }
            return tier;
        }

        /// <summary>
        /// Returns null at the highest tier, because no tier has the next level.
        /// </summary>
        public JobSkillTierDesignData GetNextSkillTierData()
        {
            int skillTier = GetCurrentSkillTierLevel();
            return GetSkillTierData(skillTier + 1);
        }

        /// <summary>
        /// Searches by skillTierLevel rather than by array index, so levels need not match
        /// positions. Returns null when no tier has the level.
        /// </summary>
        public JobSkillTierDesignData GetSkillTierData(int skillTier)
        {
            for (int index = 0; index < this.data.skillTiers.Length; index++)
            {
                if (this.data.skillTiers[index].skillTierLevel == skillTier)
                {
                    return data.skillTiers[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a list of percentages that are associated with my perks
        /// </summary>
        public List<int> GetPerkPercentages()
        {
            // A job with no holder gets an empty list.
            List<int> percentages = new List<int>();
            Character c = Character;
            if (c == null)
            {
                return percentages;
            }

            // A holder with no relationship to the player is treated as a casual friend.
            Relationship rel = c.RelationshipWithPlayer();
            RelationshipState rs;
            if (rel == null)
            {
                rs = RelationshipState.CasualFriend;
            }
            else
            {
                rs = rel.GetState();
            }

            return GetPerkPercentagesAtRelationshipState(rs);
        }

        /// <summary>
        /// Maps the four friend states to the design data's own lists; any other state gets a new
        /// empty list. A list that is missing from the design data comes back as null.
        /// </summary>
        public List<int> GetPerkPercentagesAtRelationshipState(RelationshipState state)
        {
            List<int> percentages;
            switch (state)
            {
                case RelationshipState.CasualFriend:
                    percentages = PerkPercentsCasualFriend;
                    break;
                case RelationshipState.GoodFriend:
                    percentages = PerkPercentsGoodFriend;
                    break;
                case RelationshipState.CloseFriend:
                    percentages = PerkPercentsCloseFriend;
                    break;
                case RelationshipState.BestFriend:
                    percentages = PerkPercentsBestFriend;
                    break;
                default:
                    percentages = new List<int>();
                    break;
            }

            return percentages;
        }

        /// <summary>
        /// True only for weaponsmiths, merchants, armorers and outfitters. The test is by runtime
        /// type, so subclasses of those count too, and the method can be overridden.
        /// </summary>
        public virtual bool DoesPerksAffectPurchases()
        {
            return this is JobWeaponsmith || this is Merchant || this is JobArmorer || this is JobMerchantOutfitter;
        }

        /// <summary>
        /// Shows the first percentage for the current state. Then, after a blank line and an "At
        /// &lt;state&gt;:" heading, it shows the first percentage for the next state. Requires a
        /// holder with a relationship to the player.
        /// </summary>
        public string GetFullJobPerkTooltip()
        {
            RelationshipState rs = this.Character.RelationshipWithPlayer().GetState();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // prepend perks they have unlocked
            List<int> currentLevelPercentages = GetPerkPercentagesAtRelationshipState(rs);
            if (currentLevelPercentages.Count > 0)
            {
                sb.AppendLine(GetJobPerkTooltip(currentLevelPercentages[0]));
            }

            if (rs != RelationshipState.BestFriend)
            {
                // append perks they will unlock
                RelationshipState nextRelationshipLevel = Relationship.GetNextHighestRelationshipState(rs);
                // If the next state offers no perks, the casual-friend list is previewed under
                // that heading instead.
                if (GetPerkPercentagesAtRelationshipState(nextRelationshipLevel).Count == 0)
                {
                    nextRelationshipLevel = RelationshipState.CasualFriend;
                }

                List<int> nextLevelPercentages = GetPerkPercentagesAtRelationshipState(nextRelationshipLevel);
                if (nextLevelPercentages.Count > 0)
                {
                    sb.AppendLine();
                    sb.AppendLine(string.Format("At {0}:", nextRelationshipLevel.ToSpacedString()));
                    sb.AppendLine(GetJobPerkTooltip(nextLevelPercentages[0]));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The base tooltip is empty; subclasses word the percentage themselves.
        /// </summary>
        public virtual string GetJobPerkTooltip(int value)
        {
            return "";
        }

        #region ITextGen

        /// <summary>
        /// Returns a new list on each read, and subclasses may add tags.
        /// </summary>
        public virtual List<string> ContextTags
        {
            get
            {
                return new List<string> { "job" };
            }
        }

        /// <summary>
        /// Maps each context tag, lowercased, to this job. Two tags that are equal after
        /// lowercasing make Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, object> GetDefaultSources()
        {
            Dictionary<string, object> defaults = new Dictionary<string, object>();
            foreach (string tag in ContextTags)
            {
                defaults.Add(tag.ToLower(), this);
            }
            return defaults;
        }

        #endregion

        /// <summary>
        /// Draws from every JobType value. A value with no case in Create makes the call throw
        /// ArgumentException.
        /// </summary>
        public static Job GetRandom()
        {
            List<JobType> types = Enum.GetValues(typeof(JobType)).Cast<JobType>().ToList();
            return Create(types.ChooseOne());
        }

        /// <summary>
        /// Most names map directly to classes, but Merchant maps to Merchant, Outfitter to
        /// JobMerchantOutfitter and SoldierCaptain to JobGuardCaptain.
        /// </summary>
        public static Job Create(JobType type)
        {
            Job j;
            switch (type)
            {
                case JobType.Actor:
                    j = new JobActor();
                    break;
                case JobType.Alchemist:
                    j = new JobAlchemist();
                    break;
                case JobType.Artist:
                    j = new JobArtist();
                    break;
                case JobType.Banker:
                    j = new JobBanker();
                    break;
                case JobType.Beggar:
                    j = new JobBeggar();
                    break;
                case JobType.Blacksmith:
                    j = new JobBlacksmith();
                    break;
                case JobType.Carpenter:
                    j = new JobCarpenter();
                    break;
                case JobType.ConclaveChapterHead:
                    j = new JobConclaveChapterHead();
                    break;
                case JobType.Fieldworker:
                    j = new JobFieldworker();
                    break;
                case JobType.Fisherman:
                    j = new JobFisherman();
                    break;
                case JobType.GlassMaker:
                    j = new JobGlassMaker();
                    break;
                case JobType.Harbormaster:
                    j = new JobHarbormaster();
                    break;
                case JobType.Healer:
                    j = new JobHealer();
                    break;
                case JobType.Herbalist:
                    j = new JobHerbalist();
                    break;
                case JobType.Herder:
                    j = new JobHerder();
                    break;
                case JobType.Innkeeper:
                    j = new JobInnkeeper();
                    break;
                case JobType.Jeweler:
                    j = new JobJeweler();
                    break;
                case JobType.Logger:
                    j = new JobLogger();
                    break;
                case JobType.Mayor:
                    j = new JobMayor();
                    break;
                case JobType.Hero:
                    j = new JobHero();
                    break;
                case JobType.HouseMage:
                    j = new JobHouseMage();
                    break;
                case JobType.Miner:
                    j = new JobMiner();
                    break;
                case JobType.Papermaker:
                    j = new JobPapermaker();
                    break;
                case JobType.Sexton:
                    j = new JobSexton();
                    break;
                case JobType.Shipwright:
                    j = new JobShipwright();
                    break;
                case JobType.ShipCaptain:
                    j = new JobShipCaptain();
                    break;
                case JobType.Slaver:
                    j = new JobSlaver();
                    break;
                case JobType.Soldier:
                    j = new JobSoldier();
                    break;
                case JobType.Stonecutter:
                    j = new JobStonecutter();
                    break;
                case JobType.Tailor:
                    j = new JobTailor();
                    break;
                case JobType.Weaver:
                    j = new JobWeaver();
                    break;
                case JobType.Merchant:
                    j = new Merchant();
                    break;
                case JobType.Trader:
                    j = new JobTrader();
                    break;
                case JobType.Moneylender:
                    j = new JobMoneylender();
                    break;
                case JobType.Armorer:
                    j = new JobArmorer();
                    break;
                case JobType.Brewer:
                    j = new JobBrewer();
                    break;
                case JobType.Distiller:
                    j = new JobDistiller();
                    break;
                case JobType.Outfitter:
                    j = new JobMerchantOutfitter();
                    break;
                case JobType.SoldierCaptain:
                    j = new JobGuardCaptain();
                    break;
                case JobType.TheatreDirector:
                    j = new JobTheatreDirector();
                    break;
                case JobType.Vinter:
                    j = new JobVinter();
                    break;
                case JobType.Weaponsmith:
                    j = new JobWeaponsmith();
                    break;


                default:
                    throw new ArgumentException("Unknown job type: " + type);
            }

            return j;
        }
        
        /// <summary>
        /// Replaces data with the cached design data for the identifier.
        /// </summary>
        protected void HookUpDesignData(string identifier)
        {
            data = JobDataCache.GetData(identifier);
        }

        public enum WorkSchedule
        {
            OneDayOff, FirstDayOff, NoDayOff
        }

        #region Saving and Loading

        /// <summary>
        /// Save row for the base job state. Object links are stored as ulong row ids, with 0 for a
        /// missing item or workplace. The design data is stored only by its id in templateId.
        /// </summary>
        public class JobDataRow : BaseDataRow
        {
            public bool haveATask;
            public int taskProgress;
            public bool haveWhatINeed;

            public ulong currentProductionItem;
            public ulong character;
            public ulong workplace;

            public string templateId;

            /// <summary>
            /// Each subclass row overrides this to build its own job type; the base row always
            /// throws.
            /// </summary>
            public override ISaveable Extract()
            {
                throw new Exception("Shouldn't be loading pure 'job' types, but extended ones instead");
            }

            /// <summary>
            /// Restores the task fields and design data on a job that has already been built. The
            /// item and workplace ids are resolved separately in FillReference.
            /// </summary>
            public virtual void SetBaseJob(Job job)
            {
                job.haveATask = haveATask;
                job.taskProgress = taskProgress;
                job.haveWhatINeed = haveWhatINeed;
                
                job.data = JobDataCache.GetData(templateId);
            }

            /// <summary>
            /// Saving the item and workplace calls their own CreateDataRow, which returns their row
            /// ids. templateId stays null when no design data is set.
            /// </summary>
            public virtual void SetBaseJobRow(Job job)
            {
                haveATask = job.haveATask;
                taskProgress = job.taskProgress;
                haveWhatINeed = job.haveWhatINeed;
                
                currentProductionItem = job.currentProductionItem?.CreateDataRow() ?? 0;
                workplace = job.workplace?.CreateDataRow() ?? 0;

                templateId = job.data?.id;
            }
        }

        /// <summary>
        /// If this job was already reached in the current save, the id recorded in visitedObjects
        /// is returned, so the job gets only one row. Otherwise the new row goes to SaveRow before
        /// its fields are filled. Subclasses repeat this with their own row type so that Extract
        /// rebuilds the right class.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            JobDataRow row = new JobDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }

        /// <summary>
        /// Turns the saved ids back into objects with GameSaveSystem.GetById. The as casts leave a
        /// field null if the id resolves to an object of another type.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            JobDataRow data = row as JobDataRow;

            this.currentProductionItem = GameSaveSystem.GetById(data.currentProductionItem) as Item;
            this.workplace = GameSaveSystem.GetById(data.workplace) as Building;
        }

        #endregion
    }
}
