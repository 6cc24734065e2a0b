/*
 * Answers the where-is, opinion and details questions about a person. Each handler first builds a
 * ContextInfo. It resolves the target character by id, or by name for older data, finds where the
 * target is, and sorts the pairing of asking NPC and target into a Category that selects the
 * answer pool. The handler then prepares one answer with the target, and for opinions a trait, as
 * text contexts. It flags repeats, records the question in lastPersonAsked and lastSubjectsAsked,
 * and passes the text to actionUponGeneratingAnswer. The answer-selection methods are virtual so
 * subclasses can change the pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.NPCs;
using Archmage.TimelineSystem;
using Defiance;

namespace Archmage
{
    public class SubjectNounOptionsPerson : SubjectNounOptions
    {
        /// <summary>
        /// Holds values computed once per question, so answer selection and token replacement work
        /// from the same target, locations and category.
        /// </summary>
        protected class ContextInfo
        {
            public Character currentNPC;
            public Character targetNPC;

            public Location currentLocation;
            public Location targetLocation;
            /// <summary>
            /// Holds the target character and then its location, each added only when it is
            /// non-null, so it may be empty.
            /// </summary>
            public List<ITextGenContext> contexts;

            public Category subjectCategory;
        }

        public SubjectNounOptionsPerson(string subjectName, int subjectId) : base(subjectName, subjectId)
        {
        }

        protected ContextInfo GetContextInfo()
        {
            Character currentNPC = Game.Instance.CurrentNPC;
            Character targetNPC = GetTargetCharacter();

            // An NPC with no current location is treated as being at its hometown for every
            // comparison that follows.
            Location currentLocation = currentNPC.currentLocation ?? currentNPC.Hometown;
            Location targetLocation = targetNPC != null ? GetTargetLocation(targetNPC) : null;

            List<ITextGenContext> contexts = new List<ITextGenContext>();
            if (targetNPC != null)
                contexts.Add(targetNPC);

            if (targetLocation != null)
                contexts.Add(targetLocation);

            // The category is chosen from these resolved values. A null target gives DoNotKnow.
            Category answerCategory = GetAnswerType(currentNPC, targetNPC, currentLocation, targetLocation);

            ContextInfo contextInfo = new ContextInfo
            {
                currentNPC = currentNPC,
                targetNPC = targetNPC,
                currentLocation = currentLocation,
                targetLocation = targetLocation,
                subjectCategory = answerCategory,
                contexts = contexts
            };
            return contextInfo;
        }

        protected override DataType GetDataType()
        {
            return DataType.Person;
        }

        protected override List<(Question, Action)> GetQuestionsAndResponses()
        {
            return new List<(Question, Action)>
            {
                (Question.WhereIs, WhereIsPerson),
                (Question.Opinion, ThoughtsOnPerson),
                (Question.Details, InfoAboutPerson)
            };
        }

        /// <summary>
        /// Only where-is has a text-only variant. Opinion and details exist only as action
        /// handlers.
        /// </summary>
        protected override List<(Question, IEnumerable<string>)> GetQuestionsAndResponsesText()
        {
            return new List<(Question, IEnumerable<string>)>
            {
                (Question.WhereIs, WhereIsPersonTransformedAnswers())
            };
        }

        public List<string> WhereIsPersonTransformedAnswers()
        {
            (ContextInfo contextInfo, IEnumerable<string> answers) personText = WhereIsPersonText();
            ContextInfo contextInfo = personText.contextInfo;
            return personText.answers.Select(x => TransformAnswerToText(x, null, false, contextInfo.contexts.ToArray())).ToList();
        }

        protected virtual void WhereIsPerson()
        {
            (ContextInfo contextInfo, IEnumerable<string> answers) personText = WhereIsPersonText();
            ContextInfo contextInfo = personText.contextInfo;
            IEnumerable<string> answers = personText.answers;

            string answer = ChooseAndPrepareAnswer(answers, contexts: contextInfo.contexts.ToArray());

            // The repeat check runs before this question is added to lastSubjectsAsked, so it only
            // finds earlier askings.
            if (HasCharacterBeenAsked(contextInfo.currentNPC, subjectName, Question.WhereIs, contextInfo.contexts))
                answer = AddRepeatInquiryText(answer);

            lastPersonAsked = contextInfo.currentNPC;
            lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.WhereIs, Game.Instance.Now, contextInfo.contexts));

            DLogger.Assert(actionUponGeneratingAnswer != null, () => $"Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(answer);
        }

        protected (ContextInfo contextInfo, IEnumerable<string> answers) WhereIsPersonText()
        {
            ContextInfo contextInfo = GetContextInfo();
            List<NPCAnswerData> answers = WhereIsPersonAnswer(contextInfo);

            return (contextInfo, answers.Select(x => x.answer));
        }

        protected virtual List<NPCAnswerData> WhereIsPersonAnswer(ContextInfo contextInfo)
        {
            // For any category other than the four don't-know ones, the target's current location
            // becomes its last known location. A null target yields DoNotKnow, so it never reaches
            // this write.
            if (contextInfo.subjectCategory != Category.DoNotKnow && contextInfo.subjectCategory != Category.DoNotKnowRival && contextInfo.subjectCategory != Category.DontKnowTryExpert && contextInfo.subjectCategory != Category.DontKnowTryTown)
            {
                // note: if an NPC doesn't know about a character, they can't add them to PersonsKnownInLocation
                contextInfo.targetNPC.FactLastKnownLocation = contextInfo.targetNPC.currentLocation;
            }

            return GetAnswers(DataType.Person, Question.WhereIs, contextInfo.subjectCategory);
        }

        protected virtual void ThoughtsOnPerson()
        {
            ContextInfo contextInfo = GetContextInfo();
            List<NPCAnswerData> answers = ThoughtsOnPersonAnswer(contextInfo, out Trait targetNPCTrait);

            // targetNPCTrait is null in the default category, so the contexts array can carry a
            // null entry there.
            string answer = ChooseAndPrepareAnswer(answers.Select(x => x.answer), contexts: new ITextGenContext[] { contextInfo.targetNPC, targetNPCTrait });

            if (HasCharacterBeenAsked(contextInfo.currentNPC, subjectName, Question.Opinion, targetNPCTrait))
                answer = AddRepeatInquiryText(answer);

            lastPersonAsked = contextInfo.currentNPC;

            // The record carries the trait only when one was chosen, so later repeat checks
            // compare against that trait.
            if (targetNPCTrait != null)
            {
                lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.Opinion, Game.Instance.Now, targetNPCTrait));
            }
            else
            {
                lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.Opinion, Game.Instance.Now));
            }

            DLogger.Assert(actionUponGeneratingAnswer != null, () => $"Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(answer);
        }

        protected virtual List<NPCAnswerData> ThoughtsOnPersonAnswer(ContextInfo contextInfo, out Trait targetNPCTrait)
        {
            // AnswerSelf uses its own pool but still reads a trait from the NPC's opinion of
            // itself. Same-room, same-town and coming-here answers use trait-based pools. Every
            // other category uses the AnswerElsewhere pool without a trait.
            switch (contextInfo.subjectCategory)
            {
                case Category.AnswerSelf:
                {
                    TraitOpinion opinion = contextInfo.currentNPC.GetTraitOpinion(contextInfo.targetNPC);
                    targetNPCTrait = Trait.traits[opinion.type];

                    return GetAnswers(DataType.Person, Question.Opinion, Category.AnswerSelf);
                }
                case Category.AnswerSameRoom:
                case Category.AnswerSameTown:
                case Category.AnswerComingHere:
                    return GetTraitOpinion(contextInfo.currentNPC, contextInfo.targetNPC, out targetNPCTrait);
                // in all other cases we don't show their trait
                default:
                    targetNPCTrait = null;
                    return GetAnswers(DataType.Person, Question.Opinion, Category.AnswerElsewhere);
            }
        }

        /// <summary>
        /// For given character get their opinion about another character, based on their personality traits.
        /// </summary>
        protected virtual List<NPCAnswerData> GetTraitOpinion(Character currentNPC, Character targetNPC, out Trait targetNPCTrait)
        {
            TraitOpinion opinion = currentNPC.GetTraitOpinion(targetNPC);
            targetNPCTrait = Trait.traits[opinion.type];

            // Drops the first five characters of the trait type's name and appends Positive,
            // Negative or Neutral according to the opinion's sign. Zero gives Neutral.
            string npcTrait = opinion.type.ToString().Substring(5);
            if (opinion.opinion > 0)
                return GetAnswers(nameof(DataType.Person), nameof(Question.Opinion), npcTrait + "Positive");
            if (opinion.opinion < 0)
                return GetAnswers(nameof(DataType.Person), nameof(Question.Opinion), npcTrait + "Negative");
            return GetAnswers(nameof(DataType.Person), nameof(Question.Opinion), npcTrait + "Neutral");
        }

        protected virtual void InfoAboutPerson()
        {
            ContextInfo contextInfo = GetContextInfo();
            IEnumerable<NPCAnswerData> answers = InfoAboutPersonAnswer(contextInfo);

            // Only the target character is supplied as a context here. Its location is not, unlike
            // the where-is answer.
            string answer = ChooseAndPrepareAnswer(answers.Select(x => x.answer), contexts: new ITextGenContext[] { contextInfo.targetNPC });

            if (HasCharacterBeenAsked(contextInfo.currentNPC, subjectName, Question.Details, contextInfo.targetNPC))
                answer = AddRepeatInquiryText(answer);

            lastPersonAsked = contextInfo.currentNPC;
            lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.Details, Game.Instance.Now, contextInfo.targetNPC));

            DLogger.Assert(actionUponGeneratingAnswer != null, () => $"Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer?.Invoke(answer);
        }

        protected virtual IEnumerable<NPCAnswerData> InfoAboutPersonAnswer(ContextInfo contextInfo)
        {
            switch (contextInfo.subjectCategory)
            {
                case Category.AnswerSelf:
                    // AnswerSelf keeps its own pool. Same room, same town and coming here share
                    // the general Answer pool. Every other category, including AnswerKnowsPerson,
                    // falls to AnswerElsewhere.
                    return GetAnswers(DataType.Person, Question.Details, Category.AnswerSelf);
                case Category.AnswerSameRoom:
                case Category.AnswerSameTown:
                case Category.AnswerComingHere:
                    return GetAnswers(DataType.Person, Question.Details, Category.Answer);
                default:
                    return GetAnswers(DataType.Person, Question.Details, Category.AnswerElsewhere);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins: unresolved target, same character,
        /// same location, same town, existing relationship, then elsewhere.
        /// </summary>
        private Category GetAnswerType(Character currentNPC, Character targetNPC, Location currentLocation, Location targetLocation)
        {
            // A target that cannot be resolved is one the NPC does not know about.
            if (targetNPC == null) return Category.DoNotKnow;
            if (targetNPC == currentNPC) return Category.AnswerSelf;
            if (currentLocation == targetLocation) return Category.AnswerSameRoom;

            // Town lookups are null-conditional, and a same-town result needs a non-null town for
            // the current location.
            Town currentLocationTown = currentLocation?.GetTownInParentHierarchy();
            Town targetLocationTown = targetLocation?.GetTownInParentHierarchy();
            if (currentLocationTown != null && currentLocationTown == targetLocationTown)
            {
                //if the person we're talking about is in this town we need to figure out which building they're in
                if(targetNPC.GetCurrentLocationOverride() == null)
                {
                    // Reads the target's timeline node at the time given by
                    // GetETAForTravelToParentLocation and casts that node's Location to a
                    // BuildingType to find the building in this town.
                    var node = Timelines.GetNodeAt(targetNPC, Game.Instance.GetETAForTravelToParentLocation());
                    if (node != null)
                    {
                        var building = targetLocationTown.GetBuildingAtWhichPersonIsLocated(targetNPC, (BuildingType)node.Location);
                        // Reassigning targetLocation affects only the comparison below. The
                        // ContextInfo built by the caller keeps the original location.
                        if (building != null) targetLocation = building;
                        if(targetLocation == currentLocation)
                        {
                            return Category.AnswerComingHere;
                        }
                    }
                }

                return Category.AnswerSameTown;
            }
            if (currentNPC.HasRelationshipWith(targetNPC)) return Category.AnswerKnowsPerson;

            return Category.AnswerElsewhere;
        }

        /// <summary>
        /// Refactoring this to flush out null checks so it's a bit more clear when not
        /// needing to query character in every instance if "subjectId" is -1 or not.
        /// </summary>
        [ForBackwardsCompatabilityWith(0,2,4,"August 30, 2023")]
        protected Character GetTargetCharacter()
        {
            Character returnValue;
            // A subjectId of -1 marks a subject stored by name only. A successful name lookup
            // caches the character's id so later calls go by id. If the lookup fails, the id stays
            // -1 and the name lookup repeats next time.
            if (subjectId == -1)
            {
                // Older data refers to the character by name only
                returnValue = GetCharacterByName(subjectName);
                if (returnValue != null) subjectId = returnValue.characterId;
            }
            else
            {
                // Get by traditional ID
                returnValue = NPCs.Characters.GetCharacterById(subjectId);
            }

            return returnValue;
        }

        /// <summary>
        /// Finds the location of an NPC, assuming the current NPC knows exactly where the target is.
        /// </summary>
        private Location GetTargetLocation(Character npc)
        {
            // A target with no current location is reported at its hometown.
            if (npc.currentLocation == null)
            {
                return npc.Hometown;
            }

            // If the target's position is not inside a town, its exact current location is
            // returned.
            Town town = Game.Instance.world.GetTown(npc.currentLocation.Position);
            if (town == null)
            {
                return npc.currentLocation;
            }

            Town targetNPCTown = Game.Instance.world.GetTown(npc.currentLocation.Position);
            if (targetNPCTown == null) return town;

            // return Town if NPC is not in the town
            return targetNPCTown != town ? town : npc.currentLocation;
        }

        [ForBackwardsCompatabilityWith(0,2,4,"August 30, 2023")]
        private Character GetCharacterByName(string fullName)
        {
            SubjectKnowledgeManager subjectKnowledgeManager = Game.Instance.subjectKnowledgeManager;
            // The name's entry under id -1 is removed first, then relearned below under each
            // matching character's id. If no character matches, the keyword stays removed and null
            // is returned.
            subjectKnowledgeManager.RemoveKeyword(fullName, SubjectCategory.Person, -1);

            List<Character> npcs = Characters.GetByFullName(fullName);
            if (npcs.IsEmpty())
            {
                DLogger.Error(904, $"No character named \"{fullName}\" found. They may have changed their name.");
                return null;
            }

            // When several characters share the name, all of them are relearned but only the first
            // in the returned list becomes the subject.
            if (npcs.Count > 1)
            {
                DLogger.Error(904, $"{npcs.Count} characters named \"{fullName}\" found. Using the first one.");
            }

            for (int i = 0; i < npcs.Count; i++)
            {
                Character character = npcs[i];
                subjectKnowledgeManager.LearnKeyword(fullName, SubjectCategory.Person, character.characterId);
            }

            return npcs.First();
        }
    }
}
