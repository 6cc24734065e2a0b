/*
 * Records one event in a character's life and turns it into readable prose and save data. The two
 * constructors fill the event fields. Summary builds first- and third-person text the first time
 * it is asked and caches both. For a few memory types, that text is random narrative assembled
 * from phrase lists and format templates; other types keep the ToString line. The implicit
 * conversion feeds those summaries into a CalendarEventPermanent. Saving is split: CreateDataRow
 * writes plain values plus ids of related rows, DataRow.Extract rebuilds the plain values, and
 * FillReference must run afterwards to resolve the ids back into objects.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Linq;
using System.Text;
using Random = Defiance.utility;

namespace Archmage
{
    public class Memory : Defiance.SaveSystem.ISaveable
    {
        /// <summary>
        /// Game-wide identifier: supplied by the caller or drawn from Game.Instance.GetNextId(). It
        /// is saved as instanceID, because row.id is the save row's own id.
        /// </summary>
        public ulong id;

        /// <summary>
        /// what category of event this was
        /// </summary>
        public MemoryType type;

        /// <summary>
        /// when does this memory take place
        /// </summary>
        public WorldDate date;

        /// <summary>
        /// what character does this memory belong to? Who does this memory relate to?
        /// </summary>
        public Character whoTo;

        /// <summary>
        /// who or what was involved with the memory?
        /// the mayor?
        /// your brother?
        /// a bandit?
        /// a wraith?
        /// </summary>
        public System.Object whoBy;

        /// <summary>
        /// where did this take place - should be exact detail, even if not reported exactly
        /// </summary>
        public Location location;

        /// <summary>
        /// strength of this memory (0 none, bad can go negative or higher than 100 for really bad things?)
        /// </summary>
        public float effect;

        /// <summary>
        /// the data contextualizing this memory
        /// ex. a murder memory may have a character attached
        /// </summary>
        public System.Object payload;

        /// <summary>
        /// the text description of this memory - general gist of event
        /// may be appended by journalist just to make the writing a little more interesting
        /// </summary>
        public string context = "";

        /// <summary>
        /// has the long form been written yet?
        /// saves time if we lazy load??
        /// </summary>
        public bool summaryGenerated;

        /// <summary>
        /// Written by SummaryFirstPerson. It stays null until Summary or the generator runs, unless
        /// restored from a save.
        /// </summary>
        public string summaryFirstPerson;
        /// <summary>
        /// Written by SummaryThirdPerson, with the same lazy lifecycle as summaryFirstPerson.
        /// </summary>
        public string summary3rdPerson;

        /// <summary>
        /// Carried through save and load via DataRow; nothing in this class reads it.
        /// </summary>
        public bool injured;
        /// <summary>
        /// When set, Output appends "with &lt;FullName&gt;". It is saved as a row reference.
        /// </summary>
        public Character following;

        /// <summary>
        /// Each constructor rolls this with utility.RandomRange(-20, 20), so every new memory gets
        /// its own random offset; it is preserved across saves.
        /// </summary>
        public float wellbeingAdjustment;

        /// <summary>
        /// Only DataRow.Extract calls this; a nested class can reach the private constructor.
        /// Reference fields are filled later by FillReference.
        /// </summary>
        [ForSerializationOnly]
        private Memory()
        {
        }

        /// <summary>
        /// Builds a memory from an explicit id and date instead of drawing them from Game.Instance;
        /// whoBy is not set here.
        /// </summary>
        public Memory(ulong _id, Character _character, string _description, int _score, Location _location,
            MemoryType _category, System.Object payload, WorldDate _date)
        {
            id = _id;
            whoTo = _character;
            context = _description;
            // The integer score widens to the float effect.
            effect = _score;
            location = _location;
            type = _category;
            date = _date;
            wellbeingAdjustment = utility.RandomRange(-20, 20);
        }

        /// <summary>
        /// Uses the next game id and the current game time, so callers only describe the event
        /// itself.
        /// </summary>
        public Memory(MemoryType _type, Character _to, Location _location, System.Object _whoBy = null,
            string _text = "", System.Object _payload = null, float _effect = 0f)
        {
            id = Game.Instance.GetNextId();
            whoTo = _to;
            whoBy = _whoBy;
            context = _text;
            effect = _effect;
            type = _type;
            payload = _payload;
            location = _location;
            date = Game.Instance.Now;
            wellbeingAdjustment = utility.RandomRange(-20, 20);
        }

        /// <summary>
        /// The calendar title is "&lt;context&gt; &lt;effect tag&gt; &lt;type name&gt;", and the
        /// category comes from ConvertTypeToCalendarEvent. The third-person summary is passed
        /// before the first-person one. Converting triggers summary generation if it has not
        /// happened yet, which consumes random rolls.
        /// </summary>
        public static implicit operator CalendarEventPermanent(Memory m)
        {
            return new CalendarEventPermanent(string.Format("{0} {1} {2}", m.context,
                    Tag.GoodBadNumberOrNothing(m.effect, "", false),
                    m.type.ToString()), m.date, ConvertTypeToCalendarEvent(m.type), m.Summary(false),
                m.Summary(true));
        }

        /// <summary>
        /// Maps each memory type to a calendar category. Any type not listed (for example Insult or
        /// HearJoke) falls through to Personal.
        /// </summary>
        public static CalendarEventType ConvertTypeToCalendarEvent(MemoryType mt)
        {
            CalendarEventType catOut = CalendarEventType.Personal;

            switch (mt)
            {
                case MemoryType.Attacked:
                case MemoryType.Death:
                case MemoryType.Monster:
                case MemoryType.SawTheft:
                case MemoryType.MissingPerson:
                case MemoryType.Captured:
                case MemoryType.Adventure:
                case MemoryType.Crime:
                    catOut = CalendarEventType.Quest;
                    break;
                case MemoryType.MonsterAttackTown:
                case MemoryType.MonsterAttack:
                case MemoryType.MonsterSpotted:
                case MemoryType.DefeatedMonsterPatrol:
                    catOut = CalendarEventType.Military;
                    break;
                case MemoryType.Begged:
                case MemoryType.Bribed:
                case MemoryType.Gamble:
                case MemoryType.LostJob:
                case MemoryType.PaidWage:
                case MemoryType.Created:
                case MemoryType.NewJob:
                case MemoryType.OutOfStock:
                case MemoryType.Purchase:
                case MemoryType.Job:
                case MemoryType.Negotiate:
                case MemoryType.CouldntPayRent:
                case MemoryType.MovedNewHome:
                case MemoryType.MovedNewTown:
                    catOut = CalendarEventType.Economic;
                    break;
            }

            return catOut;
        }

        public string Summary(bool firstPerson = false)
        {
            // Both generators set summaryGenerated, so they run once and later calls return the
            // cached strings. They roll their randomness separately, so the two texts can differ,
            // for example in single versus group monster wording.
            if (!summaryGenerated)
            {
                SummaryFirstPerson();
                SummaryThirdPerson();
            }

            if (firstPerson)
            {
                return summaryFirstPerson;
            }
            else
            {
                return summary3rdPerson;
            }
        }
   
        // generate from visual description of event if not already generated
        public void SummaryFirstPerson()
        {
            // The ToString line is the fallback for every type without a dedicated branch below.
            summaryFirstPerson = this.ToString();
            summaryGenerated = true;
            
            // whoBy is cast to Patrol and dereferenced, so these types require a Patrol with a
            // lair; any other whoBy throws.
            if (type == MemoryType.MonsterAttack || type == MemoryType.MonsterSpotted || type == MemoryType.DefeatedMonsterPatrol)
            {
                var lair = (whoBy as Patrol).lair;
                // The coin flip picks singular wording ("a <race.name>", "it") or plural wording
                // (race.namePlural, "them").
                var isSingle = utility.FlipHeads();

                var jobDescription = whoTo.JobDescription;
                string attackDescriptionOpener = "";
                string notaldySummaryPrefix = "";
                string notaldySummarySuffix = "!";
                string attackPhrase = "";

                string timeDescription = TimeDescription(date);

                string attackWhatDescription = "";
                string whereDescription = location.TerrainDescription();

                // isSingle true gives "a " + race.name; false gives race.namePlural with no
                // article.
                string monsterDescription = ((isSingle ? "a " : "") + (isSingle ? lair.race.name : lair.race.namePlural));
                string monsterAsIt = isSingle ? "it" : "them";
                string monsterIs = isSingle ? "it" : "they";

                if (type == MemoryType.MonsterSpotted)
                {
                    attackDescriptionOpener = (Random.Choose("saw", "spotted", "saw", "heard") + " " + monsterDescription);
                    attackPhrase = (Random.Choose("when off in the distance I",
                        "when I think I",
                        "and I'm pretty sure I",
                        "when... well my eyes aren't so good, you see.  Yet I think I",
                        "when, and I wish I could see better, but I think I",
                        "something was moving then I", 
                        "at something moving and", 
                        "and I swear I"));
                    attackWhatDescription = Random.Choose(
                        " I ran.  As fast and as far as I could!",
                        " I hid! What else could I do?",
                        " I hid and waited for it to pass.",
                        " I ran as fast and as far as I could.",
                        " Scared me to death!",
                        " Well I ran the other way!",
                        " I got out of there quick as I could!",
                        " I ran for my life.",
                        " I was " + Random.Choose("afraid", "so scared","terrified", "certain") + " they'd " +
                        Random.Choose("drag", "take", "haul") + " me back to their lair!",
                        " I thought I'd die then and there.",
                        " I froze in fear.",
                        " I froze in place.",
                        " I was so scared!"
                        );
                }

                // Attack and defeat share the opener and phrase. For DefeatedMonsterPatrol, the
                // outcome text chosen here is replaced by the next block.
                if (type == MemoryType.MonsterAttack || type == MemoryType.DefeatedMonsterPatrol)
                {
                    attackPhrase = Random.Choose("when from out of nowhere",  "when suddenly", "when, without warning,");
                    attackDescriptionOpener = "I was " + Random.Choose("savagely ", "viciously ", "brutally ", "cruelly ", "ferociously ", "" , "", "","") + "attacked by " + monsterDescription;
                    attackWhatDescription = Random.Choose(
                        " I ran.  As fast and as far as I could!",
                        " I got out of there quick as I could!",
                        " It got me here and here.  But I managed to get away.",
                        " It missed and I ran away as fast as I could!",
                        " I managed to defend myself and got out of there!",
                        " " + monsterIs.Capitalize() + " attacked! I darted just in time and escaped!",
                        " I defended myself as best I could!",
                        " I was " + Random.Choose("afraid", "so scared","terrified", "certain") + " they'd " +
                        Random.Choose("drag", "take", "haul") + " me back to their lair!",
                        " I thought I'd die then and there.",
                        " I was frozen with fear.  How I got out of there I do not know.",
                        " I was petrified!",
                        " I... I don't remember what happened after that.",
                        " Now I know from experience those are nothing to mess with.",
                        " Now I know those are trouble.",
                        " I was so scared!"
                        );
                }

                if (type == MemoryType.DefeatedMonsterPatrol)
                {
                    // Victory text begins with "!" because it directly follows the opener and
                    // where-description in the templates.
                    attackWhatDescription = Random.Choose("! With no choice, I attacked... and ", "! A bloody battle ensued, but in the end ", "! I charged in and ");
                    attackWhatDescription += (Random.Choose("overcame", "defeated", "bested", "routed", "trounced", "vanquished") + " " + monsterAsIt + "! ");
                    attackWhatDescription += Random.Choose("I was terrified.", "", "I'm just glad I wasn't seriously hurt.", "I am so grateful I survived!", "It was thrilling!", "I loved it!");

                    // Cleared because the victory text already supplies its own punctuation.
                    notaldySummarySuffix = "";

                }

                string preText = Random.Choose("I heard something","I went to relieve myself", "I turned to my left", "I looked to my left", "I looked to my right", "I turned to my right", "I looked up", "I looked behind me", "I heard these strange sounds", "I heard something, went to investigate");

                List<string> possibleSummaries = new List<string>();
                // Format slots used by every template: {0} context, {1} time, {2} preText, {3}
                // attackPhrase, {4} prefix, {5} opener, {6} where, {7} outcome, {8} suffix, {9}
                // midText. {4} and {9} are empty here, so each result ends with a bare newline.
                possibleSummaries.Add("I was {6} {0}. {1}. {2} {3} {5}{4}{8}{7}\n{9}");
                possibleSummaries.Add("I was {0}. {1}. {2} {3} {5}{4} {6}{8}{7}\n{9}");
                possibleSummaries.Add("{1}.  I was {6} {0}. {2} {3} {5}{4}{8}{7}\n{9}");
                // This template skips the attack phrase, opener and suffix, and always names the
                // plural race with a random crowd word, whatever isSingle rolled.
                possibleSummaries.Add("I was {6} {0}. {1}. {2} when I saw " + lair.race.namePlural + "! " + Random.Choose("Dozens", "Lots", "Oodles", "Tons", "Hundreds", "Hordes", "Crowds", "Packs") + " of em!" + " {7}\n{9}");
                possibleSummaries.Add("{7} I was {6} {0}. {1}. {2} {3} {5}{4}{8}\n{9}");
                possibleSummaries.Add("{1} and I was {0} {6}. {2} {3} {5}{4}{8}{7}\n{9}");

                // Picks an index from 0 to Count - 1 through utility.RandomRange.
                var chosen = utility.RandomRange(0, possibleSummaries.Count - 1);
                var midText = "";

                summaryFirstPerson = string.Format(possibleSummaries[chosen], context, timeDescription, preText, attackPhrase, notaldySummaryPrefix, attackDescriptionOpener, whereDescription, attackWhatDescription, notaldySummarySuffix, midText);

                // Resolves any [i] marker to first person; the third-person path resolves the same
                // marker to the owner's pronoun.
                summaryFirstPerson = summaryFirstPerson.Replace("[i]", "I");
            }

            if (type == MemoryType.Captured)
            {
                // Unlike the monster branches, Captured expects whoBy to be a Lair itself, not a
                // Patrol.
                var lair = whoBy as Lair;

                summaryFirstPerson = "I was captured by " + lair.race.namePlural + " and have been treated most shamefully ever since.";
            }

            if (type == MemoryType.MonsterAttackTown)
            {
                var lair = (whoBy as Patrol).lair;

                var town = "";
                // Each choice is padded with spaces, so the concatenation reads "Our fair town" or
                // "Our town".
                town = Random.Choose(" fair ", " peaceful ", " ", " ", " ");

                string summaryPrefix = Random.Choose(
                    "Our" + town + "town was attacked by " + lair.race.namePlural + ".",
                    "This" + town + "town was attacked by " + lair.race.namePlural + ".",
                    (lair.race.namePlural.Capitalize()) + " have attacked our" + town + "town.",
                    (lair.race.namePlural.Capitalize()) + " have tried to kill us. We shall kill them."
                );

                string coloring = Random.Choose(" " + lair.race.namePlural.Capitalize() + "! ", " Our homes! ", " This is our home! ", " This shall not stand! ", " ", " ");

                string attackSummary = Random.Choose("They must be dealt with permanently.", "The people are scared and look to me for action.", "Now is the time for action, not fear.", "This can only end one way.");
                string summarySuffix = Random.Choose("Find their lair and kill every last one of them.", "Find their chieftain and kill it.", "Find where they live and wipe them out.");
                // Joins the four parts, for example "Our town was attacked by <races>. This shall
                // not stand! Now is the time for action, not fear. Find their chieftain and kill
                // it."
                summaryFirstPerson = String.Format("{0}{1}{2} {3}", summaryPrefix, coloring, attackSummary,  summarySuffix);
            }

            if (type == MemoryType.HearJoke)
            {
                // Falls back to "Someone" when whoBy is not a Character or its FullName is null;
                // location must be non-null.
                summaryFirstPerson = ((whoBy as Character)?.FullName?? "Someone")  + " told me the funniest joke at " + location.name + ".";
            }

            if (type == MemoryType.Insult)
            {
                summaryFirstPerson = ((whoBy as Character)?.FullName ?? "Someone") + " insulted me at " + location.name + ".";
            }
        }

        public void SummaryThirdPerson()
        {
            // Same fallback and flag as the first-person generator, so either one alone marks the
            // summaries as generated.
            summary3rdPerson = this.ToString();
            summaryGenerated = true;

            if (type == MemoryType.MonsterAttack || type == MemoryType.MonsterSpotted || type == MemoryType.DefeatedMonsterPatrol)
            {
                // The patrol is kept, not just its lair, because IsWarband is checked after the
                // text is built.
                var patrol = whoBy as Patrol;
                var lair = patrol.lair;

                var isSingle = utility.FlipHeads();
                var jobDescription = this.whoTo.JobDescription;
                string attackDescription = "";

                string timeDescription = TimeDescription(date);
                string whereDescription = location.TerrainDescription();

                var monsterDescription = ((isSingle ? "a " : "") + (isSingle ? lair.race.name : lair.race.namePlural));
                

                if (type == MemoryType.MonsterSpotted)
                {
                    // The [he] markers are replaced with the owner's pronoun once the template is
                    // formatted.
                    attackDescription = (Random.Choose((new string[] { "saw", "spotted", "saw", "thinks [he] saw", "says [he] saw", "claims to have seen", "claims to have spotted" })) + " " + monsterDescription);

                }

                if (type == MemoryType.MonsterAttack || type == MemoryType.DefeatedMonsterPatrol)
                {
                    attackDescription = ("was " + Random.Choose((new string[] { "savagely ", "viciously ", "brutally ", "cruelly ", "ferociously ", "" , "", "","" })) + "attacked by " + monsterDescription);
                }

                if (type == MemoryType.DefeatedMonsterPatrol)
                {
                    // Appends ". [i] defeated them"; [i] later becomes the capitalized pronoun.
                    attackDescription +=  (". [i] " + Random.Choose((new string[] {"overcame", "defeated", "bested", "routed", "trounced", "vanquished"})) + " them");
                }

                List<string> possibleNarrativeResults = new List<string>();
                // Slots: {0} full name, {1} job, {2} context, {3} pronoun, {4} attack description,
                // {5} capitalized pronoun, {6} where. For example, "<name>, a <job>, was fishing
                // when she was attacked by a <race>."
                possibleNarrativeResults.Add("{0}, a {1}, was {2} when {3} {4}.");
                possibleNarrativeResults.Add("A {1} named {0} was {2} {6}.  {5} {4}.");

                summary3rdPerson = string.Format(Defiance.utility.ChooseOne(possibleNarrativeResults), whoTo.FullName, jobDescription, context, whoTo.Pronoun, attackDescription, whoTo.Pronoun.Capitalize(), whereDescription);
                summary3rdPerson = summary3rdPerson.Replace("[i]", whoTo.Pronoun.Capitalize());
                // Turns first-person context into third person. It matches any word starting with
                // "my" after a space, so " myself" also changes.
                summary3rdPerson = summary3rdPerson.Replace(" my", " " + whoTo.PronounPossessive);
                summary3rdPerson = summary3rdPerson.Replace("[he]", whoTo.Pronoun);


                if (patrol.IsWarband())
                {
                    summary3rdPerson += " It was a warband.";
                }
            }

            if (type == MemoryType.MonsterAttackTown)
            {
                var lair = (whoBy as Patrol).lair;

                var jobDescription = this.whoTo.JobDescription;

                // Uses the memory owner's job title, so the text reads as a request from that
                // role.
                summary3rdPerson = $"The {jobDescription} is looking for someone to deal with the {lair.race.namePlural}.";
            }

            if (type == MemoryType.Captured)
            {
                var lair = whoBy as Lair;
                // whoBy must be a Lair and the owner must have a Hometown, since both are
                // dereferenced.
                summary3rdPerson = $"{whoTo.FullName} of {whoTo.Hometown.name} was captured by {lair.race.namePlural}.";
            }
        }

        /// <summary>
        /// Checks sunrise, then sunset, then daylight, and treats anything else as night. The first
        /// test that passes decides the wording, and the checks read the date field.
        /// </summary>
        private string TimeDescription(WorldDate wd)
        {
            string timeDescription = "";

            if (date.isSunrise())
            {
                timeDescription = Random.Choose("The sun was just rising", "It was just before dawn", "It was just after dawn", "It was barely light out");
            }
            else if (date.isSunset())
            {
                timeDescription = Random.Choose("The sun was just setting", "It was just before sunset", "It was just after sunset", "It was dusk");
            }
            else if (date.IsSunUp())
            {
                timeDescription = Random.Choose("It was nice out", "I don't recall the time, " + Random.Choose("afternoon", "mid morning", "noon", "late afternoon", "early morning") + " maybe", "It was maybe, " + Random.Choose("afternoon", "mid morning", "noon", "late afternoon", "early morning"), "It was clear out", "It was overcast");
            }
            else
            {
                timeDescription = Random.Choose("It was just me and the stars", "The moon was low", "The moon was high", "It was night", "It was dark out");
            }


            return timeDescription;
        }

        public override string ToString()
        {
            // While loading, it returns fixed text without touching date, which FillReference may
            // not have restored yet.
            if (ApplicationMaster.isLoading)
                return "Memory";
            // Format is "<time> - <context> <effect tag>", which is also the default summary text.
            return string.Format("{2} - {0} {1}", context, Tag.GoodBadNumberOrNothing(effect, "", false), date.Time);
        }

        public void Output(StringBuilder sb)
        {
            string attachment = "";
            // A companion adds "with <name>"; otherwise the last slot stays empty.
            if (following != null)
            {
                attachment = "with " + following.FullName;
            }

            // Appends one tab-indented debug line: id, date-time, type, location (or "null"),
            // context, effect and companion.
            sb.AppendFormat("\n\t\t{0} {1} - {2} - {3}: {4} {5} {6}", id.ToString(), date.GetDateTime(), type,
                location != null ? location.NameAndPosition : "null", context, effect.ToString(), attachment);
        }

        /// <summary>
        /// same as above, but outputs as a string to return
        /// </summary>
        public string Output()
        {
            string attachment = "";
            if (following != null)
            {
                attachment = "with " + following.FullName;
            }

            // Same line as the StringBuilder overload, returned instead of appended.
            return string.Format("\n\t\t{0} {1} - {2} - {3}: {4} {5} {6}", id.ToString(), date.GetDateTime(), type,
                location != null ? location.NameAndPosition : "null", context, effect.ToString(), attachment);
        }

        #region SAVING AND LOADING
        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass returns its existing row id, so shared or
            // cyclic references are written once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            // The row is registered before related objects are saved recursively below.
            GameSaveSystem.SaveRow(row, this);
            // A null reference is stored as id 0.
            row.date = date?.CreateDataRow() ?? 0;
            row.location = location?.CreateDataRow() ?? 0;
            row.whoTo = whoTo?.CreateDataRow() ?? 0;
            row.following = following?.CreateDataRow() ?? 0;
            // A saveable payload is stored as a row id. Anything else, including null, is kept as
            // the raw object in payloadSimpleObject.
            if (payload is ISaveable saveablePayload)
            {
                row.payload = saveablePayload.CreateDataRow();
            } else
            {
                row.payloadSimpleObject = payload;
            }
            if (whoBy is ISaveable saveableWhoBy)
            {
                row.whoBy = saveableWhoBy.CreateDataRow();
            }
            else
            {
                row.whoBySimpleObject = whoBy;
            }
            row.instanceID = id;
            row.effect = effect;
            row.context = context;
            row.summaryGenerated = summaryGenerated;
            row.summaryFirstPerson = summaryFirstPerson;
            row.summary3rdPerson = summary3rdPerson;
            row.injured = injured;
            row.wellbeingAdjustment = wellbeingAdjustment;
            // The enum is stored as its integer value; Extract casts it back.
            row.type = (int)type;
            return row.id;
        }
        // for setting up references to other ISaveable objects
        public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            // Runs after every row has been extracted, so GetById can find related objects.
            var stored = row as DataRow;
            date = GameSaveSystem.GetById(stored.date) as WorldDate;
            location = GameSaveSystem.GetById(stored.location) as Location;
            whoTo = GameSaveSystem.GetById(stored.whoTo) as Character;
            following = GameSaveSystem.GetById(stored.following) as Character;
            // A null simple object means the id field is used. A payload that was null when saved
            // also takes this path, with id 0.
            if (stored.payloadSimpleObject == null)
            {
                payload = GameSaveSystem.GetById(stored.payload);
            }
            else
            {
                payload = stored.payloadSimpleObject;
            }
            if (stored.whoBySimpleObject == null)
            {
                whoBy = GameSaveSystem.GetById(stored.whoBy);
            }
            else
            {
                whoBy = stored.whoBySimpleObject;
            }
        }

        /// <summary>
        /// Flat, serializable snapshot: references are kept as row ids, and values are copied.
        /// </summary>
        [Serializable]
        public class DataRow : Defiance.SaveSystem.BaseDataRow
        {
            public ulong date;
            public ulong location;
            public ulong whoTo;
            public ulong following;
            public ulong instanceID;
            public float effect;
            public string context;
            public bool summaryGenerated;
            public string summaryFirstPerson;
            public string summary3rdPerson;
            public bool injured;
            public float wellbeingAdjustment;
            // payload may either be ISaveable or simple object (string, int, float...), when saving always fill one or the other
            public ulong payload;
            public ulong whoBy;
            public System.Object payloadSimpleObject;
            public System.Object whoBySimpleObject;
            // enum stored as an int
            public int type;
            /// <summary>
            /// Each row takes a fresh save id and records its own type name in rowType.
            /// </summary>
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Restores only plain values; date, location, people, payload and whoBy wait for
            /// FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                return new Memory
                {
                    id = instanceID,
                    effect = effect,
                    context = context,
                    summaryGenerated = summaryGenerated,
                    summaryFirstPerson = summaryFirstPerson,
                    summary3rdPerson = summary3rdPerson,
                    injured = injured,
                    wellbeingAdjustment = wellbeingAdjustment,
                    type = (MemoryType)type
                };
            }

        }
        #endregion
    }
}
