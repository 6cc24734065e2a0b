/*
 * Gives each character a memory store and a mood, and picks the NPC dialogue lines that fit that
 * character. Each memory type gets its own capped first-in, first-out list, and the latest
 * sighting of each character is kept in a separate map. Memories that are stored here then go on
 * to ProcessMemory for NPC side effects. Two static tables, loaded from spreadsheets by
 * LoadNPCResponses and LoadTimelineResponses, must be filled before either GetResponse overload is
 * called. Saving writes memories and references as ids in a DataRow. Loading runs Extract for the
 * scalar fields first, then FillReference to resolve those ids back into objects.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Defiance;
    using Defiance.SaveSystem;

    /// <summary>
    /// A character's brain!
    /// </summary>
    public class Brain : ISaveable
    {
        /// <summary>
        /// Number of memories to store, for various events.
        /// </summary>
        public const int FEW = 5;

        /// <summary>
        /// Number of memories to store, for the various events.
        /// </summary>
        public const int LOTS = 25;

        /// <summary>
        /// All the different memories this character has, bucketed by type.
        /// </summary>
        public Dictionary<MemoryType, List<Memory>> memories = new Dictionary<MemoryType, List<Memory>>();

        /// <summary>
        /// The last time this person saw anyone.
        /// </summary>
        public Dictionary<Character, Memory> lastSeen = new Dictionary<Character, Memory>();

        /// <summary>
        /// True if the birthday for this character is known. Character know birthdays for themselves.
        /// </summary>
        public bool birthdayKnown;

        /// <summary>
        /// A tiny string describing how the NPC feels about their job. Currently used to flavor dialog.
        /// </summary>
        public string feelingAboutJob;

        /// <summary>
        /// Number of times this NPC has stolen from the player.
        /// </summary>
        public int criminal = 0;

        /// <summary>
        /// A reference back to the character's bearer.
        /// </summary>
        public Character character;

        /// <summary>
        /// Education Level determines if a character is illiterate and ignorant, vs educated and well-spoken.
        /// </summary>
        public EducationLevel educationLevel = EducationLevel.Low;

        /// <summary>
        /// The mood determines temperment.
        /// </summary>
        public Mood mood;

        /// <summary>
        /// All the staites of an education level of an NPC.
        /// </summary>
        public enum EducationLevel
        {
            /// <summary>
            /// The lowest education level
            /// </summary>
            Low,

            /// <summary>
            /// The middle education level
            /// </summary>
            Average,

            /// <summary>
            /// The highest education level
            /// </summary>
            High,
        }

        /// <summary>
        /// All the mood values of an NPC.
        /// </summary>
        public enum Mood
        {
            /// <summary>
            /// Mood value "hostile" for an NPC
            /// </summary>
            Hostile = -2,

            /// <summary>
            /// Mood value "cool" for an NPC
            /// </summary>
            Cool = -1,

            /// <summary>
            /// Mood value "neutral" for an NPC
            /// </summary>
            Neutral = 0,

            /// <summary>
            /// Mood value "warm" for an NPC
            /// </summary>
            Warm = 1,

            /// <summary>
            /// Mood value "friendly" for an NPC
            /// </summary>
            Friendly = 2,
        }

        /// <summary>
        /// All the stimulus's that go into look-up of an NPC response.
        /// </summary>
        public enum Stimulus
        {
            /// <summary>
            /// Start of service purchase dialogue, enough time, actives
            /// </summary>
            InquireServices = 101,

            /// <summary>
            /// During service purchase dialogue, enough time, actives
            /// </summary>
            PurchaseActive = 0,

            /// <summary>
            /// During service purchase dialogue, enough time, not actives
            /// </summary>
            PurchaseInactive,

            /// <summary>
            /// Short form greeting in the home of the NPC
            /// </summary>
            GreetHome,

            /// <summary>
            /// Short form greeting in the workplace of the NPC
            /// </summary>
            GreetWorkplace,

            /// <summary>
            /// Short form greeting in an open space
            /// </summary>
            GreetOpenSpace,

            /// <summary>
            /// Successful completion of a job to this NPC
            /// </summary>
            JobQuestComplete,

            /// <summary>
            /// Unsuccessful completion of a job to this NPC
            /// </summary>
            JobQuestFail,

            /// <summary>
            /// The weather conditions are rainy
            /// </summary>
            WeatherRain,

            /// <summary>
            /// The weather conditions are snow
            /// </summary>
            WeatherSnow,

            /// <summary>
            /// The weather conditions are hot
            /// </summary>
            WeatherHot,

            /// <summary>
            /// The weather conditions are cold
            /// </summary>
            WeatherCold,

            /// <summary>
            /// A holiday conversation about the day in general
            /// </summary>
            AboutDay,

            /// <summary>
            /// Just filling time in general conversation
            /// </summary>
            Chat,

            /// <summary>
            /// Positive cue to chat {Modify mood 1}
            /// </summary>
            Compliment,

            /// <summary>
            /// Negative cue to chat {Modify mood -1}
            /// </summary>
            Insult,

            /// <summary>
            /// The knowledge check succeeded on flattery {Modify mood 1}, {Increase sway}
            /// </summary>
            FlatterSuccess,

            /// <summary>
            /// The knowledge did not pass on the flattery {Modify mood -1}, {Reset amiability check}
            /// </summary>
            FlatterFail,

            /// <summary>
            /// Automatic birthday chat when the event happens
            /// </summary>
            HappyBirthday,

            /// <summary>
            /// Mid-fight blows did not land
            /// </summary>
            AttackNoHit,

            /// <summary>
            /// Mid-fight blows were felt
            /// </summary>
            AttackHit,

            /// <summary>
            /// Mayor has positive aggregate amiabilty for this NPC
            /// </summary>
            MayorPositive,

            /// <summary>
            /// Mayor has indifferent aggregate amiability for this NPC.
            /// </summary>
            MayorIndifferent,

            /// <summary>
            /// Mayor has a negative aggregate amiabilit for this NPC.
            /// </summary>
            MayorNegative,

            /// <summary>
            /// The player character is either in a romance or married
            /// </summary>
            RomanceInvolved,

            /// <summary>
            /// The NPC is married
            /// </summary>
            RomanceMarried,

            /// <summary>
            /// The NPC is looking for romance
            /// </summary>
            RomanceLooking,

            /// <summary>
            /// The NPC is not interested in romance
            /// </summary>
            RomanceNotInterested,

            /// <summary>
            /// Melded NPCs want children
            /// </summary>
            ChildrenYes,

            /// <summary>
            /// NPC is interested in conceiving children with the player character
            /// </summary>
            ChildrenInterested,

            /// <summary>
            /// The player character is not interested in children.
            /// </summary>
            ChildrenNotInterested,

            /// <summary>
            /// Conversation about the NPC's life aspirations
            /// </summary>
            LifeAspiration,

            /// <summary>
            /// NPC is busy. Just out of time.
            /// </summary>
            OutOfTime = 103,

            /// <summary>
            /// The NPC tells some interesting facts about themselves {double quests}
            /// </summary>
            GetToKnow = 31,

            /// <summary>
            /// A joke goes well {Modify mood 1}
            /// </summary>
            JokeSuccess,

            /// <summary>
            /// A joke goes badly {Modify mood -1}
            /// </summary>
            JokeFail,

            /// <summary>
            /// An interaction succeeds where the character is invited to an event. Modify mood 1
            /// </summary>
            InviteAccept,

            /// <summary>
            /// An interaction fails where the character is not invited to an event. Modify mood -1
            /// </summary>
            InviteRefuse,

            /// <summary>
            /// The character needs cheer up, or is upset. Chance to cheer up. Modify mood 1
            /// </summary>
            CheerUp,

            /// <summary>
            /// The player initiates a deep conversation. Modify amiability 1
            /// </summary>
            DeepConversation,

            /// <summary>
            /// This character knows anything in the local area
            /// </summary>
            LocalAreaKnowledge,

            /// <summary>
            /// The player character is hugging this character. Modify mood 1
            /// </summary>
            Hug,

            /// <summary>
            /// The NPC is struggling. Offer a pick me up. Modify mood 1
            /// </summary>
            Unburden,

            /// <summary>
            /// This character knows skills.
            /// </summary>
            SkillTrainingAvailable,

            /// <summary>
            /// This character rejects your plea to acquire skills.
            /// </summary>
            SkillTrainingNope,

            /// <summary>
            /// Your group repaid the loan. Modify mood 1
            /// </summary>
            BorrowAgree,

            /// <summary>
            /// Your group did not repay the loan. Modify mood -1
            /// </summary>
            BorrowDisagree,

            /// <summary>
            /// You asked for too much of a loan. Modify mood -1
            /// </summary>
            BorrowTooMuch,

            /// <summary>
            /// This character knows about work
            /// </summary>
            AskAboutWork,

            /// <summary>
            /// This character knows about the whereabouts of people
            /// </summary>
            WherePersonYes,

            /// <summary>
            /// This character doesn't know about the whereabouts of people
            /// </summary>
            WherePersonNo,

            /// <summary>
            /// This character has work available
            /// </summary>
            WorkAvailable,

            /// <summary>
            /// This character has knowledge about directions for things
            /// </summary>
            DirectionsTown,

            /// <summary>
            /// A conversation about an inn. Try to sell drinks.
            /// </summary>
            BuildingInnBuyDrink,

            /// <summary>
            /// A conversaion about an inn. Talk about winning gold gambling.
            /// </summary>
            BuildingInnGamble,

            /// <summary>
            /// Conversation about where to find entertainment
            /// </summary>
            BuildingInnEntertainment,

            /// <summary>
            /// The NPC is a financial house without enough to trade. Kinda rude message.
            /// </summary>
            NoTradeFinancialHouse = 102,

            /// <summary>
            /// Town economy is strong.
            /// </summary>
            EconomyUp = 54,
            /// <summary>
            /// EconomyUp is pinned at 54, so this continues at 55. Every Stimulus value from 0 to
            /// 107 ends up unique, and inserting a member mid-run would shift every implicit value
            /// after it. Lookups match the row's Event text against the member name, not its
            /// number.
            /// </summary>
            EconomySame,
            EconomyDown,
            MilitaryUp,
            MilitarySame,
            MilitaryDown,
            PopulationUp,
            PopulationDown,
            PopulationDownTragic,
            CultureUp,
            CultureSame,
            CultureDown,
            UnrestHigh,
            UnrestMed,
            UnrestLow,
            /// <summary>
            /// The Work members run from 69 here up to 100 for WorkWinery, which ends just below
            /// the pinned InquireServices value of 101.
            /// </summary>
            WorkInnkeeper,
            WorkAnimalTrader,
            WorkHealer,
            WorkAlchemist,
            WorkArmorer,
            WorkArtistWorkshop,
            WorkBlacksmith,
            WorkBrewer,
            WorkCarpenter,
            WorkConclave,
            WorkDistiller,
            WorkDocks,
            WorkFinancialHouse,
            WorkGlassMaker,
            WorkGrainField,
            WorkSexton,
            WorkHerbalist,
            WorkJeweler,
            WorkLoggingCamp,
            WorkMarketplace,
            WorkMine,
            WorkNoble,
            WorkOutfitter,
            WorkPapermaker,
            WorkPasture,
            WorkQuarry,
            WorkShipwright,
            WorkSlaver,
            WorkTailor,
            WorkWeaponsmith,
            WorkWeaver,
            /// <summary>
            /// WorkWinery lands on 100, so the next pinned block starting at 104 does not collide
            /// with InquireServices, NoTradeFinancialHouse or OutOfTime (101 to 103).
            /// </summary>
            WorkWinery,

            /// <summary>
            /// Adding more time to an ongoing RPG quest.
            /// </summary>
            ApproveQuestExtension = 104,

            /// <summary>
            /// Refusing to adding more tie to a quest.
            /// </summary>
            DenyQuestExtension,

            /// <summary>
            /// An RPG quest got silently abandoned.
            /// </summary>
            QuestAbandonedNeutral,

            /// <summary>
            /// An RPG quest gets abandoned angrily.
            /// </summary>
            QuestAbandonedDisappointed,
        }

        /// <summary>
        /// Mapping for max memory types to max stored memories.
        /// </summary>
        [Design]
        public static Dictionary<MemoryType, int> maxMemory = new Dictionary<MemoryType, int>();

        /// <summary>
        /// Keep track of NPC responses already used, so we generate new responses each time this is requested for NPCs.
        /// </summary>
        static Dictionary<(EducationLevel, Mood, Stimulus), List<string>> responsesUsed = new Dictionary<(EducationLevel, Mood, Stimulus), List<string>>();

        /// <summary>
        /// All the lines that make up an NPC's response to various stimulus mood combinations.
        /// </summary>
        public static List<NPCResponseLine> NPCResponses;

        /// <summary>
        /// All the lines that make up an NPC's response from a time action event.
        /// </summary>
        public static List<NPCTimelineResponses> TimelineResponses;

        /// <summary>
        /// A row in the NPCResponses spreadsheet.
        /// </summary>
        public class NPCResponseLine
        {
            /// <summary>
            /// Required education level
            /// </summary>
            public string education;
            
            /// <summary>
            /// Game event that happened
            /// </summary>
            public string gameEvent;
            
            /// <summary>
            /// The mood being targeted
            /// </summary>
            public string mood;

            /// <summary>
            /// The response given at runtime
            /// </summary>
            public string response;
        }

        /// <summary>
        /// A row in the NPCTimelineResponse spreadsheet.
        /// </summary>
        public class NPCTimelineResponses
        {
            /// <summary>
            /// Matched case-insensitively against the action passed to GetResponse. ValidateRow
            /// rejects a row without it.
            /// </summary>
            public string action;

            /// <summary>
            /// Holds a job type name or the wildcard "Any". GetTimelineResponseLines falls back to
            /// "Any" rows when no row names the character's job.
            /// </summary>
            public string job;

            /// <summary>
            /// Compared as text against WorldDate.Hour turned into a string, such as "14", or the
            /// wildcard "Any".
            /// </summary>
            public string time;

            /// <summary>
            /// The output for dialog
            /// </summary>
            public string response;
        }
        
        /// <summary>
        /// Runs once before the first use of Brain and fills the per-type caps that Remember reads.
        /// </summary>
        static Brain()
        {
            // Rebuilds the table so the defaults below are the only entries.
            maxMemory = new Dictionary<MemoryType, int>();

            // Every MemoryType gets the FEW default first, so the lookup maxMemory[m.type] in
            // Remember always finds an entry.
            foreach (var memory in Enum.GetValues(typeof(MemoryType)).Cast<MemoryType>())
            {
                // With FEW at 5, a bucket such as Insult holds at most five memories before the
                // oldest is dropped.
                maxMemory[memory] = FEW;
            }

            // These types get the larger LOTS cap of 25. Remember routes Sighting memories to
            // lastSeen, so the Sighting cap is not consulted there.
            maxMemory[MemoryType.Personal] = LOTS;
            maxMemory[MemoryType.Commitment] = LOTS;
            maxMemory[MemoryType.Job] = LOTS;
            maxMemory[MemoryType.Travel] = LOTS;
            maxMemory[MemoryType.Sighting] = LOTS;            
        }

        /// <summary>
        /// Creates a new brain.
        /// </summary>
        public Brain() { }

        /// <summary>
        /// The brain of a new character.
        /// </summary>
        public Brain(System.Random random, Character c)
        {
            // Fresh collections keep this brain's memories apart from any other instance.
            memories = new Dictionary<MemoryType, List<Memory>>();
            lastSeen = new Dictionary<Character, Memory>();
            character = c;
            criminal = 0;
            educationLevel = EducationLevel.Low;
            // A new character starts at one of the three middle moods, never Hostile or Friendly.
            var choices = new List<Mood> { Mood.Neutral, Mood.Cool, Mood.Warm };
            // ChooseOne draws from the supplied random, so the same seed gives the same starting
            // mood.
            mood = choices.ChooseOne(random);
        }

        /// <summary>
        /// Load the NPC Response lines from the spreadsheet.
        /// </summary>
        public static void LoadNPCResponses()
        {
            // The reader fills a list of NPCResponseLine objects from spreadsheet rows.
            var xl = new ExcelReaderEx<NPCResponseLine>();

            // Each entry maps a spreadsheet column heading to the field name it fills, for example
            // the Intelligence column to education.
            xl.mapping = new List<FieldMap>
            {
                new FieldMap("Intelligence", "education", true),
                new FieldMap("Event", "gameEvent", true),
                new FieldMap("Mood", "mood", true),
                new FieldMap("Response", "response", false),
            };

            // Overload resolution picks the NPCResponseLine version of ValidateRow here.
            xl.RowValidator = ValidateRow;
            // The path has no extension; the reader resolves it.
            xl.ReadAndParseExcel("Data/NPCResponses");

            // Replaces the whole table. GetResponseLines queries this list, so it must be loaded
            // before any education and mood lookup.
            NPCResponses = xl.data;

            DLogger.Log($"Loaded NPC Responses: {NPCResponses.Count}", ProcessTag.Loading);

            // A sample lookup for Low, Hostile and PurchaseActive is logged as a check that
            // matching works after loading.
            var react = GetResponseLines(education: EducationLevel.Low, mood: Mood.Hostile, stimulus: Stimulus.PurchaseActive);
            foreach (var r in react) DLogger.Log("Testing Response: " + r.response, ProcessTag.Loading);
        }

        /// <summary>
        /// Validates the current excel file has enough spreadsheet information
        /// </summary>
        private static bool ValidateRow(NPCResponseLine r)
        {
            // A row needs an event and a response text. Education and mood are not checked here.
            if (r.gameEvent == null || r.response == null) return false;
            return true;
        }        

        /// <summary>
        /// Gets a line response from analyzing the current stimulus mood of an NPC.
        /// </summary>
        public static string GetResponse(EducationLevel education, Mood mood, Stimulus stimulus)
        {
            // Gets every row matching all three keys, whether or not it has been used.
            var lines = GetResponseLines(education, mood, stimulus);

            // With no matching rows, the error is logged and an empty string is returned instead
            // of a line.
            if (lines.Count == 0)
            {
                DLogger.Error(432, string.Format("Couldn't find any relevant lines for EducationLevel {0}, Mood {1}, and Stimulus {2}",
                    education, mood, stimulus), ErrorSeverity.High, ProcessTag.NPCResponse);
                return string.Empty;
            }

            // The used-lines history is keyed by the requested values, so each education, mood and
            // stimulus combination cycles through its own lines.
            var key = (education, mood, stimulus);
            // Keeps rows whose response text has not been recorded for this key. With no history
            // yet, every row passes. The query is lazy and is evaluated again by Count and
            // ChooseOne.
            var unusedLines = lines.Where(responseLine => !responsesUsed.ContainsKey(key) || !responsesUsed[key].Contains(responseLine.response));
            // Reached only if every matching line is already recorded. UsedResponse normally
            // clears the history before that happens.
            if (unusedLines.Count() == 0)
            {
                DLogger.Error(433, string.Format("Couldn't find any useable lines for EducationLevel {0}, Mood {1}, and Stimulus {2}",
                    education, mood, stimulus), ErrorSeverity.High, ProcessTag.NPCResponse);
                return string.Empty;
            }

            // Picks at random among the unused rows.
            var r = unusedLines.ChooseOne();
            // Passes the full match count so UsedResponse can tell when the last unused line has
            // just been handed out.
            UsedResponse(r, lines.Count);

            DLogger.Log(string.Format("Retrieved line for EducationLevel {0}, Mood {1}, and Stimulus {2}: {3}",
                education, mood, stimulus, r.response), ProcessTag.NPCResponse);

            return r.response;
        }

        /// <summary>
        /// Returns lines that match particular stimulus and mood and education level
        /// </summary>
        private static List<NPCResponseLine> GetResponseLines(EducationLevel education, Mood mood, Stimulus stimulus)
        {
            // Rows are matched by comparing the enum member names case-insensitively with the cell
            // text, so a cell reading "purchaseactive" matches Stimulus.PurchaseActive. Spelling
            // in the spreadsheet must follow the member names.
            var lines = NPCResponses.Where(x => x.gameEvent.Equals(stimulus.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                              x.education.Equals(education.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                              x.mood.Equals(mood.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList();

            // ToList already returns a list, possibly empty, and callers rely on Count instead of
            // a null check.
            return lines ?? new List<NPCResponseLine>();
        }

        /// <summary>
        /// Sticks the particular line's information into the responses used code.
        /// </summary>
        private static void UsedResponse(NPCResponseLine line, int totalLines)
        {
            // The key is rebuilt from the row's own text through ToEnum. It agrees with the key in
            // GetResponse only when ToEnum maps the cell text back to the requested values.
            var key = (line.education.ToEnum<EducationLevel>(), line.mood.ToEnum<Mood>(), line.gameEvent.ToEnum<Stimulus>());
            // Creates the history list on first use of a key, or replaces a null entry.
            if (!responsesUsed.ContainsKey(key) || responsesUsed[key] == null) responsesUsed[key] = new List<string>();

            // Used all lines -- clear the queue.
            if (responsesUsed[key].Count + 1 == totalLines)
            {
                responsesUsed[key].Clear();
                return;
            }

            // Recorded by response text, so two rows with identical text count as one used line.
            responsesUsed[key].Add(line.response);
        }

        /// <summary>
        /// Loads the NPCs dialogue options for timeline-based series of events.
        /// </summary>
        public static void LoadTimelineResponses()
        {
            // Same loading pattern as LoadNPCResponses, but for the per-action table.
            var xl = new ExcelReaderEx<NPCTimelineResponses>();

            xl.mapping = new List<FieldMap>
            {
                new FieldMap("Action", "action", true),
                new FieldMap("Job", "job", true),
                new FieldMap("Time", "time", true),
                new FieldMap("Response", "response", false),
            };

            // Resolves to the NPCTimelineResponses overload, which requires an action and a
            // response.
            xl.RowValidator = ValidateRow;
            xl.ReadAndParseExcel("Data/TimelineActions");

            // Must be loaded before the action-based GetResponse, which queries this list through
            // GetTimelineResponseLines.
            TimelineResponses = xl.data;

            DLogger.Log($"Loaded NPC Template Responses: {TimelineResponses.Count}", ProcessTag.Loading);

            // A sample lookup logged after loading. Passing "any" for job and time makes the
            // first, exact pass match rows marked Any.
            var test = GetTimelineResponseLines(action: "sleeping", job: "any", time: "any");
            foreach (var t in test) DLogger.Log("Testing Response: " + t.response, ProcessTag.Loading);
        }

        /// <summary>
        /// Validates the current excel file has enough spreadsheet information
        /// </summary>
        private static bool ValidateRow(NPCTimelineResponses r)
        {
            // Rows without an action or response are rejected. Job and time are not checked.
            if (r.action == null || r.response == null) return false;
            return true;
        }

        /// <summary>
        /// Gets a line response from analyzing the character's current action taking place
        /// </summary>
        public static string GetResponse(string action, Character character, WorldDate time)
        {
            // The job's type name is matched against the Job column, for example a JobType member
            // printed by ToString.
            var jobType = character.Job.JobType.ToString();

            // Only the hour of the date is used, as text, so minutes and days never affect which
            // lines match.
            var test = GetTimelineResponseLines(action: action, job: jobType, time: time.Hour.ToString());

            // GetTimelineResponseLines already falls back to Any rows, so an empty result means no
            // row exists for this action at all.
            if (test.Any())
            {
                // Chosen at random with no used-line history, unlike the education and mood
                // overload, so the same line may repeat.
                var r = test.ChooseOne();
                return r.response;
            }

            // On a miss, the error is logged and an empty string is returned, which the caller
            // receives as the line.
            DLogger.Error(855, "Couldn't find a response for " + action + ".", ErrorSeverity.High, ProcessTag.NPCResponse);
            return string.Empty;
        }

        /// <summary>
        /// Returns lines filtering for job and time and actions
        /// </summary>
        private static List<NPCTimelineResponses> GetTimelineResponseLines(string action, string job, string time)
        {
            // Try to find an exact response (general)
            var activityList = TimelineResponses.Where(x => MatchesIgnoreCase(x.action, action)).ToList();
            // Narrows the rows for the action to those naming this exact job.
            var jobList = activityList.Where(x => MatchesIgnoreCase(x.job, job)).ToList();
            // Keeps rows for the exact job and exact hour, the most specific match.
            var timeList = jobList.Where(x => MatchesIgnoreCase(x.time, time)).ToList();

            // Example for action "sleeping", job "Blacksmith" and hour "22": the steps try
            // Blacksmith with 22, then Blacksmith with Any, then Any with 22, then Any with Any.
            // The first step with any rows wins.
            if (timeList.Any()) return timeList;

            // Job and Time miss 
            timeList = jobList.Where(x => MatchesIgnoreCase(x.time, "Any")).ToList();
            // Second step: the exact job with any time.
            if (timeList.Any()) return timeList;

            // Time for any job type
            jobList = activityList.Where(x => MatchesIgnoreCase(x.job, "Any")).ToList();
            // Third step: jobList is now rebuilt from rows whose job is Any, then filtered by the
            // exact hour.
            timeList = jobList.Where(x => MatchesIgnoreCase(x.time, time)).ToList();
            // Returns the Any-job rows for the exact hour if there are any.
            if (timeList.Any()) return timeList;

            // Activity with any job with any variety of time.
            timeList = jobList.Where(x => MatchesIgnoreCase(x.time, "Any")).ToList();
            // Last step, the most general rows for this action. Rows for other actions are never
            // returned.
            if (timeList.Any()) return timeList;

            // Couldn't find a response at all
            return new List<NPCTimelineResponses>();
        }

        /// <summary>
        /// Compares two spreadsheet values, ignoring case.
        /// </summary>
        internal static bool MatchesIgnoreCase(string a, string b)
        {
            // Culture-invariant, case-insensitive text comparison. It is called on the row's
            // value, so a is the spreadsheet cell.
            return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Remember an event.
        /// </summary>
        public Memory Remember(MemoryType type, Character whoTo, string whatHappened = "", object whoBy = null, object payload = null, float effect = 0f, Character following = null)
        {
            // The memory is tagged with this brain's character's current location, so character
            // must be set before Remember is called.
            var m = new Memory(type, whoTo, this.character.currentLocation, whoBy, whatHappened, payload, effect);
            // following is not a constructor parameter, so it is set after construction.
            m.following = following;
            // Storage, capping and processing all happen in the Memory overload. The same instance
            // is returned so the caller can keep adjusting it.
            Remember(m);
            return m;
        }

        /// <summary>
        /// Remember an event.
        /// </summary>
        public void Remember(Memory m)
        {
            // A sighting replaces the previous one for the same whoTo, keeping only the latest
            // sighting per character.
            if (m.type == MemoryType.Sighting)
            {
                lastSeen[m.whoTo] = m;
                // Sightings skip the capped buckets and ProcessMemory entirely.
                return;
            }

            // Buckets are created lazily, and Forget deletes them again once they are empty.
            if (!memories.ContainsKey(m.type)) memories[m.type] = new List<Memory>();

            // If we've hit the max, remove the first (oldest)
            if (memories[m.type].Count >= maxMemory[m.type])
            {
                // The list is kept in insertion order, so index 0 is the oldest. For a Personal
                // bucket already holding 25, the oldest is dropped before the 26th is added.
                memories[m.type].RemoveAt(0);
            }

            // Appending at the end is what lets RetrieveWhoTo and RetrieveWhoBy treat the last
            // match as the most recent.
            memories[m.type].Add(m);

            // If this memory signifies the possibility of an injury
            if (m.type == MemoryType.MonsterAttack)
            {
                // The flag is set on the instance already stored, so the stored memory carries it
                // as well.
                m.injured = true;
            }

            // Runs after storage, so the memory stays remembered even when ProcessMemory returns
            // early.
            ProcessMemory(m);
        }

        /// <summary>
        /// Forget an event
        /// </summary>
        public void Forget(MemoryType verb, Character c)
        {
            // Removes only the most recent memory of that type whose whoTo is c. When none exists,
            // the null is ignored by the other overload.
            Forget(RetrieveWhoTo(verb, c));
        }

        /// <summary>
        /// Forget an event.
        /// </summary>
        public void Forget(Memory m)
        {
            if (m == null) return;

            // Removes by reference, the first occurrence in the bucket.
            memories[m.type].Remove(m);
            if (memories[m.type].Count == 0)
            {
                // Dropping empty buckets keeps the ContainsKey checks in the Retrieve methods as
                // the way to detect "no memories of this type".
                memories.Remove(m.type);
            }
        }

        /// <summary>
        /// Returns all the memories about this character.
        /// </summary>
        public List<Memory> GetMemoriesOfCharacter(Character c)
        {
            // Collects memories where c is whoBy, the one who did it. Sightings in lastSeen are
            // not searched.
            List<Memory> filteredMemories = new List<Memory>();

            // Weed out memories that aren't about them
            foreach (var memoryMatcher in memories)
            {
                // Every bucket is scanned, so the cost grows with the total number of stored
                // memories.
                filteredMemories.AddRange(memoryMatcher.Value.Where(x =>
                {
                    return (x.whoBy == c);
                }).ToList());
            }

            // Sort by date in descending order.
            filteredMemories = filteredMemories.OrderByDescending(x => x.date).ToList();

            // Newest first by memory date.
            return filteredMemories;
        }

        /// <summary>
        /// Get memories that are good or bad (for use with dialog)
        /// </summary>
        public List<Memory> GetBadMemories()
        {
            // Strictly below -5, so a memory with an adjustment of exactly -5 is not counted as
            // bad.
            var list = GetMemoriesChronologically().Where(x => x.wellbeingAdjustment < -5).ToList();

            if (list.Count == 0)
            {
                // With no bad memory, an Insult memory is made up from the current location and
                // someone present there. It is stored through Remember, so it persists and can
                // push the oldest Insult out of its capped bucket.
                Memory m = new Memory(MemoryType.Insult, this.character, utility.Choose(this.character.currentLocation), utility.Choose(this.character.currentLocation.GetAllPeopleHere()));
                Remember(m);
                list.Add(m);
            }

            return list;
        }

        /// <summary>
        /// Get memories that are good or bad for use with dialog.
        /// </summary>
        public List<Memory> GetGoodMemories()
        {
            // Strictly above 5, mirroring the bad-memory threshold.
            var list = GetMemoriesChronologically().Where(x => x.wellbeingAdjustment > 5).ToList();

            if (list.Count == 0)
            {
                // With no good memory, a HearJoke memory with someone present at the current
                // location is made up and stored, the same way as in GetBadMemories.
                Memory m = new Memory(MemoryType.HearJoke, this.character, this.character.currentLocation, utility.Choose(this.character.currentLocation.GetAllPeopleHere()));
                Remember(m);
                list.Add(m);
            }

            return list;
        }

        /// <summary>
        /// Returns memories of this brain, but ends up ordering them in an ordered encounter order.
        /// </summary>
        public List<Memory> GetMemoriesChronologically()
        {
            // Start with flat memories
            List<Memory> flatM = new List<Memory>();

            // Sightings live in lastSeen and so are not part of this list.
            foreach (var memoryMatcher in memories)
                flatM.AddRange(memoryMatcher.Value);

            // Sort by ID
            flatM = flatM.OrderByDescending(x => x.id).ToList();

            // Sorted by id, highest first, across all buckets.
            return flatM;
        }

        /// <summary>
        /// Returns the last thing an NPC did
        /// </summary>
        public Memory RetrieveLastThingDone()
        {
            // Only these four activity types count as something the NPC did.
            List<MemoryType> activityTypes = new List<MemoryType>();
            activityTypes.Add(MemoryType.Eat);
            activityTypes.Add(MemoryType.Drink);
            activityTypes.Add(MemoryType.Sit);
            activityTypes.Add(MemoryType.Gamble);

            // This local list shadows the memories field within this method.
            List<Memory> memories = new List<Memory>();

            foreach (var type in activityTypes)
            {
                // Looks for memories whose whoTo is this brain's own character, taking the latest
                // of each type.
                Memory m = RetrieveWhoTo(type, character);

                if (m != null)
                    memories.Add(m);
            }

            // Returns null when none of the four activity types has a memory about this character.
            if (memories.Count == 0) return null;

            // Ascending id order followed by LastOrDefault yields the memory with the highest id
            // among the candidates.
            return memories.OrderBy(x => x.id).LastOrDefault();
        }

        /// <summary>
        /// Returns true if a person knows about an event actually happening.
        /// </summary>
        public bool HasThisHappenedBefore(MemoryType verb, Character c)
        {
            // Checks by whoBy, so the result means c did this at least once in the memories still
            // kept. Evicted memories no longer count.
            var wasTold = RetrieveWhoBy(verb, c);
            if (wasTold == null) return false;

            return true;
        }

        /// <summary>
        /// Returns time since last event of that type with that character.
        /// </summary>
        public float TimeSinceLastEvent(MemoryType type, Character c)
        {
            // Looks up by whoTo, unlike HasThisHappenedBefore, which looks up by whoBy.
            var memory = RetrieveWhoTo(type, c);

            // "It's been a very long time"
            if (memory == null) return 9999f;

            // Measured from the game's current date, not wall-clock time.
            WorldDateDifference time = Game.Instance.Now - memory.date;

            // Returns fractional hours, so 90 minutes comes back as 1.5.
            return time.InPartialHours;
        }

        /// <summary>
        /// Returns the number of days since last event of that type
        /// </summary>
        public int DaysSinceLastEvent(MemoryType type, Character c = null)
        {
            // Defaults to the brain's own character, so the call asks about events directed at
            // itself.
            if (c == null) c = character;
            // The cast truncates, so 1.9 days becomes 1. The sentinel returned for a missing
            // memory also passes through this division.
            return (int)(TimeSinceLastEvent(type, c) / WorldDate.hoursPerDay);
        }

        /// <summary>
        /// Returns the most recent event of a particular verb about a particular character.
        /// </summary>
        public Memory RetrieveWhoTo(MemoryType verb, Character c)
        {
            // Returns null, not throwing, when no bucket exists for the type.
            if (!memories.ContainsKey(verb)) return null;
            // The last match is the most recently added, because Remember appends.
            return memories[verb].Where(x => x.whoTo == c).LastOrDefault();
        }

        /// <summary>
        /// Returns the most recent event of a particular verb by a particular character
        /// </summary>
        public Memory RetrieveWhoBy(MemoryType verb, Character c)
        {
            // Same as RetrieveWhoTo but matching the actor rather than the target.
            if (!memories.ContainsKey(verb)) return null;
            return memories[verb].Where(x => x.whoBy == c).LastOrDefault();
        }

        /// <summary>
        /// Returns all events of a particular verb by a particular character
        /// </summary>
        public List<Memory> RetrieveAll(MemoryType verb, Character c)
        {
            // Returns null, not an empty list, when the bucket is missing, so callers must check
            // for null before iterating.
            if (!memories.ContainsKey(verb)) return null;
            // Keeps bucket order, oldest first.
            return memories[verb].Where(x => x.whoBy == c).ToList();
        }

        /// <summary>
        /// Returns the memory for the last time of this person was seen.
        /// </summary>
        public Memory GetLastSeen(Character c)
        {
            // Only sightings recorded through Remember are found here.
            if (lastSeen.ContainsKey(c))
                return lastSeen[c];

            return null;
        }

        /// <summary>
        /// Returns the full world date of the last time this person was seen.
        /// </summary>
        public WorldDate WhenLastSeen(Character c)
        {
            // This local variable shadows the lastSeen field.
            var lastSeen = GetLastSeen(c);

            if (lastSeen == null)
                return null;

            // Returns null when c has never been seen.
            return lastSeen.date;
        }

        /// <summary>
        /// Returns true if an NPC has heard/seen/knows about a memory, by id, type is the "bucket" storage only useful if you know bucket
        /// </summary>
        public bool HeardBefore(ulong id, MemoryType type)
        {
            // Only the given bucket is searched, so the same id in another bucket or in lastSeen
            // is not found.
            if (!memories.ContainsKey(type)) return false;

            return memories[type].Any(x => x.id == id);
        }

        /// <summary>
        /// Returns true if the character has been lent money, and hasn't been paid back
        /// </summary>
        public bool OutstandingDebt(Character c)
        {
            // A Lend memory whose whoBy is c counts as a loan.
            var lentMoney = HasThisHappenedBefore(MemoryType.Lend, c);
            var paid = false;

            if (!lentMoney) return false;
            // The paid flag is assigned only in its declaration, so the result here comes from the
            // lendMoney check.
            if (lentMoney && paid) return false;

            return true;
        }
        
        /// <summary>
        /// Do things when an event happens
        /// </summary>
        public void ProcessMemory(Memory m)
        {
            // Only for characters other than the player.
            if (!(this.character is Player))
            {
                // Stop here for monster attack/sighting memories if the lair was destroyed.
                if (m.type == MemoryType.MonsterAttack || m.type == MemoryType.MonsterSpotted || m.type == MemoryType.DefeatedMonsterPatrol)
                {
                    // The lair check applies only when this character is the one attacked or who
                    // did the spotting.
                    if (this.character == m.whoTo)
                    {
                        // whoBy is cast to Patrol, so these memory types are expected to carry a
                        // Patrol as the actor.
                        var patrol = m.whoBy as Patrol;
                        // With the lair gone, processing stops here. The memory itself was already
                        // stored by Remember.
                        if (patrol.lair.destroyed)
                        {
                            return;
                        }
                    }
                }

                // track that a character saw a person missing 
                if (m.type == MemoryType.MissingPerson)
                {
                    // A MissingPerson memory adds its whoTo to the people this NPC is looking for.
                    character.peopleLookingFor.Add(m.whoTo);
                }
            }
        }

        /// <summary>
        /// Creates a datarow for referencing
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            // Return the datarow inside the global row, since this is extended and could not be the parent.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            // Stack Frame
            var r = new DataRow();

            // Save Header
            GameSaveSystem.SaveRow(r, this);

            // Iterates over snapshots of the keys and lists, so nested CreateDataRow calls cannot
            // disturb the enumeration.
            foreach (var key in new List<MemoryType>(this.memories.Keys))
            {
                var useMemory = new List<ulong>();
                foreach (var value in new List<Memory>(this.memories[key]))
                {
                    // Each memory is saved as its own row, and only its id is kept in this row.
                    useMemory.Add(value.CreateDataRow());
                }
                // Memory types are stored as their int values and cast back in FillReference.
                r.memories.Add((int)key, useMemory);
            }

            foreach (var key in new List<Character>(this.lastSeen.Keys))
            {
                // A null character key is saved as id 0.
                ulong thisKey = 0;
                if (key != null) thisKey = key.CreateDataRow();
                ulong value = 0;
                // A null sighting memory is likewise saved as 0.
                if (this.lastSeen[key] != null) value = this.lastSeen[key].CreateDataRow();
                r.lastSeen.Add(thisKey, value);
            }

            // A missing character is stored as id 0. Otherwise the character's own row id is
            // stored.
            r.characterID = this.character is null ? 0 : this.character.CreateDataRow();
            r.birthdayKnown = this.birthdayKnown;
            // Plain values are copied directly. Extract restores them without any lookups.
            r.feelingAboutJob = this.feelingAboutJob;

            r.criminal = this.criminal;
            r.educationLevel = this.educationLevel;
            r.mood = this.mood;

            // Return Top Level Data Row
            return r.id;
        }

        /// <summary>
        /// Fills in references if needed
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            // Only this class's DataRow is expected here.
            var r = row as DataRow;

            // Ids are resolved back to objects. This relies on every saved memory already being
            // extracted when FillReference runs.
            foreach (var memory in r.memories)
            {
                var memoryList = new List<Memory>();
                foreach (var id in memory.Value)
                    memoryList.Add(GameSaveSystem.GetById(id) as Memory);
                // Add throws on a duplicate key. The Brain created by Extract starts with an empty
                // dictionary, so each saved type is added once.
                memories.Add((MemoryType)memory.Key, memoryList);
            }

            foreach (var seen in r.lastSeen)
            {
                // Character keys and sighting memories are resolved by the ids stored in
                // CreateDataRow.
                var c = GameSaveSystem.GetById(seen.Key) as Character;
                var m = GameSaveSystem.GetById(seen.Value) as Memory;
                // Add throws if two saved ids resolve to the same character.
                this.lastSeen.Add(c, m);
            }

            // The owning character is set last, after the memory lists are rebuilt.
            this.character = GameSaveSystem.GetById(r.characterID) as Character;
        }

        /// <summary>
        /// This row holds all the data about this class.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            /// <summary>
            /// Constructs a new datarow, which will generate a unique ID.
            /// </summary>
            public DataRow()
            {
                // Every new row takes a fresh id from the save system, and that id is what
                // CreateDataRow returns.
                id = GameSaveSystem.GetNextId();
                // The type name is recorded, presumably so the loader can tell which row class to
                // rebuild.
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// All the different memories this character has, bucketed by type.
            /// </summary>
            public Dictionary<int, List<ulong>> memories = new Dictionary<int, List<ulong>>();

            /// <summary>
            /// The last time this person saw anyone.
            /// </summary>
            public Dictionary<ulong, ulong> lastSeen = new Dictionary<ulong, ulong>();

            /// <summary>
            /// Stored character reference
            /// </summary>
            public ulong characterID;

            /// <summary>
            /// Stored last known
            /// </summary>
            public bool birthdayKnown;

            /// <summary>
            /// Stored feeling about job
            /// </summary>
            public string feelingAboutJob;

            /// <summary>
            /// Stored criminal bit
            /// </summary>
            public int criminal;

            /// <summary>
            /// Stored Education level
            /// </summary>
            public EducationLevel educationLevel;

            /// <summary>
            /// Stored mood
            /// </summary>
            public Mood mood;

            /// <summary>
            /// Extraction of this datarow.
            /// </summary>
            public override ISaveable Extract()
            {
                // Only scalar fields are restored here. Memories, lastSeen and character are left
                // empty until FillReference resolves their ids, so both steps must run for a
                // complete Brain.
                return new Brain()
                {
                    birthdayKnown = this.birthdayKnown,
                    feelingAboutJob = this.feelingAboutJob,
                    criminal = this.criminal,
                    educationLevel = this.educationLevel,
                    mood = this.mood
                };
            }
        }
    }
}
