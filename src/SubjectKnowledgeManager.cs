/*
 * Tracks which conversation subjects (keywords) the player knows and builds the conversation
 * options offered for each one. Keywords come from two pools: static defaults, which are loaded
 * from keyword data and then filtered by SetGameDefaultKeywords, and per-instance learned
 * keywords, which are added when TextGen reports a token source or when a caller learns one
 * directly. Every lookup builds a predicate with GetSubjectNounTest and tests it against defaults
 * plus learned keywords, leaving out invalidated ones. LoadDefaultKeywords has to run before
 * SetGameDefaultKeywords, because the latter copies allDefaultKeywords. The learned and
 * invalidated lists are saved as id lists in DataRow and restored by FillReference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.UI.SubjectPanel;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class SubjectKnowledgeManager : ISaveable
    {
        public SubjectKnowledgeManager()
        {
            // Every instance subscribes to this static event, including ones created by
            // DataRow.Extract, so each reported token source is learned by every live instance.
            TextGen.OnTokenSourceFound += ProcessTokenSourceFound;
        }
        
        /// <summary>
        /// Returns a copy of the game default keywords.
        /// </summary>
        private List<SubjectNoun> GetDefaultKeywords()
        {
            // Returning a copy lets GetKnownKeywords append learned keywords without changing the
            // shared static list.
            return gameDefaultKeywords.ToList();
        }

        public static void SetGameDefaultKeywords()
        {
            gameDefaultKeywords = allDefaultKeywords.ToList();
            // Only Items entries are filtered: an Items keyword whose name IsValidResource rejects
            // is dropped, and entries in every other category are kept unchanged.
            gameDefaultKeywords.RemoveAll(x=>x.subjectCategory == SubjectCategory.Items && !SubjectNounOptionsResource.IsValidResource(x.subjectName));
        }
        
        /// <summary>
        /// List of subjectized game default Keywords. 
        /// </summary>
        private static List<SubjectNoun> allDefaultKeywords = new List<SubjectNoun>();
        /// <summary>
        /// Static and shared by all instances; this holds the filtered subset of allDefaultKeywords
        /// that lookups actually see.
        /// </summary>
        private static List<SubjectNoun> gameDefaultKeywords = new List<SubjectNoun>();
        private void ProcessTokenSourceFound(object source, string unused)
        {
            // The string argument is ignored and the learned noun is discarded.
            LearnKeyword(source);
            
        }

        /// <summary>
        /// This is how we learn keywords; Token sources turn into subjects 
        /// </summary>
        public SubjectNoun LearnKeyword(object obj)
        {
            SubjectNoun tokenized = null;
            switch (obj)
            {
                case Character c:
                    // Characters are learned as Person, keyed by characterId. Because the id is
                    // not -1, later lookups match by id and ignore the name.
                    tokenized = LearnKeyword(c.FullName, SubjectCategory.Person, c.characterId);
                    break;
                case Town town:
                    tokenized = LearnKeyword(town.name, SubjectCategory.Place, (int) town.id);
                    break;
                case Lair lair:
                    tokenized = LearnKeyword(lair.name, SubjectCategory.Place, (int) lair.id);
                    break;
                case Building building:
                    // A building is only looked up under Services by the name of its building
                    // type, with id -1, so it never adds a new keyword and yields null unless that
                    // type is already known.
                    tokenized = GetKnownKeyword(building.buildingType.ToString(), SubjectCategory.Services); //yes, get instead of learn!
                    break;
            }

            // The string fallback searches the listed categories in order and stops at the first
            // match, because Select is lazy. Rival, Interests, Calendar and None are never
            // searched, and any other object type returns null.
            if (tokenized == null && obj is string keyword)
            {
                tokenized = new[]
                {
                    SubjectCategory.Person,
                    SubjectCategory.Place,
                    SubjectCategory.Services,
                    SubjectCategory.Items,
                    SubjectCategory.History,
                    SubjectCategory.Creatures
                }.Select(cat => GetKnownKeyword(keyword, cat)).FirstOrDefault(s => s != null);
            }
            return tokenized;
        }

        /// <summary>
        /// If you're making keywords directly, use this!
        /// </summary>
        public SubjectNoun LearnKeyword(string keyword, SubjectCategory category, int subjectId =-1)
        {
            // Rival and Person are treated as one identity: if the same name and id is already
            // known under the other category, that existing noun is returned unchanged. For
            // example, learning Rival id 7 when Person id 7 is known returns the Person entry.
            if (category == SubjectCategory.Rival)
            {
                var check = GetKnownKeyword(keyword, SubjectCategory.Person, subjectId); //recategorize rival, noticed on first encounter
                if (check != null) return check;
            }
            else if (category == SubjectCategory.Person)
            {
                var check = GetKnownKeyword(keyword, SubjectCategory.Rival, subjectId); //recategorize rival, noticed on first encounter
                if (check != null) return check;
            }
            
            //Have we seen this word? If so, get it
            var alreadyKnown = GetKnownKeyword(keyword, category, subjectId);
            // The duplicate check runs against defaults as well as learned keywords, so a default
            // keyword is never copied into keywordsKnown.
            if (alreadyKnown != null) 
                return alreadyKnown;

            //Build a new subjectNoun from this token info
            SubjectNoun newSubject = new SubjectNoun()
            {
                subjectName = keyword,
                subjectId = subjectId,
                subjectCategory = category,
                acquired = Game.Instance.Now
            };
            // Only nouns created here carry an acquired time; default keywords are built without
            // one.
            keywordsKnown.Add(newSubject);
            return newSubject;
        }
        
        public void InvalidateKeyword(SubjectNoun nounOption)
        {
            // Invalidation works by reference and does not remove anything: the noun stays in
            // keywordsKnown and is still saved. Invalidating a default keyword has no effect,
            // because only learned keywords are filtered.
            invalidKnownKeywords.Add(nounOption);
        }

        public void RemoveKeyword(string subjectName, SubjectCategory subjectCategory, int subjectId)
        {
            var test = GetSubjectNounTest(subjectName, subjectCategory, subjectId);
            // Removal uses the same predicate as lookup, so idiomatic variants are removed too. It
            // touches only learned keywords, never defaults or the invalid list.
            keywordsKnown.RemoveAll(test);
        }

        public SubjectNoun LearnClosestRelatedSubject(object obj)
        {
            switch (obj)
            {
                // build it up, as some already-existing buildings are now in the game as dynamically generated objects (based on type)
                // specifically the saloon in start location 4
                case Job job:
                    // The job type is turned into a building, which LearnKeyword only looks up, so
                    // this returns the known Services keyword or null. Any other object also
                    // yields null.
                    return LearnKeyword(Building.GetBuildingInstance(job.JobType, true));
            }

            return null;
        }
        #region Keyword Management
        
        /// <summary>
        /// Create a comparison predicate from string triple category id
        /// </summary>
        private Predicate<SubjectNoun> GetSubjectNounTest(string subjectName, SubjectCategory subjectCategory, int subjectId)
        {
            return x =>
            {
                if (x.subjectCategory != subjectCategory) 
                    return false;
                
                // Category and id must match exactly. Once they do, a real id (not -1) is enough,
                // so Person id 5 named "Ann" matches a query for "Bob", Person, 5.
                if (x.subjectId != subjectId) 
                    return false;
                
                if (subjectId != -1) 
                    return true;
                
                // With id -1 the names are compared case-insensitively.
                var subj = subjectName.ToLower();
                var token = x.subjectName.ToLower();
                if (token == subj)
                    return true;
                
                // Idiomatic variants apply only to Items, Services, History and Creatures; Person,
                // Place and the others need the exact name.
                if(subjectCategory != SubjectCategory.Items && subjectCategory != SubjectCategory.Services && subjectCategory != SubjectCategory.History && subjectCategory != SubjectCategory.Creatures) return false;

                // Each pair transforms the query (Item1) and the stored name (Item2), and a match
                // is reported when the results are equal. For example, query "mill" against stored
                // "the mill" matches through the fourth pair, because The("mill") is "the mill".
                List<(Func<string, string>, Func<string, string>)> idiomatic =
                    new List<(Func<string, string>, Func<string, string>)>()
                    {
                        (given => given,
                            canonical => canonical.Pluralize()),
                        (given => given,
                            canonical => canonical.Possessive()),
                        (given => given.Pluralize(),
                            canonical => canonical),
                        (given => The(given), 
                            canonical => canonical),
                        (given => The(given.Pluralize()),
                            canonical => canonical)
                    };
                
                var equiv = false;
                // The loop stops at the first pair that makes the two names equal.
                for (var i = 0; !equiv && i < idiomatic.Count; i++)
                    equiv = idiomatic[i].Item1(subj) == idiomatic[i].Item2(token);
                return equiv;
            };
        }
        
        public void ClearKnownKeywords()
        {
            // Only learned keywords are cleared; the invalid list and the defaults stay as they
            // are.
            keywordsKnown.Clear();
        }

        /// <summary>
        /// Note that the gameKeywords (most of which are loaded from resources) are always available in addition to the changeable keywords!
        /// </summary>
        public List<SubjectNoun> GetKnownKeywords()
        {
            var fullList = GetDefaultKeywords();
            // Defaults come first in the combined list, so GetKnownKeyword prefers a default over
            // a learned noun that matches the same query.
            var learnedKeywords = keywordsKnown.Where(x => invalidKnownKeywords.All(y => !ReferenceEquals(y, x)));
            fullList.AddRange(learnedKeywords);
            return fullList;
        }

        public bool HasKnownKeyword(string subjectName, SubjectCategory subjectCategory, int subjectId = -1)
        {
            var test = GetSubjectNounTest(subjectName, subjectCategory, subjectId);
            return GetKnownKeywords().Any(x => test(x));
        }

        public SubjectNoun GetKnownKeyword(string subjectName, SubjectCategory subjectCategory, int subjectId = -1)
        {
            var test = GetSubjectNounTest(subjectName, subjectCategory, subjectId);
            // Returns the first match, or null when nothing matches.
            return GetKnownKeywords().Where(x => test(x)).FirstOrDefault();
        }
        /// <summary>
        /// This is loaded at some point in the Game, in game start; informs the subjects that can be talk about
        /// </summary>
        public static void LoadDefaultKeywords(List<SubjectNounOptions.NPCKeywordData> keywordData)
        {
            foreach (var data in keywordData)
            {
                SubjectCategory keywordCategory;
                // Category names are matched case-insensitively, and singular and plural spellings
                // are accepted. "resource" maps to Items. Unrecognised strings, including "rival",
                // fall back to None.
                switch (data.category.ToLower())
                {
                    case "none":
                        keywordCategory = SubjectCategory.None;
                        break;
                    case "person":
                        keywordCategory = SubjectCategory.Person;
                        break;
                    case "place":
                        keywordCategory = SubjectCategory.Place;
                        break;
                    case "resource":
                        keywordCategory = SubjectCategory.Items;
                        break;
                    case "item":
                        keywordCategory = SubjectCategory.Items;
                        break;
                    case "items":
                        keywordCategory = SubjectCategory.Items;
                        break;
                    case "interest":
                        keywordCategory = SubjectCategory.Interests;
                        break;
                    case "interests":
                        keywordCategory = SubjectCategory.Interests;
                        break;
                    case "history":
                        keywordCategory = SubjectCategory.History;
                        break;
                    case "service":
                        keywordCategory = SubjectCategory.Services;
                        break;
                    case "services":
                        keywordCategory = SubjectCategory.Services;
                        break;
                    case "calendar":
                        keywordCategory = SubjectCategory.Calendar;
                        break;
                    case "creature":
                        keywordCategory = SubjectCategory.Creatures;
                        break;
                    case "creatures":
                        keywordCategory = SubjectCategory.Creatures;
                        break;
                    default:
                        keywordCategory = SubjectCategory.None;
                        break;
                }
                    
                // Entries are appended on every call, so loading twice duplicates them. They stay
                // invisible to lookups until SetGameDefaultKeywords copies them.
                allDefaultKeywords.Add(new SubjectNoun()
                {
                    subjectName = data.keyword,
                    subjectId = data.subjectId,
                    subjectCategory = keywordCategory
                });
            }
        }

        #endregion

        #region SubjectOptionAndAnswerHandling

        public List<ConversationOption> GetOptionsForSubject(SubjectNoun noun, SystemConversation systemConversation, Action<string> doThisWithTheAnswer)
        {
            var options = GetOptionsForSubjectInternal(noun);
            // Categories with no options class (None, Interests, Calendar) give null here, and the
            // caller receives an empty list. Otherwise both callbacks are set before GetOptions
            // runs.
            if (options != null)
            {
                options.actionUponGeneratingAnswer = doThisWithTheAnswer;
                options.systemConversation = systemConversation;
            }
            return options?.GetOptions() ?? new List<ConversationOption>();
        }

        public List<string> GetTextAnswersForSubject(SubjectNoun noun, SubjectNounOptions.Question question)
        {
            return GetOptionsForSubjectInternal(noun)?.GetTextAnswers(question) ?? new List<string>();
        }
        private SubjectNounOptions GetOptionsForSubjectInternal(SubjectNoun noun)
        {
            switch (noun.subjectCategory)
            {
                case SubjectCategory.Person:
                    // Person and Rival options take their display name from
                    // UISubjectNoun.GetSubjectName; the other categories use the stored
                    // subjectName.
                    return new SubjectNounOptionsPerson(UISubjectNoun.GetSubjectName(noun), noun.subjectId);
                case SubjectCategory.Rival:
                    return new SubjectNounOptionRival(UISubjectNoun.GetSubjectName(noun), noun.subjectId);
                case SubjectCategory.Place:
                    return new SubjectNounOptionsPlace(noun.subjectName, noun.subjectId);
                case SubjectCategory.Items:
                    return new SubjectNounOptionsResource(noun.subjectName, noun.subjectId);
                case SubjectCategory.Services:
                    return new SubjectNounOptionsService(noun.subjectName, noun.subjectId);
                case SubjectCategory.History:
                    return new SubjectNounOptionsHistory(noun.subjectName, noun.subjectId);
                case SubjectCategory.Creatures:
                    return new SubjectNounOptionsCreature(noun.subjectName, noun.subjectId);
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Used to generate questions when talking about other NPCs and other subjects
        /// </summary>
        public List<string> GetQuestionPrompts(SubjectCategory category, SubjectNounOptions.Question question, string subjectName)
        {
            return SubjectNounOptions.GetQuestionPromptsText(category, question, subjectName);
        }
        
        #endregion
        
        public virtual ulong CreateDataRow()
        {
            // If this manager was already saved in the current pass, its existing row id is
            // reused, so references that share it point to one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow dataRow = new DataRow();
            
            GameSaveSystem.SaveRow(dataRow, this);
            // Both lists are stored as ids of their nouns. The invalid list has to be saved as
            // well, because it filters by reference against keywordsKnown.
            dataRow.keywordsKnown.ToID(this.keywordsKnown);
            dataRow.invalidKnownKeywords.ToID(this.invalidKnownKeywords);
            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dataRow = row as DataRow;
            // Fills the lists of the empty manager made by Extract with the objects referenced by
            // the saved ids.
            this.keywordsKnown.ToReferencedObject(dataRow.keywordsKnown);
            this.invalidKnownKeywords.ToReferencedObject(dataRow.invalidKnownKeywords);
        }

        private List<SubjectNoun> keywordsKnown = new List<SubjectNoun>();
        private List<SubjectNoun> invalidKnownKeywords = new List<SubjectNoun>();

        internal static string The(string s)
        {
            // Used by the idiomatic matching to compare a bare name with one that carries a
            // leading article.
            return "the " + s;
        }

        public class DataRow : BaseDataRow
        {
            public DataRow()
            {
                // Each row takes a fresh id from the save system and records its own type name.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public List<ulong> keywordsKnown = new List<ulong>();
            public List<ulong> invalidKnownKeywords = new List<ulong>();

            public override ISaveable Extract()
            {
                // Builds an empty manager whose constructor subscribes it to TextGen; its lists
                // are filled afterwards by FillReference.
                return new SubjectKnowledgeManager();
            }
        }

    }

}
