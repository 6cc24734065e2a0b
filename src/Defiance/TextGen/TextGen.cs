/*
 * Turns Structure records (a speaking character, subject nouns, verb factories, objects, a
 * sentence type and a time) into English sentences. GenerateFromStructures drives the path. It
 * picks a template that passes IsTemplateValid through GetValidTemplates, and derives a tense from
 * how far the structure's worldDate lies from the game clock. It then chooses one Verb per factory
 * and replaces each bracketed tag through GetNounAsString, GetNounGroupAsString, GetVerbAsString
 * and GetAdverbAsString. Question sentences get a did, am/is/are or will prefix before the nouns,
 * and several structures are joined into one capitalised sentence. Test, TestCustomStory and
 * GenerateTestStructure build sample characters and structures and log the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Archmage;
using System.Text;
using System.Text.RegularExpressions;

namespace Defiance.TextGen
{

    public class TextGen
    {
        public enum SentenceType
        {
            Statement, Command, Question, Exclamation
        }

        public object focusThey;
        public object focusHe;
        public object focusShe;

        /// <summary>
        /// Sentence patterns whose bracketed tags name a slot: noun, object, verb, adverb or
        /// detail, optionally followed by a dot and a suffix such as phrase or a 1-based index. A
        /// template is used only when each tag kind it contains has data in the structure and each
        /// kind with data appears in it. For a structure with nouns, verbs, objects and adverb-free
        /// verbs, "[noun] [verb] [object]" qualifies but "[noun] [verb.phrase]" does not, because
        /// it lacks an object tag.
        /// </summary>
        public static List<string> templates = new List<string>()
        {
            "[noun]",
            "[object]",
            "[verb.phrase]",
            "[verb] [adverb]",
            "[adverb], [verb]",
            "[noun], and [object]",
            "[verb.phrase] [object]",
            "[verb] [object] [adverb]",
            "[verb] [adverb]",
            "[noun] [verb] [object]",
            "[noun] [verb] [object], [detail]",
            "[noun] [verb] [adverb]",
            "[noun] [verb.phrase]",
            "[noun] [verb.phrase] [object]",
            "[adverb], [noun] [verb]",
            "[adverb], [noun] [verb] [object]",
            "[noun] [verb] [object] [adverb]"
        };

        /// <summary>
        /// Builds three test NPCs and gives the first a 70% chance to meet each of the other two,
        /// with a random relationship strength between -1000 and 1000. It then logs, in bold, a
        /// sentence generated from one random test structure, and logs the structure list as well
        /// when the result is null.
        /// </summary>
        public static void Test()
        {
            System.Random random = utility.NewRandom();
            var characters = Character.GenerateTestNPCs(random, 3);

            if (utility.d100(random) <= 70)
            {
                characters[0].Meet(random, characters[1]);
                characters[0].relationships[characters[1]].strength = utility.RandomRange(random, -1000, 1000);
            }
            if (utility.d100(random) <= 70)
            {
                characters[0].Meet(random, characters[2]);
                characters[0].relationships[characters[2]].strength = utility.RandomRange(random, -1000, 1000);
            }
            List<Structure> structures = new List<Structure>();
            structures.Add(GenerateTestStructure(characters));


            SentenceType sentence = utility.Choose(random, SentenceType.Statement, SentenceType.Question);
            // No template is passed, so one is drawn from the templates valid for the structure.
            string result = GenerateFromStructures(random, structures, null);
            Debug.Log("<b>" + result + "</b>");

            if (result == null)
            {
                Debug.Log(structures);
            }
        }

        /// <summary>
        /// One clause's worth of data; GenerateFromStructures renders each Structure as one
        /// sentence and joins them.
        /// </summary>
        public class Structure
        {
            /// <summary>
            /// Speaker whose Personality supplies person and location terms; also the reference for
            /// am in GetFormOfToBe and for the present form in GetVerbAsString.
            /// </summary>
            public Character source;
            public List<object> nouns = new List<object>();
            /// <summary>
            /// Each entry returns candidate verbs; GenerateFromStructures picks one per entry on
            /// each call, while IsTemplateValid checks the adverbs of every candidate.
            /// </summary>
            public List<Func<List<Verb>>> verbs = new List<Func<List<Verb>>>();
            public List<object> objects = new List<object>();
            /// <summary>
            /// Compared against nouns in GetFormOfToBe, where a match gives are.
            /// </summary>
            public Character target;
            /// <summary>
            /// Defaults to Statement, the first enum value, when not set.
            /// </summary>
            public SentenceType sentenceType;
            /// <summary>
            /// Initialised from the game clock when the Structure is created, so Game.Instance must
            /// be available then. A value more than half an hour from now makes the sentence past
            /// or future.
            /// </summary>
            public WorldDate worldDate = new WorldDate(Game.Instance.Now);
        }

        /// <summary>
        /// Generates five fixed scenarios about a protagonist who has a strongly positive
        /// relationship with one character and the most negative one with another, and logs them
        /// one per line. Every scenario but the last is dated an hour back and so renders in past
        /// tense. The last leaves type and date at their defaults, giving a present-tense
        /// statement.
        /// </summary>
        public static void TestCustomStory()
        {
            System.Random random = utility.NewRandom();
            var characters = Character.GenerateTestNPCs(random, 3);

            Character protagonist = Character.GenerateTestNPCs(random, 1)[0];
            Character enemy = Character.GenerateTestNPCs(random, 1)[0];
            Character pointless = Character.GenerateTestNPCs(random, 1)[0];
            protagonist.Meet(random, enemy);
            protagonist.relationships[enemy].strength = 800f;
            protagonist.Meet(random, pointless);
            protagonist.relationships[pointless].strength = -1000f;
            
            List<string> sentences = new List<string>();
            
            sentences.Add(GenerateFromStructures(random,
            new Structure()
            {
                source = protagonist,
                nouns = {enemy },
                verbs = {Verb.Flirt },
                objects = {pointless },
                sentenceType = SentenceType.Statement,
                worldDate = new WorldDate(Game.Instance.Now).SubtractHours(1f)
            }));
            sentences.Add(GenerateFromStructures(random,
            new Structure()
            {
                source = protagonist,
                nouns = { pointless },
                verbs = {Verb.Lie,Verb.Persuade },
                objects = { enemy },
                sentenceType = SentenceType.Statement,
                worldDate = new WorldDate(Game.Instance.Now).SubtractHours(1.0f)
            }));
            // Two structures become one sentence joined by ListToStringAnd; the second structure's
            // Exclamation type sets the final "!".
            sentences.Add(GenerateFromStructures(random, new List<Structure>()
            {
                new Structure()
                {
                    source = protagonist,
                    nouns = { pointless },
                    verbs = {Verb.Attack },
                    objects = { enemy },
                    sentenceType = SentenceType.Exclamation,
                    worldDate = new WorldDate(Game.Instance.Now).SubtractHours(1.0f)
                },
                new Structure()
                {
                    source = protagonist,
                    nouns = { enemy },
                    verbs = {Verb.Escape },
                    sentenceType = SentenceType.Exclamation,
                    worldDate = new WorldDate(Game.Instance.Now).SubtractHours(1.0f)

                }
            }));
            sentences.Add(GenerateFromStructures(random, new List<Structure>()
            {
                new Structure()
                {
                    source = protagonist,
                    nouns = {protagonist },
                    verbs = {Verb.See},
                    objects = { enemy },
                    sentenceType = SentenceType.Statement,
                    worldDate = new WorldDate(Game.Instance.Now).SubtractHours(1f)
                }
            }));
            sentences.Add(GenerateFromStructures(random, new List<Structure>()
            {
                new Structure()
                {
                    source = protagonist,
                    nouns = {enemy },
                    verbs = {Verb.Tell},
                    objects = {protagonist },
                    worldDate = new WorldDate(Game.Instance.Now)
                }
            }));
            Debug.Log("<b>" + sentences.ListToString(seperator:"\n") + "</b>");

        }

        /// <summary>
        /// Builds a random structure from the given characters. The first character is the speaker,
        /// and one character is drawn as noun and another as object. One verb factory comes from
        /// Verb.GetAll, with three further 10% chances for more, and the type is Statement or
        /// Question.
        /// </summary>
        public static Structure GenerateTestStructure(List<Character> characters)
        {
            System.Random random = utility.NewRandom();
            Structure structure = new Structure();
            structure.source = characters[0];

            // Nouns and objects are taken from this copy, so Take works on it and not on the
            // caller's list.
            List<Character> charactersCopy = new List<Character>(characters);

            structure.nouns.Add(charactersCopy.Take(random));
            
            var verbs = Verb.GetAll();
            structure.verbs.Add(verbs.Take(random));

            for (int i = 0; i < 3; i++)
            {
                // The Count check stops drawing once the verb pool is empty.
                if (verbs.Count > 0 && utility.d100(random) <= 10)
                {
                    structure.verbs.Add(verbs.Take(random));
                }
            }

            structure.objects.Add(charactersCopy.Take(random));

            structure.sentenceType = utility.Choose(random, SentenceType.Statement, SentenceType.Question);

            structure.worldDate = new WorldDate(Game.Instance.Now);
            // The second d2 is rolled only when the first is not 1, so the odds are 1/2 an hour
            // forward, 1/4 an hour back and 1/4 unchanged.
            if (utility.d2(random) == 1)
            {
                structure.worldDate.AddHours(1f);
            }
            else if(utility.d2(random) == 1)
            {
                structure.worldDate.SubtractHours(1f);
            }

            // Adding extra NPCs can push objects past three, which makes [object] render as a
            // group phrase.
            if (utility.d100(random)<=30)
            {
                structure.objects.AddRange(Character.GenerateTestNPCs(random, utility.RandomRange(random, 1, 5)));
            }
            return structure;
        }

        /// <summary>
        /// Applies IsDataMatchingTags to each slot kind. Detail always gets an empty list, so any
        /// template containing "[detail" is rejected. Adverb rules are checked against every verb
        /// each factory returns: if one candidate has adverbs and another has none, no template
        /// passes, with or without [adverb].
        /// </summary>
        public static bool IsTemplateValid(string template, Structure structure)
        {
            if (!IsDataMatchingTags(structure.nouns, template, "[noun"))
            {
                return false;
            }

            if(!IsDataMatchingTags(structure.objects, template, "[object"))
            {
                return false;
            }

            if (!IsDataMatchingTags(structure.verbs, template, "[verb"))
            {
                return false;
            }

            if (!IsDataMatchingTags(new List<object>(), template, "[detail"))
            {
                return false;
            }

            foreach(Func<List<Verb>> verbList in structure.verbs)
            {
                foreach(Verb verb in verbList.Invoke())
                {
                    if(!IsDataMatchingTags(verb.adverbs,template,"[adverb"))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks one tag kind against its data. Each occurrence of the tag followed by extra text
        /// before "]", such as [noun2], has that text parsed as an integer and fails if it exceeds
        /// the data count; text that does not parse, like .phrase, is ignored. Then an empty list
        /// may not have its tag in the template, and a non-empty list must. The tag is matched as a
        /// prefix, so "[verb" also covers [verb.phrase].
        /// </summary>
        public static bool IsDataMatchingTags<T>(List<T> data, string template, string tag)
        {
            for (Match match = Regex.Match(template, @"\" + tag + @"([^\]]+)\]"); match.Success; match = match.NextMatch())
            {
                int specificity;
                if (int.TryParse(match.Groups[1].Value, out specificity))
                {
                    if (specificity > data.Count)
                    {
                        return false;
                    }
                }
            }
            if (data.Count == 0 && template.Contains(tag))
            {
                return false;
            }
            if(data.Count > 0 && !template.Contains(tag))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps template order and returns an empty list when no pattern fits.
        /// </summary>
        public static List<string> GetValidTemplates(Structure structure)
        {
            List<string> valids = new List<string>();
            foreach (string template in templates)
            {
                if (IsTemplateValid(template, structure))
                {
                    valids.Add(template);
                }
            }
            return valids;
        }

        /// <summary>
        /// Renders one payload. Characters use the speaker's person term, with isObject selecting
        /// the object form; buildings and locations use the location term, items their name, and
        /// strings pass through as given. Anything else yields the placeholder NOUN, and Building
        /// is tested before Location.
        /// </summary>
        public static string GetNounAsString(object payload, Character source, bool isObject = false)
        {
            if (payload as Character != null)
            {
                return source.Personality.GetPersonTerm(payload as Character, isObject);
            }
            else if (payload as Building != null)
            {
                return source.Personality.GetLocationTerm(payload as Building);
            }
            else if (payload as Location != null)
            {
                return source.Personality.GetLocationTerm(payload as Location);
            }
            else if (payload as Item != null)
            {
                return (payload as Item).GetName();
            }
            else if (payload as string != null)
            {
                return payload as string;
            }
            return "NOUN";
        }

        /// <summary>
        /// Summarises a crowd by race, counting only Character payloads that have a Race and keying
        /// them by the race's runtime type. With one to three types, each type is named once,
        /// singular for a count of one and plural otherwise, and the names are joined. More than
        /// three types give a fixed mixed-company phrase, and no counted characters give the
        /// placeholder NOUN_GROUP.
        /// </summary>
        public static string GetNounGroupAsString(List<object> payloads, Character source)
        {
            Dictionary<Type, int> countRaces = new Dictionary<Type, int>();

            foreach(object payload in payloads)
            {
                Race group = null;
                Character achar = payload as Character;
                if (achar!=null)
                {
                    group = achar.Race;
                }

                if (group != null)
                {
                    if (!countRaces.ContainsKey(group.GetType()))
                    {
                        countRaces.Add(group.GetType(), 0);
                    }
                    countRaces[group.GetType()]++;
                }
            }


            if(countRaces.Count > 0)
            {
                if(countRaces.Count <= 3)
                {
                    List<string> strings = new List<string>();
                    int total = 0;
                    foreach (Type type in countRaces.Keys)
                    {
                        // A fresh instance of the race type supplies name and namePlural, so each
                        // Race subtype reaching here needs a parameterless constructor.
                        Race r = (Race)Activator.CreateInstance(type);
                        total += countRaces[type];

                        // Humans are named with person/fellow or people/fellows instead of the
                        // race's own names.
                        if(type == typeof(RaceHuman))
                        {
                            if (countRaces[type]==1)
                            {
                                strings.Add(utility.Choose("person","fellow"));
                            }
                            else
                            {
                                strings.Add(utility.Choose("people","fellows"));
                            }
                        }
                        else
                        {
                            strings.Add(countRaces[type] == 1 ? r.name : r.namePlural);
                        }

                    }

                    string result = strings.Distinct().ListToStringAnd();
                    // An 80% chance adds a size word. For example, two humans plus three of
                    // another race give total 5, which gets no size word; total 3 takes a
                    // small-group phrase, and 9 or more a large one. These rolls use utility's own
                    // randomness, not a passed System.Random.
                    if (utility.d100()<=80)
                    {
                        string number = null;
                        if (total <= 4)
                        {
                            number = utility.Choose("some", "a small group of", "a small number of");
                        }
                        else if (total >= 9)
                        {
                            number = utility.Choose("many", "a large group of", "a huge group of", "a gigantic group of");
                        }
                        if (number != null)
                        {
                            result = number + " " + result;
                        }

                    }

                    return result;

                }
                else
                {
                    return utility.Choose("some mixed company", "a motley crew", "a strange lot", "an odd party");
                }
            }
        
            return "NOUN_GROUP";
        }
        /// <summary>
        /// Inflects one verb for the structure's type and tense in stages: tense form, optional
        /// adverb, then a preposition when the structure has objects and the verb lists
        /// prepositions. The future form is applied last, so it wraps the whole phrase including
        /// adverb and preposition.
        /// </summary>
        public static string GetVerbAsString(Verb verb, Structure structure, Verb.Tense tense, bool withAdverb = false)
        {
            string v = verb.foundation;
            bool hasPreposition = structure.objects.Count>0 && verb.prepositions.Count > 0;
            switch (structure.sentenceType)
            {
                // Questions keep the base form for past and future because the noun prefix
                // supplies did or will; present becomes continuous to follow the am/is/are prefix.
                case SentenceType.Question:
                    if (tense == Verb.Tense.Present)
                    {
                        v = verb.continuous(v);
                    }
                    break;
                // Exclamation falls into this default branch together with Statement.
                case SentenceType.Statement:
                default:
                    {
                        if (tense == Verb.Tense.Past)
                        {
                            v = verb.past(v);
                        }
                        else if (tense == Verb.Tense.Present)
                        {
                            // The present form is used only when there are fewer than two nouns
                            // and none of them is the speaker; otherwise the base form stays.
                            if (structure.nouns.Count < 2 && !structure.nouns.Contains(structure.source))
                            {
                                v = verb.present(v);
                            }
                        }
                        break;
                    }
                // Commands leave the base form.
                case SentenceType.Command:
                    break;
            }

            // Adverbs are added only when requested and never in future tense, with a 2 in 3
            // chance if the verb has any. Without a preposition the adverb goes in front; with
            // one, it goes in front or between verb and preposition with equal odds.
            if (withAdverb && tense != Verb.Tense.Future)
            {
                if (utility.d3() <= 2 && verb.adverbs.Count > 0)
                {
                    if(!hasPreposition || utility.d2() == 1)
                    {
                        v = utility.Take(verb.adverbs) + " " + v;
                    }
                    else
                    {
                        v = v + " " + utility.Take(verb.adverbs);
                    }
                }
            }

            if (hasPreposition)
            {
                v = v + " " + utility.Choose(verb.prepositions);
            }


            // Statements and exclamations get will here; questions instead receive will as the
            // prefix before their nouns.
            switch (structure.sentenceType)
            {
                case SentenceType.Question:
                    if (tense == Verb.Tense.Future)
                    {
                        v = verb.future(v);
                    }
                    break;
                case SentenceType.Command:
                    if (tense == Verb.Tense.Future)
                    {
                        v = verb.future(v);
                    }
                    break;
                case SentenceType.Statement:
                default:
                    if (tense == Verb.Tense.Future)
                    {
                        v = "will " + verb.future(v);
                    }
                    break;
            }
            return v;
        }

        /// <summary>
        /// Picks the form of to be for a question's present-tense prefix, with contraction giving
        /// 're, 'm or 's. The checks run in order: several nouns give are even if the speaker is
        /// among them, then a target match gives are, then the speaker gives am, else is.
        /// </summary>
        public static string GetFormOfToBe(Structure structure,bool contraction = false)
        {
            if (structure.nouns.Count > 1)
            {
                return contraction ? "'re" : "are";
            }
            else if(structure.nouns.Contains(structure.target))
            {
                return contraction ? "'re" : "are";
            }
            else if (structure.nouns.Contains(structure.source))
            {
                return contraction ? "'m" : "am";
            }
            else
            {
                return contraction ? "'s" :"is";
            }
        }

        /// <summary>
        /// Returns null when the verb has no adverbs; callers treat that as nothing to add.
        /// </summary>
        public static string GetAdverbAsString(Verb verb)
        {
            if (verb.adverbs.Count == 0)
            {
                return null;
            }

            return utility.Take(verb.adverbs);
        }

        /// <summary>
        /// Wraps one noun, verb factory and object in a structure with the default Statement type
        /// and the current time, so with a running game the hour offset is zero and the tense
        /// present.
        /// </summary>
        public static string GenerateFromNounVerbObject(System.Random random,Character source, object noun, Func<List<Verb>> verb, object _object)
        {
            return GenerateFromStructures(random, new List<Structure>()
            {
                new Structure()
                {
                    source = source,
                    nouns = {noun },
                    verbs = {verb},
                    objects = {_object }
                }
            });
        }

        /// <summary>
        /// Single-structure overload that forwards to the list version.
        /// </summary>
        public static string GenerateFromStructures(System.Random random, Structure structure, string template = null)
        {
            return GenerateFromStructures(random, new List<Structure>() { structure }, template);
        }
        /// <summary>
        /// Generates one sentence per structure and joins them. A supplied template is used for
        /// every structure without validation; otherwise each structure draws its own from
        /// GetValidTemplates using the given random.
        /// </summary>
        public static string GenerateFromStructures(System.Random random, List<Structure> structures, string template = null)
        {
            string puncuation = ".";
            List<string> sentences = new List<string>();
            for (int s = 0, sc = structures.Count; s < sc; s++)
            {
                Structure structure = structures[s];

                string structureTemplate = template;
                if (structureTemplate == null)
                {
                    structureTemplate = random.ChooseOne(GetValidTemplates(structure));
                }

                // Signed hour offset of the structure from now when a game exists; otherwise the
                // date's own hour count is used.
                float hours;
                if (Game.Exists)
                {
                    hours = (structure.worldDate - Game.Instance.Now).InPartialHours;
                }
                else
                {
                    hours = structure.worldDate.PureHours - 0f;
                }

                // Within half an hour either side counts as present. For example, a date one hour
                // back gives -1, which is below -0.5, so past; one hour ahead gives future.
                Verb.Tense timeTense = Verb.Tense.Present;
                if (hours < -0.5f)
                {
                    timeTense = Verb.Tense.Past;
                }
                else if (hours > 0.5f)
                {
                    timeTense = Verb.Tense.Future;
                }
                // One concrete verb is picked per factory here, so every verb and adverb tag in
                // this sentence refers to the same choices.
                List<Verb> verbVersions = new List<Verb>();
                foreach (Func<List<Verb>> verbList in structure.verbs)
                {
                    verbVersions.Add(utility.Choose(random, verbList.Invoke()));
                }

                StringBuilder stringBuilder = new StringBuilder();
                // Each [tag] is replaced with text: the brackets are stripped and the body split
                // on dots, the first part selecting the slot and the second being phrase or a
                // 1-based index.
                string sentence = Regex.Replace(structureTemplate, @"\[([^\]]+)\]", delegate (Match match)
                  {
                      stringBuilder.Clear();
                      stringBuilder.Append(match.Value);
                      stringBuilder.Remove(0, 1);
                      stringBuilder.Remove(stringBuilder.Length - 1, 1);
                      string[] parts = stringBuilder.ToString().Split('.');
                      List<string> strings = new List<string>();

                      string super = parts.Length > 1 ? parts[1] : null;
                      // A numeric suffix is shifted to a zero-based index, so [noun.2] reads
                      // nouns[1]; a non-numeric suffix leaves specific false.
                      bool specific = int.TryParse(super, out int specifics);
                      if (specifics > 0)
                      {
                          specifics--;
                      }
                      switch (parts[0].Lowercase())
                      {
                          case "noun":

                              if (specific)
                              {
                                  strings.Add(GetNounAsString(structure.nouns[specifics], structure.source));
                              }
                              else if (structure.nouns.Count > 3)
                              {
                                  strings.Add(GetNounGroupAsString(structure.nouns, structure.source));
                              }
                              else
                              {
                                  foreach (object noun in structure.nouns)
                                  {
                                      strings.Add(GetNounAsString(noun, structure.source));
                                  }
                              }
                              break;
                          case "object":
                              if (specific)
                              {
                                  strings.Add(GetNounAsString(structure.objects[specifics], structure.source, true));
                              }
                              else if (structure.objects.Count > 3)
                              {
                                  strings.Add(GetNounGroupAsString(structure.objects, structure.source));
                              }
                              else
                              {
                                  foreach (object _object in structure.objects)
                                  {
                                      strings.Add(GetNounAsString(_object, structure.source, true));
                                  }
                              }
                              break;
                          case "verb":
                              // verb.phrase lets GetVerbAsString add adverbs, while plain and
                              // indexed verb tags render without them.
                              if (super == "phrase")
                              {
                                  foreach (Verb verb in verbVersions)
                                  {
                                      strings.Add(GetVerbAsString(verb, structure, timeTense, true));
                                  }
                              }
                              else if (specific)
                              {
                                  Verb verb = verbVersions[specifics];
                                  strings.Add(GetVerbAsString(verb, structure, timeTense));
                              }
                              else
                              {
                                  foreach (Verb verb in verbVersions)
                                  {
                                      strings.Add(GetVerbAsString(verb, structure, timeTense));

                                  }
                              }
                              break;
                          case "adverb":
                              string adverbResult = null;
                              if (specific)
                              {
                                  adverbResult = GetAdverbAsString(verbVersions[specifics]);
                                  if (adverbResult != null)
                                  {
                                      strings.Add(adverbResult);
                                  }
                              }
                              else
                              {
                                  foreach (Verb verb in verbVersions)
                                  {
                                      adverbResult = GetAdverbAsString(verb);
                                      if (adverbResult != null)
                                      {
                                          strings.Add(adverbResult);
                                      }
                                  }
                              }
                              break;
                      }
                      // A tag that produced no text, such as an adverb slot whose verbs have none
                      // or an unknown kind like detail, becomes NA.
                      if (strings.Count == 0)
                      {
                          return "NA";
                      }

                      // Question word order comes from prefixing the noun slot, so [noun] [verb]
                      // [object] in past tense reads did, the nouns, then the base verb and
                      // object.
                      if (parts[0].Lowercase() == "noun" && structure.sentenceType == SentenceType.Question)
                      {
                          string prefix;
                          switch (timeTense)
                          {
                              case Verb.Tense.Past:
                                  prefix = "did ";
                                  break;
                              case Verb.Tense.Present:
                                  prefix = GetFormOfToBe(structure) + " ";
                                  break;
                              case Verb.Tense.Future:
                                  prefix = "will ";
                                  break;
                              default:
                                  prefix = "NA";
                                  break;
                          }
                          return (prefix + strings.Distinct().ListToStringAnd());
                      }

                      return strings.Distinct().ListToStringAnd();
                  }
                  );
                sentences.Add(sentence);
                // Punctuation is overwritten for each structure, so the last structure decides the
                // mark for the joined sentence.
                if (structure.sentenceType == SentenceType.Exclamation)
                {
                    puncuation = "!";
                }
                else if (structure.sentenceType == SentenceType.Question)
                {
                    puncuation = "?";
                }
                else
                {
                    puncuation = ".";
                }
            }
            // All sentences are joined with ListToStringAnd into one, capitalised, then given the
            // final mark.
            return sentences.ListToStringAnd().Capitalize() + puncuation;
        }
    }
}
