/*
 * Builds the reply an NPC gives when it cannot answer a question, pointing the player to someone
 * or somewhere that can. GenerateAnswers looks for an expert with one of the given jobs among the
 * current NPC's relationships, in its hometown and in the nearest qualifying town. It then picks a
 * reply category and its text contexts from those results, filters the answer data for that
 * category, and keeps the most specific matching set in answers. PickBestExpert must run before
 * FindApplicableAnswers, because the category it sets decides which answers are loaded.
 */
using Defiance;
using System.Collections.Generic;
using System.Linq;
using static Archmage.SubjectNounOptions;

namespace Archmage
{
    public class DoNotKnowResponseGenerator
    {
        List<NPCAnswerData> genericOptions;
        List<NPCAnswerData> typeSpecificOptions;
        List<NPCAnswerData> questionSpecificOptions;
        Character knownExpert;
        Character localExpert;
        Town townWithExpert;
        public List<NPCAnswerData> answers = new List<NPCAnswerData>();
        public Category category = Category.DoNotKnow;
        public List<ITextGenContext> contexts = new List<ITextGenContext>();

        /// <summary>
        /// After this call answers is null when no entry of the chosen category matches, so callers
        /// must handle that case.
        /// </summary>
        public void GenerateAnswers(DataType type, Question question, string subject, List<JobType> jobTypes)
        {
            Character npc = Game.Instance.CurrentNPC;

            FindApplicableExperts(jobTypes, npc);

            PickBestExpert(jobTypes);

            FindApplicableAnswers(type, question);

            answers = IdentifyTheMostSpecificAnswers();
        }

        private void FindApplicableExperts(List<JobType> jobTypes, Character npc)
        {
            knownExpert = FindAnExpertTheyKnow(npc, jobTypes);
            localExpert = FindAnExpertFrom(npc.Hometown, jobTypes);
            townWithExpert = FindAQualifiedNeighboringTown(npc.Hometown, jobTypes);
        }

        /// <summary>
        /// The order of preference is a known expert, then a hometown expert, then the nearest
        /// qualifying town. For a town, the contexts also get a job built from the job type that
        /// ChooseOne picks from the list. Contexts are added to rather than replaced, except in the
        /// fallback branch, which empties them.
        /// </summary>
        protected virtual void PickBestExpert(List<JobType> jobTypes)
        {
            if (knownExpert != null)
            {
                category = Category.DontKnowTryExpert;
                contexts.Add(knownExpert);
            }
            else if (localExpert != null)
            {
                category = Category.DontKnowTryExpert;
                contexts.Add(localExpert);
            }
            else if (townWithExpert != null)
            {
                category = Category.DontKnowTryTown;
                contexts.Add(townWithExpert);
                Job job = Job.Create(jobTypes.ChooseOne());
                contexts.Add(job);
            }
            else
            {
                category = Category.DoNotKnow;
                contexts = new List<ITextGenContext>();
            }

        }

        /// <summary>
        /// The text None works as a wildcard. An entry with both dataType and question set to None
        /// is generic, a matching dataType with question None is type-specific, and both matching
        /// is question-specific. All comparisons ignore case.
        /// </summary>
        private void FindApplicableAnswers(DataType type, Question question)
        {
            List<NPCAnswerData> allAnswers = GetAnswers(category);
            typeSpecificOptions = allAnswers
                .Where(x => x.dataType.Equals(type.ToString(), System.StringComparison.OrdinalIgnoreCase))
                .Where(x => x.question.Equals("None", System.StringComparison.OrdinalIgnoreCase))
                .ToList();

            questionSpecificOptions = allAnswers
                .Where(x => x.dataType.Equals(type.ToString(), System.StringComparison.OrdinalIgnoreCase))
                .Where(x => x.question.Equals(question.ToString(), System.StringComparison.OrdinalIgnoreCase))
                .ToList();

            genericOptions = allAnswers
                .Where(x => x.dataType.Equals("None", System.StringComparison.OrdinalIgnoreCase))
                .Where(x => x.question.Equals("None", System.StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        /// <summary>
        /// Example: with no question-specific entries but two type-specific ones, those two are
        /// returned and the generic entries are ignored.
        /// </summary>
        private List<NPCAnswerData> IdentifyTheMostSpecificAnswers()
        {
            if (questionSpecificOptions.Any())
            {
                return questionSpecificOptions;
            }
            else if (typeSpecificOptions.Any())
            {
                return typeSpecificOptions;
            }
            else if (genericOptions.Any())
            {
                return genericOptions;
            }
            else
            {
                return null;
            }
        }

        private Character FindAnExpertTheyKnow(Character npc, List<JobType> jobTypes)
        {
            // Only relationship keys whose job is one of the given types qualify. They are ordered
            // by ascending relationship strength and the first is taken, or null if none
            // qualifies.
            return npc.relationships
                .Where(kvp => (bool)kvp.Key.Has(Facts.job).AndNot(null).And(job => job.JobType.IsOneOf(jobTypes)))
                .OrderBy(kvp => kvp.Value.strength)
                .Select(kvp => kvp.Key)
                .FirstOrDefault();
        }

        private Character FindAnExpertFrom(Town town, List<JobType> jobTypes)
        {
            // The first job type in the list that this method handles decides the result, even
            // when that post is empty, so the order of the list matters.
            foreach (JobType job in jobTypes)
            {
                if (job == JobType.Innkeeper)
                    return town.Innkeeper;
                if (job == JobType.Mayor)
                    return town.Mayor;
                if (job == JobType.Merchant)
                    return town.Merchant?.Character;
                if (job == JobType.ConclaveChapterHead)
                    return town.Buildings.OfType<Conclave>().FirstOrDefault()?.Owner;
                if (job == JobType.Healer)
                    return town.Buildings.OfType<Healer>().FirstOrDefault()?.Owner;
                if (job == JobType.Outfitter)
                    return town.Buildings.OfType<Outfitter>().FirstOrDefault()?.Owner;
                if (job == JobType.Weaponsmith)
                    return town.Buildings.OfType<Weaponsmith>().FirstOrDefault()?.Owner;
                if (job == JobType.Soldier)
                    return town.npcs.FirstOrDefault(npc => npc.Job?.JobType == job);
            }

            return null;
        }

        private Town FindAQualifiedNeighboringTown(Town town, List<JobType> jobTypes)
        {
            // Every town in the world list is tested with FindAnExpertFrom, and the qualifying
            // town with the smallest distance wins. The result is null when no town has an expert.
            Town closestTown = Game.Instance.world.towns
                .Where(t => FindAnExpertFrom(t, jobTypes) != null)
                .OrderBy(t => t.DistanceTo(town))
                .ToList()
                .FirstOrDefault();

            return closestTown;
        }
    }
}
