/*
 * Builds an NPC's conversation options and replies about one named subject from prompt, answer and
 * expert tables loaded from spreadsheets. The tables are static and start empty until
 * ReadQuestionData fills them, while each subclass supplies the data type and the question list. A
 * prompt row's knowledge category decides the path: if the current NPC knows it, the reply comes
 * from the subclass's answers, and if not, a do-not-know generator points the player to experts by
 * job. Text gets "[X]" replaced by the subject and goes through TextGen before it reaches the
 * actionUponGeneratingAnswer callback. Static history of the last NPC and recent asks adds a
 * repeat-inquiry prefix.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Archmage.NPCs;
using Defiance;
using QFSW.QC;
using QFSW.QC.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = System.Diagnostics.Debug;

namespace Archmage
{
    public abstract partial class SubjectNounOptions
    {
        /// <summary>
        /// Substituted for every "[X]" in prompts and answers, and lower-cased when used as a key
        /// into the per-subject expert tables.
        /// </summary>
        protected readonly string subjectName;
        /// <summary>
        /// Used by the rival path to look up a character with Characters.GetCharacterById.
        /// </summary>
        protected int subjectId = -1;
        /// <summary>
        /// Receives the final reply text from both generators, so it must be assigned before either
        /// one runs.
        /// </summary>
        public Action<string>? actionUponGeneratingAnswer;
        public SystemConversation? systemConversation;

        /// <summary>
        /// Keys are lower case because callers lower-case the knowledge category before the lookup.
        /// A category missing here, such as "adventure", can still be known through the per-subject
        /// expert table.
        /// </summary>
        protected readonly Dictionary<string, List<JobType>> subjectMatterExperts = new()
        {
            {"geography", new List<JobType>() { JobType.Merchant, JobType.Innkeeper, JobType.Mayor } },
            {"commerce", new List<JobType>() { JobType.Merchant, JobType.Innkeeper, JobType.Mayor } },
            {"history", new List<JobType>() { JobType.ConclaveChapterHead } },
            {"conclave", new List<JobType>() { JobType.ConclaveChapterHead } },
            {"tradegood", new List<JobType>() { JobType.Merchant } }
        };

        protected SubjectNounOptions(string subjectName, int subjectId)
        {
            this.subjectName = subjectName;
            this.subjectId = subjectId;
        }

        /// <summary>
        /// Selects which rows of the static tables apply, and which inner dictionary of
        /// subjectMatterExpertsFromData is used.
        /// </summary>
        protected abstract DataType GetDataType();

        /// <summary>
        /// Each action runs when the player picks the matching option built by GetOptions.
        /// </summary>
        protected abstract List<(Question, Action)> GetQuestionsAndResponses();

        /// <summary>
        /// A null text list is allowed and is skipped by GetTextAnswers.
        /// </summary>
        protected abstract List<(Question, IEnumerable<string>?)> GetQuestionsAndResponsesText();

        /// <summary>
        /// Result order follows the subclass's question list, with one option per question.
        /// </summary>
        public List<ConversationOption> GetOptions()
        {
            var dataType = GetDataType();
            var questions = GetQuestionsAndResponses();
            var options = new List<ConversationOption>();
            foreach (var (question, pseudoAction) in questions)
            {
                // ChooseOne picks among the prompt rows for this data type and question, so the
                // option wording can differ between calls.
                var prompt = GetQuestionPrompts(dataType, question).ChooseOne();
                // The literal token "[X]" is replaced, so for the subject "Ironvale" the prompt
                // "Where is [X]?" becomes "Where is Ironvale?".
                var npcPrompt = Regex.Replace(prompt.prompt, @"\[X\]", subjectName);
                // The chosen prompt row is passed along so an override can react to its knowledge
                // category.
                var action = SetResponse(prompt, pseudoAction, dataType, question);
                options.Add(new ConversationOption { text = npcPrompt, action = action });
            }

            return options;
        }

        /// <summary>
        /// The base version hands back the subclass's action unchanged; overrides can wrap it using
        /// the prompt, data type and question.
        /// </summary>
        public virtual Action SetResponse(NPCQuestionData prompt, Action action, DataType dataType, Question question)
        {
            DoesNPCKnowAbout(prompt.knowledge);
            return action;
        }

        /// <summary>
        /// Builds reply text without invoking the callback or touching the repeat-ask history, so
        /// it can be used to list possible replies.
        /// </summary>
        public List<string> GetTextAnswers(Question question)
        {
            IEnumerable<string>? answers = null;

            var dataType = GetDataType();
            // First throws if no prompt row exists for this data type and question, so the table
            // needs at least one.
            var prompt = GetQuestionPrompts(dataType, question).First();

            // Only the first prompt row's knowledge category decides between known and unknown
            // replies here.
            if (DoesNPCKnowAbout(prompt.knowledge))
            {
                answers = GetQuestionsAndResponsesText()
                    .Where(x => x.Item1 == question && x.Item2 is not null)
                    .SelectMany(x => x.Item2);
            }
            else
            {
                // The category is always DontKnowTryExpert here, so the rival generator is never
                // used by this method.
                var generator = GenerateDoNotKnowResponseCandidatesText(dataType, question, subjectName, prompt.knowledge, Category.DontKnowTryExpert);
                if (generator is not null)
                    answers = generator.answers.Select(x => TransformAnswerToText(x.answer, subjectName, false, generator.contexts.ToArray()));
            }

            // An empty list is returned when the subclass has no text or the generator finds
            // nothing.
            return answers?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// Lower-casing makes "Local" and "LOCAL" pass the same way as "local". Any other category
        /// also needs the current NPC to have a job listed for the category or for this subject.
        /// </summary>
        protected virtual bool DoesNPCKnowAbout(string category)
        {
            category = category.ToLower();
            if (category.IsOneOf("local", "common"))
                return true;
            
            var character = Game.Instance.CurrentNPC;

            // A jobless NPC knows only local and common matters.
            if (!character.HasJob())
                return false;
            
            var spots = new HashSet<JobType>();

            // Both sources go into one set, so a job named in both is counted once.
            if (subjectMatterExperts.ContainsKey(category))
                spots.Add(subjectMatterExperts[category]);

            // The indexer needs an entry for this data type. The initializer seeds every DataType
            // except Rival, which gets an entry only if the experts sheet lists it.
            var dict = subjectMatterExpertsFromData[GetDataType()];
            var subject = subjectName.ToLower();
            if (dict.ContainsKey(subject))
                spots.Add(dict[subject]);

            // Example: for category "tradegood", a Merchant is accepted by the table above, while
            // an Innkeeper is accepted only if the data lists Innkeeper for this subject.
            return spots.Contains(character.Job!.JobType);
        }

        protected void GeneratePromptResponse(DataType type, Question question, Category category, string subject,
            params ITextGenContext[] contexts)
        {
            GeneratePromptResponse(type.ToString(), question.ToString(), category.ToString(), subject, contexts);
        }
        
        protected void GeneratePromptResponse(DataType type, Question question, string category, string subject,
            params ITextGenContext[] contexts)
        {
            GeneratePromptResponse(type.ToString(), question.ToString(), category, subject, contexts);
        }
        
        /// <summary>
        /// The question string is parsed back into a Question, so it must be a member name.
        /// </summary>
        protected void GeneratePromptResponse(string type, string question, string category, string subject,
            params ITextGenContext[] contexts)
        {
            var answers = GeneratePromptResponseCandidatesText(type, question, category, subject, contexts);
            if (answers is null)
                return;
            var choice = ChooseAndPrepareAnswer(answers, subject, contexts);

            // The check runs before this ask is recorded; otherwise every reply would match itself
            // and get the repeat prefix.
            if (HasCharacterBeenAsked(Game.Instance.CurrentNPC, subject, question.ToEnum<Question>(), contexts))
                choice = AddRepeatInquiryText(choice);

            // Recording sets up the next HasCharacterBeenAsked call: the NPC becomes the history
            // owner and the entry stores the current world time and the contexts' combined hash.
            lastPersonAsked = Game.Instance.CurrentNPC;
            lastSubjectsAsked.Add(new(subject, question.ToEnum<Question>(), Game.Instance.Now, contexts));
            DLogger.Assert(actionUponGeneratingAnswer is not null, () => "Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(choice);
        }
        
        /// <summary>
        /// An empty pick is returned as null and not transformed.
        /// </summary>
        protected string ChooseAndPrepareAnswer(IEnumerable<string> answers, string? subject = null, params ITextGenContext[] contexts)
        {
            var answer = answers.ChooseOne();
            if (answer.IsEmpty())
                return null;
            return TransformAnswerToText(answer, subject, contexts: contexts);
        }

        /// <summary>
        /// tagKeywords chooses TextGen's tagging replace over its plain replace, and an empty
        /// string is passed as the second argument in both cases.
        /// </summary>
        protected string TransformAnswerToText(string answer, string? subject = null, bool tagKeywords = true, params ITextGenContext[] contexts)
        {
            // "[X]" is left in place when no subject is given.
            var replacedAnswer = subject.IsContent()
                ? Regex.Replace(answer, @"\[X\]", subject)
                : answer;
            
            if (tagKeywords)
                replacedAnswer = TextGen.Instance.ReplaceAndTagKeywords(replacedAnswer, "", contexts);
            else
                replacedAnswer = TextGen.Instance.Replace(replacedAnswer, "", contexts);
            
            return replacedAnswer;
        }

        protected IEnumerable<string>? GeneratePromptResponseCandidatesText(DataType type, Question question, Category category, string subject, params ITextGenContext[] contexts)
        {
            return GeneratePromptResponseCandidatesText(type.ToString(), question.ToString(), category.ToString(), subject, contexts);
        }
        
        protected IEnumerable<string>? GeneratePromptResponseCandidatesText(DataType type, Question question, string category, string subject, params ITextGenContext[] contexts)
        {
            return GeneratePromptResponseCandidatesText(type.ToString(), question.ToString(), category, subject, contexts);
        }

        private static List<NPCQuestionData> QuestionData = new();
        private static List<NPCAnswerData> AnswerData = new();

        /// <summary>
        /// Answer rows match data type, question and category without regard to case, and the whole
        /// candidate set is returned so callers can pick one.
        /// </summary>
        protected IEnumerable<string>? GeneratePromptResponseCandidatesText(string type, string question, string category,
            string subject, params ITextGenContext[] contexts)
        {
            var answers = GetAnswers(type, question, category);
            if (answers.None())
            {
                DLogger.Error(857, $"No answer could be found for {subject} for DataType.{type} and Question.{question} and Category.{category}.",
                    ErrorSeverity.UserImpacting, ProcessTag.SubjectNoun);
                // Returns null rather than an empty sequence; GeneratePromptResponse then skips the
                // answer.
                return null;
            }

            return answers.Select(x => x.answer);
        }

        /// <summary>
        /// Comparison uses the enum names without regard to case, so the sheet may write "whereis"
        /// or "WhereIs".
        /// </summary>
        protected static List<NPCQuestionData> GetQuestionPrompts(DataType type, Question question)
        {
            return QuestionData.Where(x => x.dataType.Equals(type.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                                           x.question.Equals(question.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList() ?? new();
        }

        /// <summary>
        /// Maps the broader subject category to a data type, so callers outside a subclass can
        /// preview prompts.
        /// </summary>
        public static List<string> GetQuestionPromptsText(SubjectCategory category, Question question, string subjectName)
        {
            // Rival has no SubjectCategory here, and unlisted categories map to null.
            var dataType = category switch
            {
                SubjectCategory.Person => (DataType?) DataType.Person,
                SubjectCategory.Place => DataType.Place,
                SubjectCategory.Items => DataType.Resource,
                SubjectCategory.Services => DataType.Service,
                SubjectCategory.History => DataType.History,
                SubjectCategory.Creatures => DataType.Creature,
                _ => null
            };

            // An unmapped category yields an empty list, not an error.
            if (!dataType.HasValue)
                return new List<string>();
            
            return GetQuestionPrompts(dataType.Value, question)
                .Select(x => Regex.Replace(x.prompt, @"\[X\]", subjectName)).ToList();
        }

        protected static List<NPCAnswerData> GetAnswers(DataType dataType, Question question, Category category)
        {
            return GetAnswers(dataType.ToString(), question.ToString(), category.ToString());
        }

        /// <summary>
        /// All three fields must match, so an answer row with a missing category is never found.
        /// </summary>
        protected static List<NPCAnswerData> GetAnswers(string dataType, string question, string category)
        {
            return AnswerData.Where(x => x.dataType.Equals(dataType, StringComparison.InvariantCultureIgnoreCase) &&
                                         x.question.Equals(question, StringComparison.InvariantCultureIgnoreCase) &&
                                         x.category.Equals(category, StringComparison.InvariantCultureIgnoreCase))
                .ToList() ?? new();
        }

        /// <summary>
        /// Filters by category alone, across every data type and question.
        /// </summary>
        public static List<NPCAnswerData> GetAnswers(Category category)
        {
            return AnswerData
                .Where(x => x.category.Equals(category.ToString(), StringComparison.InvariantCultureIgnoreCase))
                .ToList() ?? new();
        }
        
        /// <summary>
        /// Follows the same steps as GeneratePromptResponse: pick, check for a repeat, record, then
        /// call back. The difference is that candidates and contexts come from a do-not-know
        /// generator.
        /// </summary>
        protected virtual void GenerateDoNotKnowResponse(DataType type, Question question, string subject, string knowledge, Category catagory = Category.DontKnowTryExpert)
        {
            var answer = GenerateDoNotKnowResponseCandidatesText(type, question, subject, knowledge, catagory);
            var choice = answer is not null
                ? ChooseAndPrepareAnswer(answer.answers.Select(x => x.answer), subject, answer.contexts.ToArray())
                : null;

            // Stops when the generator found nothing, and also when the chosen answer is empty, so
            // nothing is recorded in either case.
            if (choice.IsEmpty())
                return;

            // The generator's contexts feed both the repeat check and the record, so a repeat
            // requires the same referenced experts or places as well.
            if (HasCharacterBeenAsked(Game.Instance.CurrentNPC, subject, question, answer.contexts))
                choice = AddRepeatInquiryText(choice);
            
            lastPersonAsked = Game.Instance.CurrentNPC;
            lastSubjectsAsked.Add(new(subject, question, Game.Instance.Now, answer.contexts));

            DLogger.Assert(actionUponGeneratingAnswer is not null, () => "Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(choice);
        }

        /// <summary>
        /// Gathers the jobs that would know the subject and lets a generator turn them into
        /// candidate replies. Null is returned when it produces none.
        /// </summary>
        protected DoNotKnowResponseGenerator GenerateDoNotKnowResponseCandidatesText(DataType type, Question question, string subject, string knowledge, Category category)
        {
            // Experts come from three sources merged without duplicates: the knowledge category
            // table, the subclass hook, and the per-subject data.
            var experts = new HashSet<JobType>();
            if (subjectMatterExperts.TryGetValue(knowledge.ToLower(), out var moreExperts))
                experts.Add(moreExperts);

            experts.Add(GetAdditionalSubjectMatterExperts(subject));
            // GetValueOrDefault with an empty fallback keeps a subject with no data row from
            // failing, but the outer indexer still needs an entry for the type.
            experts.Add(subjectMatterExpertsFromData[type].GetValueOrDefault(subject.ToLower()) ?? new());

            DoNotKnowResponseGenerator answerGenerator;
            // The rival generator is used only when the character with subjectId exists; otherwise
            // the plain generator is used.
            if (category == Category.DoNotKnowRival)
            {
                answerGenerator = new DoNotKnowResponseGeneratorRival();
                var additionalMatterExpert = Characters.GetCharacterById(subjectId);
                if (additionalMatterExpert is not null)
                    ((DoNotKnowResponseGeneratorRival)answerGenerator).targetNPC = additionalMatterExpert;
                else
                    answerGenerator = new DoNotKnowResponseGenerator();
            }
            else
                answerGenerator = new DoNotKnowResponseGenerator();

            // The generator fills its own answers, contexts and category, and those are read back
            // below and by the callers.
            answerGenerator.GenerateAnswers(type, question, subject, experts.ToList());

            if (answerGenerator.answers.None())
            {
                DLogger.Error(858, $"No answer could be found for {subject} for DataType.{type} and Question.{question} and Category.{answerGenerator.category}.",
                    ErrorSeverity.UserImpacting, ProcessTag.SubjectNoun);
                return null;
            }

            return answerGenerator;
        }

        /// <summary>
        /// The base class adds no experts; subclasses can name jobs tied to a specific subject.
        /// </summary>
        protected virtual List<JobType> GetAdditionalSubjectMatterExperts(string subject)
        {
            return new();
        }

        /// <summary>
        /// Static, so the history is shared by every instance and subclass and belongs to one NPC
        /// at a time.
        /// </summary>
        protected static Character lastPersonAsked = null;
        /// <summary>
        /// Entries pile up until HasCharacterBeenAsked removes matches or clears the list on a
        /// change of NPC.
        /// </summary>
        protected static List<NPCSubjectsAnsweredData> lastSubjectsAsked = new List<NPCSubjectsAnsweredData>();

        /// <summary>
        /// The outer key is the data type, and the inner key is a lower-cased subject name that
        /// maps to the jobs that know it. ReadQuestionData replaces the inner dictionaries only for
        /// types present in the sheet.
        /// </summary>
        public static Dictionary<DataType, Dictionary<string, List<JobType>>> subjectMatterExpertsFromData = new() {
            {DataType.Person, new() },
            {DataType.Place, new() },
            {DataType.Resource, new() },
            {DataType.Service, new() },
            {DataType.History, new()},
            {DataType.Creature,new()}
        };

        /// <summary>
        /// One row of the experts sheet. Here category holds the subject name that becomes the
        /// inner key.
        /// </summary>
        private class SubjectMatterExpertsData
        {
            public string dataType;
            public string category;
            public string jobType;
        }

        /// <summary>
        /// When a sheet read returns null, the previous table is kept because of the
        /// null-coalescing fallback.
        /// </summary>
        public static void ReadQuestionData()
        {
            // The validator is passed to ReadExcelFile, so rows without a data type or prompt are
            // rejected.
            QuestionData = ReadExcelFile("npc_subject_questions", nameof(NPCQuestionData),
                ValidateQuestionRow)?.ReadAsArray<NPCQuestionData>() ?? QuestionData;
            
            AnswerData = ReadExcelFile("npc_subject_answers", nameof(NPCAnswerData), 
                ValidateAnswerRow)?.ReadAsArray<NPCAnswerData>() ?? AnswerData;

            // The experts sheet has no row validator; rows are filtered just below.
            var data = ReadExcelFile("npc_subject_experts", nameof(SubjectMatterExpertsData))?.ReadAsArray<SubjectMatterExpertsData>();
            // Rows with any blank field are dropped before grouping.
            var individualExperts = data.Where(data =>
                data.dataType.IsContent() && data.category.IsContent() && data.jobType.IsContent());

            // The rows are grouped by parsed data type, then by subject into job lists. If a parse
            // fails and the assert does not stop execution, TryParse leaves the enum's default, so
            // a bad data type would fall under Person.
            var temp = individualExperts
                .GroupBy(data =>
                    {
                        // Enum names are parsed without regard to case.
                        DLogger.Assert(Enum.TryParse<DataType>(data.dataType, true, out var dataType),
                            () => $"Invalid SubjectNounOptions.DataType: {data.dataType}", ProcessTag.DataLoading);
                        return dataType;
                    },
                    data =>
                    {
                        DLogger.Assert(Enum.TryParse<JobType>(data.jobType, true, out var jobType),
                            () => $"Invalid JobType: {data.jobType}", ProcessTag.DataLoading);
                        return (category: data.category, jobType: jobType);
                    })
                .ToDictionary(x => x.Key, x => x
                    .GroupBy(n => n.category)
                    .ToDictionary(n => n.Key, n => n.Select(m => m.jobType).ToList()));
            
            // Only the types found in the sheet are overwritten. Because the grouping does not
            // lower-case the subject column, only lowercase entries can match the lower-cased
            // lookups.
            foreach (var dataType in temp.Keys)
            {
                subjectMatterExpertsFromData[dataType] = temp[dataType];
            }
        }

        /// <summary>
        /// Rows missing a data type or prompt cannot be matched or shown.
        /// </summary>
        private static bool ValidateQuestionRow(NPCQuestionData data)
        {
            if (data.dataType is null || data.prompt is null)
                return false;
            return true;
        }

        /// <summary>
        /// Rows missing a data type or answer text cannot be matched or shown.
        /// </summary>
        private static bool ValidateAnswerRow(NPCAnswerData data)
        {
            if (data.dataType is null || data.answer is null)
                return false;
            return true;
        }

        /// <summary>
        /// Checks the same required fields for keyword rows.
        /// </summary>
        private static bool ValidateDefaultNounRow(NPCKeywordData data)
        {
            if (data.category is null || data.keyword is null)
                return false;
            return true;
        }
        
        /// <summary>
        /// The names are compared as text with the sheet's dataType column, so renaming a member
        /// breaks matching with existing rows.
        /// </summary>
        public enum DataType
        {
            Person,
            Place,
            Resource,
            Service,
            History,
            Rival,
            Creature
        }

        public enum Question
        {
            WhereIs,
            Opinion,
            Details,
            School
        }
        
        /// <summary>
        /// Rows are matched by the member name from ToString. Each value must stay unique, because
        /// names that share a value could make ToString return the other name.
        /// </summary>
        public enum Category
        {
            Question,
            DoNotKnow,
            AnswerElsewhere,
            AnswerSelf,
            AnswerSameRoom,
            /// <summary>
            /// These jump to 1000 and the list then returns to 5, so AnswerKnowsPerson through
            /// AnswerComingHere sit at 1000 to 1002, beside the conclave block starting at 1003.
            /// </summary>
            AnswerKnowsPerson = 1000,
            AnswerSameTown = 1001,
            AnswerComingHere = 1002,
            Answer = 5,
            AnswerNeutral,
            AnswerPositive,
            AnswerNegative,
            AnswerTown,
            AnswerDungeon,
            AnswerBuilding,
            DistanceAnHourAway = 20,
            DistanceHoursAway,
            DistanceHalfADayAway,
            DistanceADayAway,
            DistanceDaysAway,
            DistanceAWeekAway,
            DistanceWeeksAway,
            DistanceAMonthAway,
            DistanceMonthsAway,
            DistanceAYearAway,
            DistanceYearsAway,
            DistanceAMileAway,
            DistanceMilesAway,
            DistanceSameLocation,
            TownMining = 40,
            TownFarming,
            TownPastoral,
            TownLogging,
            TownQuarry,
            TownWineCountry,
            TownHerbalism,
            TownFrontier,
            TownWoodworking,
            TownMetalworking,
            TownTextile,
            TownCollege,
            TownArtistic,
            TownNoble,
            TownMarket,
            TownReligious,
            TownSlaver,
            SomeGoblins = 60,
            ManyGoblins,
            SomeBandits,
            ManyBandits,
            SomeEttins,
            ManyEttins,
            SomeGargoyles,
            ManyGargoyles,
            SomeSkeletons,
            ManySkeletons,
            SomeSpiders,
            ManySpiders,
            SomeWolves,
            ManyWolves,
            /// <summary>
            /// DoNotKnowRival is the one category that makes the generator target the character
            /// named by subjectId.
            /// </summary>
            DontKnowTryExpert = 80,
            DontKnowTryTown,
            DoNotKnowRival,
            Weaponsmith = 90,
            WeaponsmithHere,
            WeaponsmithSelf,

            Ale = 200,
            Armor,
            Art,
            BlackSand,
            Boat,
            Books,
            Clothing,
            Cocoa,
            Copper,
            Dye,
            Food,
            Furniture,
            Elk,
            Fireseed,
            Garlic,
            Ginger,
            Glass,
            Grain,
            Herb,
            Honey,
            Jewelry,
            Lemongrass,
            Livestock,
            Jade,
            Marble,
            Metal,
            Nut,
            Paper,
            Potion,
            PurpleAgave,
            Rose,
            Silver,
            Snowmoss,
            Spirits,
            Stone,
            Textile,
            Tool,
            Weapon,
            Wine,
            Wood,
            YellowAgave,

            Goblins = 300,
            Wolves,
            Spiders,
            Crocodons,
            Skeletons,


            /// <summary>
            /// The explicit values from 1003 to 1025 are not in declaration order and fill the
            /// range without clashing.
            /// </summary>
            ConclaveHeadBribeLocalPrompt = 1019,
            ConclaveHeadBribeAnswerSameTown = 1005,

            ConclaveHeadForAFriendPrompt = 1020,
            ConclaveHeadForAFriendAnswer = 1022,
            
            ConclaveHeadBribePromptElsewhere = 1010,
            ConclaveHeadBribeAnswerElsewhere = 1004,
            ConclaveHeadRelationshipPromptElsewhere = 1021,
            ConclaveHeadRelationshipAnswerElsewhere = 1006,
            ConclaveHeadInitialAnswerLocal = 1003,
            ConclaveHeadInitialAnswerElsewhere = 1007,
            ConclaveHeadLetterTitle = 1011,
            ConclaveHeadLetterText = 1012,
            ConclaveHeadRepeatAnswerLocal = 1025,
            ConclaveHeadLeavePromptLocal = 1009,
            ConclaveHeadLeavePromptElsewhere = 1008,
            ConclaveHeadLeaveAnswerLocal = 1023,
            ConclaveHeadLeaveAnswerElsewhere = 1024,
            ConclaveHeadOpinion = 1013,
            ConclaveHeadOpinionDontKnow = 1014,
            ConclaveHeadDetails = 1015,
            RivalDetailsAnswerSelf = 1017,
            ConclaveHeadDetailsDontKnow = 1018,
            AnswerMainRival = 1016,
        }

        /// <summary>
        /// The lower-case forms of these names match the knowledge strings checked by
        /// DoesNPCKnowAbout and the expert table.
        /// </summary>
        public enum KnowledgeType
        {
            Local,
            Geography,
            TradeGood,
            Common,
            Commerce,
            History,
            Conclave
        }

        /// <summary>
        /// String forms of the knowledge categories. All are lower case because DoesNPCKnowAbout
        /// lower-cases its input.
        /// </summary>
        public static class Categories
        {
            public const string local = "local";
            public const string common = "common";
            public const string geography = "geography";
            public const string tradeGoods = "tradegood";
            public const string commerce = "commerce";
            public const string history = "history";
            public const string conclave = "conclave";
            public const string adventure = "adventure";
        }


        /// <summary>
        /// One prompt row: prompt holds the "[X]" template, and knowledge is the category that
        /// decides whether the NPC answers.
        /// </summary>
        public class NPCQuestionData
        {
            public string category;
            public string dataType;
            public string question;
            public string prompt;
            public string knowledge;
        }

        /// <summary>
        /// One answer row, matched by data type, question and category. The answer text may contain
        /// "[X]" and TextGen tokens.
        /// </summary>
        [Serializable]
        public class NPCAnswerData
        {
            public string dataType;
            public string question;
            public string category;
            public string answer;
        }

        public class NPCKeywordData
        {
            public string category;
            public string keyword;
            public int subjectId;
        }

        /// <summary>
        /// A record of one reply in the shared history. It keeps a hash of the reply's contexts
        /// instead of the contexts themselves.
        /// </summary>
        public class NPCSubjectsAnsweredData
        {
            public string subject;
            public Question question;
            public WorldDate when;
            public ulong answerHash;
            
            /// <summary>
            /// A null single context becomes an empty list, which hashes to zero.
            /// </summary>
            public NPCSubjectsAnsweredData(string subject, Question question, WorldDate time, ITextGenContext answer) : this(subject, question, time, answer is null ? new List<ITextGenContext>() : new List<ITextGenContext>{answer})
            {
            }

            public NPCSubjectsAnsweredData(string subject, Question question, WorldDate time, params ITextGenContext[] answers) : this(subject, question, time, answers.ToList())
            {
                
            }

            public NPCSubjectsAnsweredData(string subject, Question question, WorldDate time, List<ITextGenContext> answers)
            {
                this.subject = subject;
                this.question = question;
                when = time;
                
                // DJB2 hashes of the contexts' string forms are summed, so order doesn't matter:
                // contexts A and B give the same hash as B and A.
                ulong answerHash = 0;
                foreach (var x in answers.Select(x => x.ToString())) 
                    answerHash += x.GetHashDJB2();
                this.answerHash = answerHash;
            }
        }

        /// <summary>
        /// Wraps a single context, and treats null as no context, to match the record constructor's
        /// hashing.
        /// </summary>
        protected bool HasCharacterBeenAsked(Character character, string subject, Question question, ITextGenContext answer)
        {
            var list = new List<ITextGenContext>();
            if (answer is not null) 
                list.Add(answer);
            
            return HasCharacterBeenAsked(character, subject, question, list);
        }

        protected bool HasCharacterBeenAsked(Character character, string subject, Question question, params ITextGenContext[] answers)
        {
            return HasCharacterBeenAsked(character, subject, question, answers.ToList());
        }
        
        /// <summary>
        /// Returns true only when the same NPC is asked again about the same subject and question
        /// within four world hours and with a matching context hash. Matching entries are removed
        /// as a side effect, and the caller then records a fresh one.
        /// </summary>
        protected bool HasCharacterBeenAsked(Character character, string subject, Question question, List<ITextGenContext> answers)
        {
            if (lastPersonAsked is null)
                return false;
            
            // An empty history can't match.
            if (lastSubjectsAsked.None())
                return false;
            
            // A different NPC resets the history, so repeats are tracked only for the NPC most
            // recently asked.
            if (character != lastPersonAsked)
            {
                lastSubjectsAsked.Clear();
                return false;
            }
            
            // Subject names are compared case-sensitively here.
            var matches = lastSubjectsAsked.Where(x => x.subject == subject && x.question == question).ToList();
            
            // Example: an entry recorded at 10 PureHours and checked at 12 is too soon (2 < 4),
            // but the same entry checked at 14 is not.
            var tooSoon = matches.Where(x =>
                Game.Instance.Now.PureHours - x.when.PureHours < 4).ToList();

            // The hash is computed as in NPCSubjectsAnsweredData, so equal contexts give equal
            // sums.
            var answerHash = 0uL;
            var answersAsString = answers.Select(x => x.ToString());
            
            foreach (var value in answersAsString) 
                answerHash += value.GetHashDJB2();

            var samesies = matches.Where(x => x.answerHash == answerHash).ToList();
            
            // Entries that are too soon or have the same hash are dropped; entries older than four
            // hours with a different hash remain.
            lastSubjectsAsked.RemoveAll(x => tooSoon.Contains(x));
            lastSubjectsAsked.RemoveAll(x => samesies.Contains(x));

            // Example: same NPC, subject and question, asked at hour 10 and again at hour 12 with
            // the same contexts; both lists are non-empty, so the reply gets the repeat prefix.
            return tooSoon.Any() && samesies.Any();
        }

        /// <summary>
        /// Each prefix ends in a space or an ellipsis so it joins directly onto the reply.
        /// </summary>
        protected static string AddRepeatInquiryText(string baseText)
        {
            return new List<string>()
            {
                "I already told you. ",
                "Didn't hear me? ",
                "Like I said... ",
                "Like I just said... ",
                "Forgot already? ",
                "Will you pay attention this time? ",
            }.ChooseOne() + baseText;
        }
    }
}
