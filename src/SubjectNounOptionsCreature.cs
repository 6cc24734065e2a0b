/*
 * Answers the where-is and details questions about a creature subject by giving the base class one
 * handler per question. Details goes straight to the shared prompt generator. Where-is does a
 * breadth-first search outward from the current NPC's location for the nearest location holding
 * unsearched tracks whose race matches the subject name, and adds any hit to the answer as a
 * LocationDifference context. WhereIsCreature picks one answer, tags keywords and marks repeats.
 * It then records the question in lastPersonAsked and lastSubjectsAsked and hands the text to
 * actionUponGeneratingAnswer. WhereIsCreatureText returns every candidate with its tokens
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using JetBrains.Annotations;
using UnityEngine;

namespace Archmage
{
    public class SubjectNounOptionsCreature : SubjectNounOptions
    {
        public SubjectNounOptionsCreature(string subjectName, int subjectId) : base(subjectName, subjectId)
        {
        }

        protected override DataType GetDataType()
        {
            return DataType.Creature;
        }

        protected override List<(Question, Action)> GetQuestionsAndResponses()
        {
            return new List<(Question, Action)>
            {
                (Question.WhereIs, WhereIsCreature),
                (Question.Details, InfoOnCreature)
            };
        }

        /// <summary>
        /// Both entries are computed when the list is built, so the track search in
        /// WhereIsCreatureInternal runs here even if the caller only reads the Details entry.
        /// </summary>
        protected override List<(Question, IEnumerable<string>)> GetQuestionsAndResponsesText()
        {
            return new List<(Question, IEnumerable<string>)>
            {
                (Question.WhereIs, WhereIsCreatureText()),
                (Question.Details, GeneratePromptResponseCandidatesText(DataType.Creature, Question.Details, subjectName, subjectName))
            };
        }

        private void InfoOnCreature()
        {
            GeneratePromptResponse(DataType.Creature, Question.Details, subjectName, subjectName);
        }

        private void WhereIsCreature()
        {
            (List<ITextGenContext> contexts, IEnumerable<string> things) createResult = WhereIsCreatureInternal();
            List<ITextGenContext> contexts = createResult.contexts;
            string answer = createResult.things.ChooseOne();

            string transformedResponse = TextGen.Instance.ReplaceAndTagKeywords(answer, "", contexts.ToArray());

            // The repeat check runs before the new record is added to lastSubjectsAsked below, so
            // the current question is not counted as a repeat of itself.
            if (HasCharacterBeenAsked(Game.Instance.CurrentNPC, subjectName, Question.WhereIs, contexts))
                transformedResponse = AddRepeatInquiryText(transformedResponse);

            lastPersonAsked = Game.Instance.CurrentNPC;
            lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.WhereIs, Game.Instance.Now, contexts));

            DLogger.Assert(actionUponGeneratingAnswer != null, () => $"Did not provide an action to perform when generating subject picker responses!");
            actionUponGeneratingAnswer(transformedResponse);
        }

        private IEnumerable<string> WhereIsCreatureText()
        {
            (List<ITextGenContext> contexts, IEnumerable<string> things) createResult = WhereIsCreatureInternal();
            List<ITextGenContext> contexts = createResult.contexts;
            return createResult.things.Select(x => TextGen.Instance.Replace(x, "", contexts.ToArray()));
        }

        private (List<ITextGenContext> contexts, IEnumerable<string> things) WhereIsCreatureInternal()
        {
            List<NPCAnswerData> answers = GetAnswers(nameof(DataType.Creature), nameof(Question.WhereIs), subjectName);
            List<ITextGenContext> contexts = new List<ITextGenContext>();

            // some of the NPC's answers need tokens to be replaced with specific info
            // Eg: [ARMY_TIMEFRAME_ABOUT_ARRIVAL]
            // these values need to be derived from the NPCS

            Location closestLocationWithTracks = null;
            // The start is marked visited up front so the neighbor filter below never hands it
            // back as a location to search.
            HashSet<Location> visited = new HashSet<Location> { Game.Instance.CurrentNPC.currentLocation };
            Queue<Location> bfsQ = new Queue<Location>();

            bfsQ.Enqueue(Game.Instance.CurrentNPC.currentLocation);

            // if it's a single tracked creature, there will be no tracks in the starting location since the tracked creature is standing there now
            // so we need to check starting location tracks for the exact creature.
            string creatureType = subjectName.ToLower();

            // The loop ends when a match is found or the queue is empty. Tracks are checked only
            // on the unvisited neighbors of each dequeued location, so the first match found is
            // the nearest by hop count.
            utility.While(() => closestLocationWithTracks == null && bfsQ.Count > 0, () =>
            {
                Location start = bfsQ.Dequeue();
                visited.Add(start);
                IEnumerable<Location> neighbors = start.GetNeighbors().Where(x => !visited.Contains(x));
                foreach (Location loc in neighbors)
                {
                    Tracks tracks = loc.CurrentTracks.Where(t =>
                        {
                            // Tracks that lead to a destroyed lair or are already marked searched
                            // are skipped, so they can never become the answer.
                            if (t.LeadsToDestroyedLair() || t.searched)
                            {
                                return false;
                            }

                            string tracksType = t.Race.type.ToString().ToLower();
                            string pluralTracksType = tracksType.Pluralize();
                            // Compares the lowercased race name in singular and pluralized form,
                            // so a subject named Goblins matches tracks whose race type is Goblin,
                            // provided Pluralize turns goblin into goblins.
                            return creatureType == tracksType || creatureType == pluralTracksType;
                        }).FirstOrDefault();
                    if (tracks != null)
                    {
                        closestLocationWithTracks = loc;
                        // Break ends the whole search at the first match, so this location's
                        // remaining neighbors are never examined.
                        return utility.LoopState.Break;
                    }

                    bfsQ.Enqueue(loc);
                }

                return utility.LoopState.Continue;
            });

            // Without matching tracks the contexts list stays empty and the answers are returned
            // with no location information for token replacement.
            if (closestLocationWithTracks != null)
            {
                LocationDifference diff = new LocationDifference(Game.Instance.CurrentNPC.currentLocation, closestLocationWithTracks);
                contexts.Add(diff);
            }

            return (contexts, answers.Select(x => x.answer));
        }
    }
}
