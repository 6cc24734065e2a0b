/*
 * Fills a quest variable by choosing from a pool the first candidate that meets every requirement
 * constraint. If none fits, it either generates a default object and forces the requirements onto
 * it, or relaxes the failing constraints into fallbacks and searches again, up to five rounds.
 * failedRequirements collects the constraints that failed during a search.
 * ProcessFailedRequirements reads them to build fallbacks and clears them before each new search.
 * Requirements changed by fallbacks last only until the next Create, because
 * ConvertBardStringTemplates rebuilds the list from templates.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    public class QuestVariableFromFactoryPool : QuestVariableFactory
    {
        public List<Constraint> requirements = new List<Constraint>();

        public List<string> requirementTemplates = new List<string>();

        public QuestVariableFactoryPool factoryPool;

        /// <summary>
        /// Constraints added in code rather than from templates; they are appended after the parsed
        /// ones each time the list is rebuilt.
        /// </summary>
        public List<Constraint> queuedRequirements = new List<Constraint>();

        public bool canGenerate = true;

        private const int FallbackAttempts = 5;

        /// <summary>
        /// Distinct constraints that failed for any candidate since the last clear; they feed
        /// fallback creation.
        /// </summary>
        private List<Constraint> failedRequirements = new List<Constraint>();

        public override object CreateInternal(Quest quest)
        {
            // The list is cleared so failures from an earlier Create do not produce fallbacks now.
            failedRequirements.Clear();

            List<object> itemPool = factoryPool.GeneratePool();

            // Remove already used objects from the pool.
            itemPool = itemPool.Where(item => !quest.variables.Values.Contains(item)).ToList();

            List<object> options = new List<object>();

            for (int i = 0; i < itemPool.Count; i++)
            {
                QuestContext context = new QuestContext(quest, itemPool[i]);

                if (MatchesAllRequirements(context))
                {
                    options.Add(itemPool[i]);
                }
            }

            // The pick is the first fitting candidate in pool order, not a random one.
            object fromPool = options.FirstOrDefault();

            if (fromPool == null)
            {
                if (CanGenerateIfNeccessary())
                {
                    fromPool = factoryPool.GenerateDefault();

                    QuestContext context = new QuestContext(quest, fromPool);

                    // Unlike modifications, every requirement is applied to the generated object
                    // whether or not it already passes.
                    foreach (Constraint requirement in requirements)
                    {
                        requirement.Apply(context, requirements);
                    }
                }
                else
                {
                    // An empty pool, including one emptied by filtering out objects already in
                    // use, leaves nothing to relax, so the method gives up at once.
                    if (itemPool.None())
                    {
                        DLogger.Error(621, $"No items generate for '{variableName}' at all from pool: {factoryPool.GetType()}.", ProcessTag.Quests);
                        return null;
                    }

                    // Each round may replace more constraints. If all five rounds find nothing,
                    // execution falls through and returns null.
                    for (int i = 0; i < FallbackAttempts; i++)
                    {
                        object item = TryFallbacks(quest, itemPool);

                        if (item != null)
                        {
                            return item;
                        }
                    }
                }
            }

            return fromPool;
        }

        private object TryFallbacks(Quest quest, List<object> itemPool)
        {
            // When no fallback can be made, the reason is logged and this round yields null; the
            // caller still runs its remaining rounds.
            if (!ProcessFailedRequirements())
            {
                LogErrors(quest, itemPool);
                return null;
            }

            List<object> options = new List<object>();

            // This check records the new set of failures, ready for the next round.
            for (int i = 0; i < itemPool.Count; i++)
            {
                QuestContext context = new QuestContext(quest, itemPool[i]);

                if (MatchesAllRequirements(context))
                {
                    options.Add(itemPool[i]);
                }
            }

            return options.FirstOrDefault();
        }

        private bool ProcessFailedRequirements()
        {
            // At least one failed constraint must allow a fallback. Once that holds,
            // CreateFallback is called on every failed constraint, not only those flags.
            if (failedRequirements.None(x => x.allowFallback))
            {
                return false;
            }

            int fallbacks = 0;
            for (int i = 0; i < failedRequirements.Count; i++)
            {
                Constraint fallback = failedRequirements[i].CreateFallback();
                if (fallback != null)
                {
                    // Each replacement goes to the end of requirements, so order no longer matches
                    // requirementTemplates.
                    requirements.Remove(failedRequirements[i]);
                    requirements.Add(fallback);
                    fallbacks++;
                }
            }

            if (fallbacks == 0)
            {
                return false;
            }

            // Cleared only after a successful replacement, so the recheck collects fresh failures.
            failedRequirements.Clear();

            return true;
        }

        private void LogErrors(Quest quest, List<object> options)
        {
            // A single candidate gets a detailed report; larger pools get the summary below.
            if (options.Count == 1)
            {
                object item = options.First();

                if (item == null)
                {
                    DLogger.Error(622, $"The only generate item for '{variableName}' is null.", ProcessTag.Quests);
                    return;
                }

                string error = $"The item generated for '{variableName}' ({item}) can't satisfy the following requirements:";

                QuestContext context = new QuestContext(quest, item);

                for (int i = 0; i < requirements.Count; i++)
                {
                    Constraint requirement = requirements[i];

                    // Requirements are paired with templates by index. Queued requirements past
                    // the last template are not listed.
                    if (i >= requirementTemplates.Count)
                    {
                        break;
                    }

                    string requirementTemplate = requirementTemplates[i];

                    // Print only not passed
                    if (!requirement.IsAcceptable(context))
                    {
                        error += $"\n{requirementTemplate} -- {requirement.GetRelatedField(context)}";
                    }
                }

                DLogger.Error(623, error, ErrorSeverity.High, ProcessTag.Quests);
                return;
            }

            string requirementsText = requirements.Select(x => x.ToString()).ToStringList("\n");
            // For example, three candidates against two requirements reads "None of the 3 items
            // ... all 2 of the following requirements".
            DLogger.Error(624, $"None of the {options.Count} items generated for '{variableName}' are able to meet all {requirements.Count} of the following requirements: \n{requirementsText}",
                processTags: ProcessTag.Quests);
        }

        /// <summary>
        /// Every constraint is checked, with no stop at the first failure, so all failing
        /// constraints are recorded for fallback handling.
        /// </summary>
        private bool MatchesAllRequirements(QuestContext context)
        {
            if (requirements.None())
            {
                return true;
            }

            bool result = true;

            for (int i = 0; i < requirements.Count; i++)
            {
                Constraint constraint = requirements[i];

                if (!constraint.IsAcceptable(context))
                {
                	failedRequirements.AddIfDistinct(constraint);
                    result = false;
                }
            }

            return result;
        }

        protected bool CanGenerateIfNeccessary()
        {
            return canGenerate && factoryPool.CanGenerate();
        }

        protected override void ConvertBardStringTemplates()
        {
            base.ConvertBardStringTemplates();

            requirements = new List<Constraint>();
            foreach (string template in requirementTemplates)
            {
                Constraint parsedConstraint = ConstraintParser.Parse(template);
                requirements.Add(parsedConstraint);
            }

            requirements.AddRange(queuedRequirements);
        }

        /// <summary>
        /// The requirement lists are copied, while the template lists and the pool are shared.
        /// Modifications and the variable name are set afterwards by Clone(name).
        /// </summary>
        protected override QuestVariableFactory Clone()
        {
            return new QuestVariableFromFactoryPool
            {
                modificationTemplates = modificationTemplates,
                requirementTemplates = requirementTemplates,
                requirements = new List<Constraint>(requirements),
                queuedRequirements = new List<Constraint>(queuedRequirements),
                canGenerate = canGenerate,
                factoryPool = factoryPool
            };
        }
    }
}
