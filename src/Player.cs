/*
 * Holds the player character's state and rules: stamina, mana (Ara), action points, hunger, taste,
 * study, overexertion, monthly star and gift processing, bills, and save/load. Setters for
 * ActionPoints, Stamina and Ara clamp their values and push any excess into another stat, so
 * changes made through them can touch more than one stat. Sleep, HandleHunger and ProcessMonth are
 * the periodic entry points; each runs its steps in a fixed order over shared fields such as
 * study, exertionLevel, tasteHistory and the star lists. Saving goes through CreateDataRow and the
 * nested PlayerDataRow, which store references as ids. Loading goes through Extract, then
 * FillReference, which resolves those ids back into objects and queues a one-time equipment check
 * for after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Archmage.ChunkyMageTower;
using Archmage.GameEvaluates;
using Archmage.Stats;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using UnityEngine;
using Random = System.Random;

namespace Archmage
{
    public class Player : Character
    {
        #region Inspector

        public string silhouettePath;
        /// <summary>
        /// Backing field for ActionPoints. PlayerDataRow reads and writes it directly, so a
        /// restored value skips the setter's clamping and mana conversion.
        /// </summary>
        private int actionPoints;
        /// <summary>
        /// Mana granted for each action point set above maxActionPoints; the ActionPoints setter
        /// does this conversion.
        /// </summary>
        private int manaPerUnusedAP = 2;
        public string Seed;
        public Book currentBook;
        public Calendar playerCalendar = new Calendar();
        public List<Spell> spells = new List<Spell>();
        public int playerTerrainHeight;
        public float study;
        public int exertionLevel;
        public StatExpManager statExp;
        public List<Character> stars = new List<Character>();
        public List<Character> superStars = new List<Character>();
        public int persuadeChecks;

        /// <summary>
        /// Backing field for Stamina. Save and load copy it directly, so restoring skips the
        /// Wellbeing spill-over, the tutorials and the StaminaChanged event.
        /// </summary>
        private float _stamina;

        public List<Location> ownedBuildingsAndLand = new List<Location>();
        /// <summary>
        /// Each entry is (date after which it counts as expired, quality experienced). Taste
        /// averages the second item, and ExpireTaste drops entries by the first.
        /// </summary>
        public List<Tuple<WorldDate, float>> tasteHistory = new List<Tuple<WorldDate, float>>();
        public float fame;
        public bool hasShownMidMonthBillNotification = false;

        /// <summary>
        /// Tunable value that appears in no shown code path.
        /// </summary>
        [DesignAttribute] public float staminaGainedPerBonusMana = .25f;
        public float maxStamina = 100;
        public string notes = "";
        public Tracks mostRecentTracksSearched;
        public List<TowerInventory> towerInventories = new List<TowerInventory>();

        //*******BEHAVIOUR RELATED VARIABLES**************

        [DesignAttribute] public int BrainDamageChance = 5;

        /// <summary>
        /// Gift-roll percentage: base plus one step per casual friend, capped at the max. See
        /// AttemptReceiveGifts for worked numbers.
        /// </summary>
        [DesignAttribute] public int baseNPCJobGiftChance = 20;
        [DesignAttribute] public int additionalNPCJobGiftChancePerNPC = 10;
        [DesignAttribute] public int maxNPCJobGiftChance = 90;
        #endregion

        #region Properties

        public int ActionPoints
        {
            get => actionPoints;
            set
            {
                // While developer tools lock core stats, the assignment is dropped entirely, so
                // the value stays as it was.
                if (DeveloperTools.isLockingCorePlayerStats) return;
                actionPoints = value;
                if (actionPoints < 0) actionPoints = 0;

                // Points above the cap become Ara at manaPerUnusedAP each. Example: max 5, set to
                // 8, difference 3, Ara += 6, points end at 5. Ara is clamped to raw MaxMana, so
                // some of that mana can be lost.
                if (actionPoints > maxActionPoints)
                {
                    var difference = actionPoints - maxActionPoints;
                    Ara += (difference * manaPerUnusedAP);
                    actionPoints = maxActionPoints;
                }
            }
        }

        public PlayerSoul PlayerSoul => (PlayerSoul)soul;


        /// <summary>
        /// Half the current action points, truncated: 7 points give 3.
        /// </summary>
        public int encounterMaxActionPoints => (int)(ActionPoints / 2f);

        public event Action<int> StaminaChanged;
        public event Action<int> AraChanged;

        #endregion


        #region METHODS

        #region Init
        /// <summary>
        /// Order matters here. InitializePlayerStats sets MaxHP before HP is read from it. The
        /// inventory must exist before spells are hooked up, gold is set and starting items are
        /// added. Spells.HookUpPlayer is awaited synchronously with Wait, so Init blocks until it
        /// finishes.
        /// </summary>
        public override void Init(Random random)
        {
            id = Game.Instance.GetNextId();
            Seed = Guid.NewGuid().ToString("N");
            brain = new Brain(random, this);
            traveler = new TravelComponent(this);
            buffs.character = this;
            CreateSoul();
            this.Set(Facts.job, null);
            this.Set(Facts.personality, new PlayerPersonality(this));
            this.Set(Facts.gender, (GenderData)true);
            Facts.birth.SetByAge(this, 17);
            this.AddMilestone(new MilestoneBirthday(this));
            this.Set(Facts.firstName, "Player");

            this.Set(Facts.familyImmediate, Family.CreateFamilyWithOnlySelf(this));

            SetExpiration(random);
            InitializePlayerStats();

            inventory = new InventoryPlayer(this);

            playerCalendar = Calendar.CreateCommonCalendar();

            Spells.HookUpPlayer(this).Wait();

            HP = GetTotalStatValue(Stat.MaxHP);

            Wellbeing = 50;

            Hunger = 200;

            // Goes through the Stamina setter, so it is clamped to maxStamina and StaminaChanged
            // fires.
            Stamina = maxStamina;

            inventory.SetGold(250);

            study = 0;

            persuadeChecks = 1;

            currentLocation = null;

            // Goes through the ActionPoints setter. Any amount above maxActionPoints turns into
            // Ara.
            ActionPoints = actionPointsGainedPerRound;

            portraitOverride = "character-head2";
            silhouettePath = "archmage1";

            // The equipment manager shares the player's carried inventory;
            // HandleErrantEquippedWeapons later checks the equipped weapon against it.
            EquipmentManager.equipmentInventory = inventory;
            inventory.name = "Carrying";

            // The Magic interest gets a d6 roll, and every interest, including Magic, is marked
            // known.
            Interests.interests[Interests.Magic] = new Interest(Interests.Magic, Defiance.utility.d6(random));
            foreach (Interest interest in Interests.interests.Values)
                interest.known = true;

            //Jokes
            for (int i = 0; i < 10; i++)
            {
                Joke.NewJoke(random);
            }

            statExp = new StatExpManager(this);

            knownRecipes.Add(new RecipePorridge());

            inventory.Add(new Torch(), true);
            inventory.Add(new TrailRations(10), true);
            inventory.Add(new TrailRations(10), true);
            inventory.Add(new DrinkCommonWine(), true);

            playerCalendar.StartData(random);
        }

        protected override void CreateSoul()
        {
            soul = new PlayerSoul();
        }

        public override string GetMapIcon()
        {
            return "characterpointer 1c";
        }

        public override float GetMapIconScale()
        {
            return .3f;
        }


        /// <summary>
        /// Sets MaxHP to 50 and adds to Strength, HandleAnimal and MovementSpeed on top of their
        /// existing values. It also unlocks the bedroom and study-room blueprints.
        /// </summary>
        void InitializePlayerStats()
        {
            var stats = GetStats();
            stats.SetStat(Stat.MaxHP, 50);
            stats.AdjustStat(Stat.Strength,20);
            stats.AdjustStat(Stat.HandleAnimal,15);
            stats.AdjustStat(Stat.MovementSpeed,50);
            stats.SetBool("BlueprintBedroom", true);
            stats.SetBool("BlueprintStudyRoom", true);
        }

        #endregion


        #region Utility

        /// <summary>
        /// A joke already in KnownJokes returns a polite refusal with no stat changes. A new joke
        /// is learned and gives both sides funniness in Wellbeing and three times funniness in
        /// relationship. Example: funniness 2 gives +2 Wellbeing each and a relationship change of
        /// +6, recorded in both characters' memories.
        /// </summary>
        public override string HearJoke(Joke j, Character teller, SkillTestResult str)
        {
            var report = "";
            var relBonus = 0;
            var wbChange = 0;

            // Cleared before the known-joke check, so the teller stops trying even when the joke
            // is rejected.
            teller.tellJokeNow = false;

            if (KnownJokes.Contains(j))
            {
                return Tag.Narrator("\nYou politely tell " + teller.FirstName + " you've heard that one before.");
            }

            KnownJokes.Add(j);
            Game.Instance.Notice("Learned new joke: " + Tag.Skill(j.name), false);
            wbChange = j.funniness;
            relBonus = j.funniness * 3;

            report += string.Format("\nRelationship {0}.  Wellbeing {1}", Tag.GoodBadNumber(relBonus),
                Tag.GoodBadNumber(wbChange));
            Wellbeing += wbChange;
            teller.Wellbeing += wbChange;
            teller.Interact(MemoryType.Joke, "Joke " + j.name, this, relBonus);
            Interact(MemoryType.Joke, "Joke " + j.name, teller, relBonus);

            MasterAudioObjectController.PlaySound(IsMale ? "LaughMale" : "LaughFemale"); //laughing sounds

            return report;
        }

        /// <summary>
        /// Sleep passes game time up to 9 o'clock the next day and applies recovery along the way.
        /// It also resets per-day counters (study, persuade checks through Refresh, exertion) and
        /// dispatches the slept event last.
        /// </summary>
        public void Sleep(float staminaRecovery, float hpRecovery, float wellbeingRecovery)
        {
            // The wellbeing buff is picked from the wellbeing projected after recovery, before the
            // recovery is actually added further down.
            if (!IsBuffActive(BuffType.Wellbeing))
            {
                var t = WellbeingBuff.Generate(Wellbeing + wellbeingRecovery);
                if (t != null)
                    AddBuff(t, false);
            }

            Stamina = Stamina + staminaRecovery;

            // Scales HP recovery by the HealingFromSleep stat converted with ToPercent, then adds
            // the result to current HP.
            hpRecovery = hpRecovery + hpRecovery * GetTotalStatValue(Stat.HealingFromSleep).ToPercent();
            HP = HP + hpRecovery;

            Wellbeing += wellbeingRecovery;

            study = 0;

            Refresh();
            // The drunk check has to come before BloodAlcohol is zeroed on the next line; swapping
            // them would stop hangovers from ever being applied.
            if (this.Drunk())
                AddBuff(new Hangover(this), false);

            SetStat(Stat.BloodAlcohol, 0);

            // Computed before PassHours moves the clock; afterwards the distance to tomorrow's 9
            // o'clock would be wrong.
            var hoursOfSleep = GetHoursOfSleep();
            Game.Instance.PassHours(hoursOfSleep);
            RemoveOverexertion();

            if (currentLocation is Building building)
                building.stayTheNight = false;
            GameEvaluates.EventCharacterSlept.Dispatch(this).Wait();
        }

        public float GetHoursOfSleep()
        {
            var wakeup = GetWakeUpTime();
            var now = Game.Instance.Now;
            // Time from now until 9 o'clock tomorrow, in fractional hours. Sleeping at 23:00 gives
            // 10 hours.
            return (wakeup - now).InPartialHours;
        }

        WorldDate GetWakeUpTime()
        {
            return Game.Instance.Now.GetTomorrowAtTime(9);
        }

        public void Refresh()
        {
            // One check plus one for every full 10 points of Persuasion. Persuasion 25 gives 1 + 2
            // = 3 checks.
            persuadeChecks = 1 + (int)(GetTotalStatValue(Stat.Persuasion) / 10f);
            Game.Instance.Notice("Well rested, skills are refreshed.", false);
        }

        public void Equip(Equipment equipment)
        {
            EquipmentManager.Equip(equipment);
        }

        /// <summary>
        /// Returns the name of the gem with the lowest power that still meets the requested power,
        /// or null when no gem is strong enough. The list is not sorted, so the loop scans for the
        /// minimum.
        /// </summary>
        public string GetMinimumGemForPower(float power)
        {
            var sorted = Game.gemList.Values.Where(x => x.power >= power).ToList();
            var test = sorted.FirstOrDefault();
            foreach (var g in sorted)
            {
                if (g.power <= test.power)
                    test = g;
            }

            return test?.name;
        }

        public string GetPlayerHPDescription()
        {
            return "HP: " + HP + "/" + GetTotalStatValue(Stat.MaxHP);
        }
        public float Stamina
        {
            get => _stamina;
            // Negative results are not simply floored. The deficit is taken from Wellbeing
            // instead. Example: stamina 3 with 10 subtracted gives -7, so Wellbeing drops by 7 and
            // stamina ends at 0. The value is then capped at maxStamina.
            set
            {
                if (DeveloperTools.isLockingCorePlayerStats) return;
                var prior = _stamina;
                _stamina = value;
                if (_stamina < 0)
                {
                    Wellbeing += _stamina;
                    _stamina = 0;
                }

                if (_stamina > maxStamina) _stamina = maxStamina;

                // The Stamina tutorial is checked on any drop. The restore tutorial is checked
                // whenever stamina is below half of max, whether it rose or fell.
                if (_stamina < prior)
                    Game.Instance.CheckTutorial(Tutorial.Stamina);

                if (_stamina < .5f * maxStamina)
                    Game.Instance.CheckTutorial(Tutorial.StaminaRestore);

                // Listeners receive the truncated integer value.
                StaminaChanged?.Invoke((int)_stamina);
            }
        }

        public override string ToString()
        {
            // While the application is loading, returns a bare label without touching any stats.
            if(ApplicationMaster.isLoading)
                return "Player";
            return string.Format("Player - Stamina: {0:P0} HP: {1}/{2} Age: {3}", Stamina, HP,GetTotalStatValue(Stat.MaxHP), GetAge());
        }

        public void LearnPower(School school, float amount)
        {
            var s = Game.GetStatFromSchool(school);
            AdjustStat(s, amount);
        }
        /// <summary>
        /// Mean quality of all tasteHistory entries, or 10 when the history is empty. Entries stay
        /// in the mean until ExpireTaste removes them.
        /// </summary>
        public float Taste
        {
            get
            {
             
                if (tasteHistory.Count == 0)
                    return 10;

                float sum = 0;
                int count = 0;
                foreach (var t in tasteHistory)
                {
                    sum += t.Item2;
                    count++;
                }

                return sum / count;

            }
        }

        public float Ara 
        { 
            get => _mana;
            // Clamped between 0 and the raw MaxMana stat value, not the total value, so bonuses on
            // top of the raw stat do not raise the cap.
            set
            {
                if (DeveloperTools.isLockingCorePlayerStats) return;
                var statMax = GetStats().GetRawStatValue(Stat.MaxMana);
                _mana = Mathf.Clamp(value, 0f, statMax);
                AraChanged?.Invoke((int)_mana);
            }
        }
        private float _mana;

        public override Location currentLocation
        {
            get => currentLocationOverride;
            set => currentLocationOverride = value;
        }
        private Region currentLandmass;
        private Location currentLandmassCalculatedFrom;
        #region Properties
        /// <summary>
        /// Cached. The landmass lookup runs again only when currentLocation has changed since the
        /// last lookup or the cached result is null.
        /// </summary>
        public Region CurrentLandmass
        {
            get
            {
                var calculate = currentLocation != currentLandmassCalculatedFrom || currentLandmass == null;
                if (calculate)
                {
                    currentLandmass = Game.Instance.world.GetLandmass(currentLocation);
                    currentLandmassCalculatedFrom = currentLocation;
                }

                return currentLandmass;
            }
        }
        #endregion

        /// <summary>
        /// Wellbeing shifts by how far quality sits from current Taste, worked out before the new
        /// entry is added. The entry is then stored with a date Constants.TasteHistory days ahead,
        /// which is when ExpireTaste will drop it.
        /// </summary>
        public void ExperienceQuality(float quality)
        {
            Wellbeing += WellbeingAdjustForTaste(quality);
            var wd = Game.Instance.Now;
            wd.AddDays(Constants.TasteHistory);
            tasteHistory.Add(new Tuple<WorldDate, float>(wd, quality));
        }

        /// <summary>
        /// Daily hunger step, skipped entirely in dev mode. Auto-eat runs before the buff checks,
        /// so if eating lifts Hunger above the hungry threshold, no Hungry buff is added that day.
        /// </summary>
        public void HandleHunger()
        {
            if (Constants.DevMode)
                return;

            var hungerBeforeDrop = Hunger;
            Hunger -= Constants.HungerPerDay;

            if (Hunger <= Constants.HungryThreshold && ApplicationMaster.Instance.Settings.doAutoEat)
                AutoEat();
            if (Hunger <= Constants.HungryThreshold && !buffs.IsBuffActive(BuffType.Hungry))
                AddBuff(new Hungry(this), false);
            if (Hunger <= Constants.StarvingThreshold && !buffs.IsBuffActive(BuffType.Starving))
                AddBuff(new Starving(this), false);
            // The notice fires only on the day Hunger crosses the notification threshold, not on
            // later days that stay below it.
            if (Hunger <= Constants.HungerNotificationThreshold && hungerBeforeDrop > Constants.HungerNotificationThreshold)
                Game.Instance.Notice("You are feeling hungry.", true);
        }

        #region Taste
        public void ExpireTaste(WorldDate wd)
        {
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            // The comparison uses the current game time.
            for (var i = tasteHistory.Count - 1; i > -1; i--)
            {
                if (tasteHistory[i].Item1 < Game.Instance.Now)
                    tasteHistory.RemoveAt(i);
            }
        }

        /// <summary>
        /// Adds a baseline entry of quality 10 that lasts four times as long as a normal taste
        /// entry.
        /// </summary>
        public void AddChildhood(WorldDate wd)
        {
            wd.AddDays(Constants.TasteHistory*4);
            tasteHistory.Add(new Tuple<WorldDate, float>(wd, 10));
        }
        #endregion

        /// <summary>
        /// The gap between quality and Taste divided by 5, truncated toward zero, then clamped to
        /// -10..10. Example: Taste 10 and quality 37 give 27 / 5 = 5.4, so 5. Quality 80 gives 14,
        /// clamped to 10.
        /// </summary>
        public int WellbeingAdjustForTaste(float quality)
        {
            int delta = 0;


            delta = (int)((quality - Taste) / 5f);

            if (delta > 10)
                delta = 10;
            if (delta < -10)
                delta = -10;

            return delta;
        }

        /// <summary>
        /// Rises by one with each study session and resets to 5 when Sleep zeroes study. The first
        /// session costs 5 stamina, the second 6, and so on.
        /// </summary>
        public float StudyCost()
        {
            return 5 + study;
        }

        /// <summary>
        /// Charges stamina, raises the study counter, rolls progress between StudyMin and StudyMax,
        /// and adds it to currentBook. currentBook must be set before calling. The rolled amount is
        /// returned, and one Scholarship experience point is granted.
        /// </summary>
        public int Study()
        {
            Stamina -= StudyCost();
            study = study + 1;

            var success = utility.RandomRange(StudyMin(), StudyMax());

            currentBook.studyProgress += success;

            GetStats().AddStatExp(Stat.Scholarship, 1);
            return success;
        }

        /// <summary>
        /// A third of total Scholarship, with a floor of 1, truncated to an int. Scholarship 30
        /// gives 10.
        /// </summary>
        public int StudyMin()
        {
            var min = GetTotalStatValue(Stat.Scholarship) / 3;
            if (min < 1) min = 1;
            return (int)min;
        }

        /// <summary>
        /// A quarter above the minimum, raised by 2 when that falls short of minimum + 2.
        /// Scholarship 30: min 10, 12.5 kept, result 12. Scholarship 6: min 2, 2.5 &lt; 4, so 4.5,
        /// result 4.
        /// </summary>
        public int StudyMax()
        {
            var min = StudyMin();
            var max = min * 1.25f;
            if (max < min + 2)
                max += 2;
            return (int)max;
        }

        #region Crafting

        public void Craft(string good, int qty, string location = "Tower")
        {
            for (int i = 0; i < qty; i++)
            {
            }
        }

        /// <summary>
        /// Starts at 16 and drops one step per threshold reached, down to 6 at 70 or more. Ability
        /// 27 passes the 7, 10, 15, 20 and 25 thresholds, giving 11.
        /// </summary>
        public int CraftDifficulty(float abilityScore)
        {
            var base1 = 16;
            var difficulty = base1;
            if (abilityScore >= 7)
                difficulty = base1 - 1;
            if (abilityScore >= 10)
                difficulty = base1 - 2;
            if (abilityScore >= 15)
                difficulty = base1 - 3;
            if (abilityScore >= 20)
                difficulty = base1 - 4;
            if (abilityScore >= 25)
                difficulty = base1 - 5;
            if (abilityScore >= 30)
                difficulty = base1 - 6;
            if (abilityScore >= 40)
                difficulty = base1 - 7;
            if (abilityScore >= 50)
                difficulty = base1 - 8;
            if (abilityScore >= 60)
                difficulty = base1 - 9;
            if (abilityScore >= 70)
                difficulty = base1 - 10; //legendary

            return difficulty;
        }

        #endregion

        /// <summary>
        /// Picks edible, unexpired food. The order is: higher quality first; then more nourishment;
        /// then items with no buff; then higher wellbeing; then whatever expires soonest; then
        /// trail rations. It eats items in that order until Hunger rises above the hungry
        /// threshold.
        /// </summary>
        public override void AutoEat()
        {
            var foodResources = inventory.GetAllItemReferences().OfType<Food>()
                .Where(x => Game.Instance.player.CanEat(x))
                .Where(x => !x.IsExpired())
                .OrderByDescending(x => x.quality)
                .ThenByDescending(x => x.nourishment)
                .ThenByDescending(x => x.buff == null)
                .ThenByDescending(x => x.wellbeing)
                .ThenBy(x => x.ExpiresInHours()).ThenByDescending(x=>x is TrailRations).ToList();

            if (foodResources.Count == 0)
                return;

            // Each item is eaten and then removed from the player's inventory. The loop stops as
            // soon as hunger is satisfied, so lower-ranked food is kept.
            foreach (var food in foodResources)
            {
                Game.Instance.Eat(food);
                Game.Instance.player.inventory.Remove(food);
                Game.Instance.Notice($"Ate {food.DisplayName}.", true);
                Game.Instance.CheckTutorial(Tutorial.AutoEat);
                if (Hunger > Constants.HungryThreshold)
                    return;
            }
        }

        /// <summary>
        /// Ignores all the arguments and ends the game.
        /// </summary>
        public override void Die(WorldDate timeOfDeath, string reason, Location problemHex = null, MemoryType category = MemoryType.Local)
        {
            Game.Instance.GameOver(GameOverReason.Dead);
        }

        #region Stars

        /// <summary>
        /// Monthly step. Dead and weakest stars are culled before any star takes its turn, and
        /// superstars that are also stars are skipped so none takes two turns. Gifts are rolled
        /// next. Owned buildings pay expenses, and financial houses attempt loans.
        /// </summary>
        public void ProcessMonth()
        {
            CullExcessStars();
            ProcessStars();
            ProcessSuperStars();
            AttemptReceiveGifts();
            
            foreach (var building in ownedBuildingsAndLand)
            {
                if (building is Building b)
                {
                    b.PayMonthlyExpenses();

                    if (b is FinancialHouse fin)
                    {
                        fin.AttemptLoan(utility.random);
                    }
                }
            }
        }

        public void ProcessStars()
        {
            foreach (var star in stars)
            {
                star.TurnMonth();
            }
        }

        public void ProcessSuperStars()
        {
            foreach (var star in superStars)
            {
                if (!stars.Contains(star))
                {
                    star.TurnMonth();
                    Debug.Log("Super Star: " + star.FullName);
                }
            }
        }

        /// <summary>
        /// Drops dead characters first. If the pool is still over Constants.starPoolCap, it removes
        /// the characters with the weakest relationship to the player, by absolute strength.
        /// Strongly negative relationships therefore count as strong and are kept.
        /// </summary>
        void CullExcessStars()
        {
            stars = stars.Where(npc => npc.IsAlive).ToList();

            if (stars.Count > Constants.starPoolCap)
            {
                var sorted = stars.OrderByDescending(npc => Mathf.Abs(npc.relationships[this].strength)).ToList();
                var toRemove = stars.Count - Constants.starPoolCap;
                for (var i = 0; i < toRemove; i++)
                {
                    var last = sorted.Last();
                    stars.Remove(last);
                    sorted.Remove(last);
                }
            }
        }

        public void AddStar(Character npc)
        {
            if (!stars.Contains(npc))
            {
                stars.Add(npc);
            }
        }

        public void AddSuperStar(Character npc)
        {
            if (!superStars.Contains(npc))
            {
                superStars.Add(npc);
            }
        }

        public void RemoveSuperStar(Character npc)
        {
            superStars.Remove(npc);
        }

        /// <summary>
        /// Runs only when the player has at least one casual friend, then rolls the chance.
        /// Example: 3 friends give min(20 + 30, 90) = 50. 8 friends give 100, capped to 90. Friends
        /// with nothing to give are removed, and 1 to 3 letters are sent, never more than the
        /// friends left.
        /// </summary>
        void AttemptReceiveGifts()
        {

            List<Character> characters = relationships.Keys.ToList();
            var friends = new List<Character>();
            foreach (var character in characters)
            {
                if (relationships[character].IsCasualFriend())
                {
                    friends.Add(character);
                }
            }

            if (friends.None())
            {
                DLogger.Log("No friends for NPC gifts.", ProcessTag.magic);
                return;
            }
            if(!Math.Min(baseNPCJobGiftChance+(additionalNPCJobGiftChancePerNPC*friends.Count),maxNPCJobGiftChance).Roll())
            {
                DLogger.Log("Failed roll for NPC gift chance", ProcessTag.magic);
                return;
            }


            // Iterates backwards so RemoveAt does not skip the next friend.
            for (var i = friends.Count - 1; i >= 0; i--)
            {
                var itemsForSale = friends[i].GiveJobGift();
                if ((itemsForSale == null) || (itemsForSale.None()))
                {
                    friends.RemoveAt(i);
                }
            }

            var initialNumberOfGifts = utility.ChooseWeighted(new List<int>() { 1, 2, 3 });

            initialNumberOfGifts = Math.Min(initialNumberOfGifts, friends.Count);
            for (int i = 0; i < initialNumberOfGifts; i++)
            {
                Character giver = friends.Take();
                GetLetterGiftFrom(giver);
            }
        }

        /// <summary>
        /// Picks one item from the giver's job gifts and mails it in a gift letter built by
        /// LetterManager. GiveJobGift is called again here, separately from the check in
        /// AttemptReceiveGifts.
        /// </summary>
        public void GetLetterGiftFrom(Character giver)
        {
            var initialGifts = giver.GiveJobGift().ChooseOne();

            List<Item> initialItemGifts = new List<Item>();

            initialItemGifts.Add(initialGifts);

            var data = new NPCLetterData
            {
                title = LetterManager.GetGiftLetterTitle(giver),
                character = giver,
                text = LetterManager.GetGiftLetterText(giver),
                gifts = initialItemGifts
            };

            Game.Instance.letterManager.SendLetterToPlayer(data);
        }

        #endregion

        public override void OnBirthday(WorldDate date)
        {
            base.OnBirthday(date);
            BirthdayLogic.ProcessBirthday(this);
        }

        /// <summary>
        /// Each call raises the exertion level and queues a dice card. A roll above the death
        /// chance for the new level applies the overexertion benefits; any other roll applies
        /// lethal damage.
        /// </summary>
        public void DoOverexertion()
        {
            exertionLevel++;
            var deathChance = GetOverexertionDeathChance(exertionLevel);
            EventCardManager.QueueEventCard(new EventCardData("Survival Check", EventCardManager.SkillImage(Stat.Strength), $"Difficulty: {deathChance}\nRisk of a fatal heart attack.", EventCardAction.RollDice, null)     
            {
                onRollDice = (value) =>
                {
                    if (value > deathChance)
                    {
                        OverexertionSuccessful();
                    }
                    else
                    {
                        OverexertionFailed();
                    }
                }
            });
        }

        /// <summary>
        /// 0 at level 1 or below, 2 at level 2, and 10 from level 3 on.
        /// </summary>
        public float GetOverexertionDeathChance(int internalExertionLevel)
        {
            var chanceToDie = 0f;
            if (internalExertionLevel <= 1)
                chanceToDie = 0;
            else if (internalExertionLevel == 2)
                chanceToDie = 2;
            else
                chanceToDie = 10;
            return chanceToDie;
        }


        /// <summary>
        /// Adds an overexertion buff for the current level. In combat it refills Ara to raw MaxMana
        /// instead of adding stamina. The wellbeing penalty applies either way, -40 at levels up to
        /// 2 and -100 beyond.
        /// </summary>
        void OverexertionSuccessful()
        {
            AddBuff(new BuffOverexertion(exertionLevel), false);

            float deltaStamina;
            float deltaWellbeing;

            if (exertionLevel <= 1)
            {
                deltaStamina = 20;
                deltaWellbeing = -40;
            }
            else if (exertionLevel == 2)
            {
                deltaStamina = 15;
                deltaWellbeing = -40;
            }
            else
            {
                deltaStamina = 10;
                deltaWellbeing = -100;
            }
            if (Game.IsInCombat)
            {
                Ara = GetStats().GetRawStatValue(Stat.MaxMana);
            }
            else
            {
                Stamina += deltaStamina;
            }

            Wellbeing = Wellbeing + deltaWellbeing;
            $"{GetOverexertionText()}".Log();
        }

        /// <summary>
        /// Deals physical damage equal to total MaxHP; the damage system handles the death.
        /// </summary>
        void OverexertionFailed()
        {
            "Player died of a heart attack! End game...".Log();
            TakeDamage(new Damage(GetTotalStatValue(Stat.MaxHP), new List<DamageType>{DamageType.Physical}), "Heart Attack");
        }

        /// <summary>
        /// Called from Sleep, so one night's rest clears both the level and the buff.
        /// </summary>
        public void RemoveOverexertion()
        {
            exertionLevel = 0;
            RemoveBuffByType(BuffType.Overexertion);
        }

        /// <summary>
        /// offSet lets a caller describe the level that the next overexertion would reach, rather
        /// than the current one.
        /// </summary>
        public string GetOverexertionText(int offSet = 0)
        {
            string report;
            if (exertionLevel + offSet <= 1)
            {
                report = "+20 stamina, -40 wellbeing, 0% chance of fatal heart attack";
            }
            else if (exertionLevel + offSet == 2)
            {
                report = "+15 stamina, -40 wellbeing, 10% chance of fatal heart attack";
            }
            else
            {
                report = "+10 stamina, -100 wellbeing, 50% chance of fatal heart attack";
            }
            return report;
        }


        /// <summary>
        /// Only the inventories of the player's mage towers count as treasury here.
        /// </summary>
        public override List<Inventory> GetAllTreasuryInventories()
        {
            var inventories = new List<Inventory>();

            foreach (MageTower mageTower in MageTowers.GetMyTowers())
            {
                inventories.Add(mageTower.GetInventory());
            }

            return inventories;
        }


        /// <summary>
        /// Keeps the base order and appends each owned tower's inventory after it, skipping towers
        /// without one.
        /// </summary>
        public override List<Inventory> GetAllInventoriesInPreferredOrder(bool preferOnPerson = true)
        {
            var inventories = base.GetAllInventoriesInPreferredOrder(preferOnPerson);

            foreach (MageTower mageTower in MageTowers.GetMyTowers())
            {
                var towerInventory = mageTower.GetInventory();
                if (towerInventory != null)
                {
                    inventories.Add(towerInventory);
                }
            }

            return inventories;
        }


        /// <summary>
        /// Shows the bill notice at most once while the flag stays set, only from the middle of the
        /// month on, and only when next month's expenses are positive.
        /// </summary>
        public void ShowDailyBillNotifications()
        {
            if (hasShownMidMonthBillNotification)
            {
                return;
            }

            if (Game.Instance.Now.Day < WorldDate.daysPerMonth / 2) //It should be the day that is 1/2 way through the month, e.g. on a 30 day month, the 15th
                return;

            if (GetNextMonthExpenses() <= 0)
            {
                return;
            }

            Game.Instance.CheckTutorial(Tutorial.Treasury);

            hasShownMidMonthBillNotification = true;
            AddBillNotification();
        }


        void AddBillNotification()
        {
            int rent = GetNextMonthExpenses();

            if (rent <= 0)
            {
                return;
            }

            var hoverText = "Bills due";
            string noticeText;

            if (inventory.Gold < rent)
            {
                noticeText = "You do not have " + Tag.Gold(rent) + " gold to cover expenses at the end of this month.\nFailure to pay monthly expenses will result in imprisonment.";
            }
            else
            {
                noticeText = "You have the " + Tag.Gold(rent) + " gold to cover expenses at the end of this month.";
            }

            // Builds a copy so the current date is not changed. Adding daysPerMonth - Day + 1 days
            // places the hover time just past month end: on day 15 of a 30-day month that is 16
            // days ahead.
            WorldDate hoverTime = new WorldDate(Game.Instance.Now);
            hoverTime.AddDays(WorldDate.daysPerMonth - Game.Instance.Now.Day + 1);

            Game.Instance.AddNotification(hoverText, NotificationCategory.Financial, hoverTime,
                () =>
                {
                    Game.Instance.Notice(noticeText, false);
                });
        }


        public void IncreaseStress(int amount = 20)
        {
            AdjustStat(Stat.Stress, amount);
        }

        /// <summary>
        /// A result below zero is reset to exactly 0, so stress never goes negative through this
        /// method.
        /// </summary>
        public void DecreaseStress(int amount = 20)
        {
            AdjustStat(Stat.Stress, -amount);
            if (GetStats().GetRawStatValue(Stat.Stress) < 0)
            {
                ClearStress();
            }
        }

        public void ClearStress()
        {
            GetStats().SetStat(Stat.Stress, 0);
        }

        public void MaxOutStress()
        {
            GetStats().SetStat(Stat.Stress, 100);
        }
        
        public override bool IsInDungeon()
        {
            return ((Dungeons.CurrentDungeon != null) && (Dungeons.CurrentDungeon.playerIsInDungeon));
        }

        public Character GetTeacher()
        {
            return GetCharacterFromMemory(MemoryType.CCTeacher);
        }

        public Character GetRival()
        {
            return GetCharacterFromMemory(MemoryType.CCRival);
        }

        /// <summary>
        /// Returns the character behind the first stored memory of the given type. It logs and
        /// returns null when there are no such memories or when the memory's whoBy is not a
        /// character.
        /// </summary>
        Character GetCharacterFromMemory(MemoryType type)
        {
            List<Memory> memories;
            brain.memories.TryGetValue(type, out memories);
            if (memories.IsEmpty())
            {
                DLogger.Error(911, $"Couldn't find memories of type {type}", ErrorSeverity.Warning);
                return null;
            }
            if (memories[0].whoBy is Character character)
            {
                return character;
            }
            DLogger.Error(912, $"Memory of type {type} didn't contain necessary character reference in whoBy");
            return null;
        }

        public static void Log(string message)
        {
            Debug.Log($"[Player Log]: {message} at {DateTime.Now}");
        }

        #region Saving and Loading
        /// <summary>
        /// Registered by FillReference to run after loading. It unsubscribes itself first so it
        /// runs once per load, then unequips a weapon that is not among the carried inventory's
        /// immediate items.
        /// </summary>
        [ForBackwardsCompatabilityWith(0, 2, 101, "Jan 20, 2024")]
        private void HandleErrantEquippedWeapons()
        {
            
            GameSaveSystem.OnAfterLoading -= HandleErrantEquippedWeapons;
            var weapon = EquipmentManager.GetWeapon();
            if (weapon == null)
            {
                return;
            }

            if (!inventory.GetAllImmediateItemReferences().Contains(weapon))
            {
                EquipmentManager.Unequip(weapon);
            }
        }
        /// <summary>
        /// If this player was already visited during the current save, the recorded id is returned,
        /// so repeated references point to one row. Otherwise a new row is saved and filled, and
        /// its id is returned.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            var row = new PlayerDataRow();
            GameSaveSystem.SaveRow(row, this); 
            row.SetBaseCharacterRow(this);
            return row.id;
        }

        /// <summary>
        /// Runs after the base character is restored. Each saved id is resolved through
        /// GameSaveSystem.GetById and cast, so an id that does not resolve to the expected type
        /// adds null to the list.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var r = (PlayerDataRow)row;
            foreach (var tasteEntry in r.tasteHistory)
            {
                var date = GameSaveSystem.GetById(tasteEntry.Item1) as WorldDate;
                tasteHistory.Add(new Tuple<WorldDate, float>(date,tasteEntry.Item2));
            }
            
            //Star and super star characters
            foreach (var starCharacterId in r.stars)
            {
                stars.Add(GameSaveSystem.GetById(starCharacterId) as Character);
            }

            foreach (var spellId in r.spells)
            {
                spells.Add(GameSaveSystem.GetById(spellId) as Spell);
            }

            foreach (var starCharacterId in r.superStars)
            {
                superStars.Add(GameSaveSystem.GetById(starCharacterId) as Character);
            }

            foreach (var locationId in r.ownedBuildingsAndLand)
            {
                ownedBuildingsAndLand.Add(GameSaveSystem.GetById(locationId) as Location);
            }
            
            foreach (var towerInventoryId in r.towerInventories)
            {
                towerInventories.Add(GameSaveSystem.GetById(towerInventoryId) as TowerInventory);
            }

            playerCalendar = GameSaveSystem.GetById(r.playerCalendar) as Calendar;
            currentBook = GameSaveSystem.GetById(r.currentBook) as Book;
            statExp = GameSaveSystem.GetById(r.statExp) as StatExpManager;
            //The player class holds this because the inventory is not constantly tied to the player entity.
            //The player character is in charge of holding their starting inventory because the hydrator
            //will make sure these items are not duplicates but are saved for future use. So, NPC's, though
            //they also have inventories, do not need to record this data.
            inventory = GameSaveSystem.GetById(r.inventory) as InventoryPlayer;
            // Deferred to after loading, when the inventory and equipment have both been resolved.
            GameSaveSystem.OnAfterLoading += HandleErrantEquippedWeapons;

        }

        #region Row
        /// <summary>
        /// Flat save form of Player. Object references are stored as save ids, and a null reference
        /// becomes id 0 when the row is built.
        /// </summary>
        public class PlayerDataRow : DataRow
        {
            public bool hasShownMidMonthBillNotification = false;
            public List<Tuple<ulong, float>> tasteHistory = new List<Tuple<ulong, float>>();
            public ulong playerCalendar;
            public List<ulong> stars = new List<ulong>();
            public List<ulong> spells = new List<ulong>();
            public List<ulong> superStars = new List<ulong>();
            public ulong equippedWeapon;
            public ulong playerSpellsManager;
            public ulong currentBook;
            public List<ulong> ownedBuildingsAndLand = new List<ulong>();
            public string seed;
            public List<ulong> towerInventories = new List<ulong>();
            public ulong statExp;
            public PlayerSoul PlayerSoul;
            public string silhouettePath;
            public int maxActionPoints;
            public int actionPoints;
            public int mapVisibilityRange;
            public int playerTerrainHeight;
            public float study;
            public int encounterMaxActionPoints;
            public int combatMaxActionPoints;
            public int exertionLevel;
            public Dictionary<Stat, int> tiersKnown = new Dictionary<Stat, int>();
            public int persuadeChecks;
            public float stamina;
            public float fame;
            public float maxStamina;
            public string notes;

            public PlayerDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(PlayerDataRow).ToString();
            }

            /// <summary>
            /// Creates an empty Player, keeps the saved seed or makes a new one if it is missing,
            /// and copies the scalar fields. References are resolved later in FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                var player = new Player();
                if (string.IsNullOrEmpty(seed)) seed = Guid.NewGuid().ToString("N");
                player.Seed = seed;
                SetBaseCharacter(player);
                return player;
            }

            /// <summary>
            /// Turns each referenced object into its own row, through CreateDataRow, and keeps the
            /// ids. Scalar state is copied from backing fields, not from properties.
            /// </summary>
            public override void SetBaseCharacterRow(Character character)
            {
                base.SetBaseCharacterRow(character);

                var player = (Player)character;

                foreach (var taste in player.tasteHistory)
                {
                    var date = taste.Item1?.CreateDataRow() ?? 0;
                    tasteHistory.Add(new Tuple<ulong, float>(date, taste.Item2));
                }

                foreach (var spell in player.stars)
                {
                    stars.Add(spell?.CreateDataRow() ?? 0);
                }

                foreach (var spell in player.spells)
                {
                    spells.Add(spell?.CreateDataRow() ?? 0);
                }

                foreach (var spell in player.superStars)
                {
                    superStars.Add(spell?.CreateDataRow() ?? 0);
                }

                foreach (var building in player.ownedBuildingsAndLand)
                {
                    ownedBuildingsAndLand.Add(building?.CreateDataRow() ?? 0);
                }
                
                foreach (var towerInventory in player.towerInventories)
                {
                    towerInventories.Add(towerInventory?.CreateDataRow() ?? 0);
                }

                playerCalendar = player.playerCalendar?.CreateDataRow() ?? 0;
                currentBook =  player.currentBook?.CreateDataRow() ?? 0;
                seed = player.Seed;
                statExp = player.statExp?.CreateDataRow() ?? 0;
                inventory = player.inventory?.CreateDataRow() ?? 0;

                PlayerSoul = player.PlayerSoul;
                silhouettePath = player.silhouettePath;
                actionPoints = player.actionPoints;
                study = player.study;
                exertionLevel = player.exertionLevel;
                persuadeChecks = player.persuadeChecks;
                stamina = player._stamina;
                fame = player.fame;
                maxStamina = player.maxStamina;
                notes = player.notes;
                hasShownMidMonthBillNotification = player.hasShownMidMonthBillNotification;
            }


            /// <summary>
            /// Writes backing fields directly, so loaded stamina and action points bypass the
            /// setters' clamping, mana conversion and events. Spell hookup is awaited
            /// synchronously, as in Init.
            /// </summary>
            public override void SetBaseCharacter(Character character)
            {
                base.SetBaseCharacter(character);
                var player = character as Player;
                
                player.soul = PlayerSoul;
                player.silhouettePath = silhouettePath;
                player.actionPoints = actionPoints;
                player.study = study;
                player.exertionLevel = exertionLevel;
                player.persuadeChecks = persuadeChecks;
                player._stamina = stamina;
                player.fame = fame;
                player.maxStamina = maxStamina;
                player.notes = notes;
                player.hasShownMidMonthBillNotification = hasShownMidMonthBillNotification;
                Spells.HookUpPlayer(player).Wait();
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
