/*
 * Chooses one nested action by comparing a value against a list of case values, then runs it or
 * reports its type, in the caller's context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ActionSwitch : ActionBase
    {
        public ActionSwitch()
        {
            contract.label = "Switch";
            contract.AddText("Run ");
            contract.AddRequirement<Object>("Value");
            contract.AddText(" against ");
            contract.AddRequirement<int>("Number of Cases");
            contract.AddText(" cases: ");
            contract.AddRequirement<object>("Value");
            contract.AddRequirement<ActionEvaluate>("ActionEvaluate");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var actionEvaluate = await GetActionEvaluate(args, triggerContext);
            if (actionEvaluate != null)
            {
                await actionEvaluate.Execute(triggerContext);
            }
        }

        public override async Task<Type> GetRealType(List<Evaluate> args, Context triggerContext)
        {
            var actionEvaluate = await GetActionEvaluate(args, triggerContext);
            return actionEvaluate != null ? await actionEvaluate.GetRefType(triggerContext) : null;
        }

        /// <summary>
        /// Arguments are laid out as value, case count, then pairs of case value and action. With 2
        /// cases the loop limit is 2 + 2 * 2 = 6, so arguments 2 and 4 are compared and the action
        /// at 3 or 5 is taken.
        /// </summary>
        private async Task<ActionEvaluate> GetActionEvaluate(List<Evaluate> args, Context triggerContext)
        {
            var value = await this.Extract<object>(args, 0, triggerContext);
            int casesCount = await this.Extract<int>(args, 1, triggerContext);
            int caseCountMax = 2 + (casesCount * 2);

            for (int i = 2; i < caseCountMax; i += 2)
            {
                var caseValue = await this.Extract<object>(args, i, triggerContext);

                // A null value matches only a null case; the first matching case wins and later
                // ones are not checked.
                if (value?.Equals(caseValue) ?? caseValue == null)
                {
                    return await this.ExtractEvaluate<ActionEvaluate>(args, i + 1, triggerContext);
                }
            }

            // No match gives null, so Execute runs nothing and GetRealType returns null.
            return null;
        }

        public override string GetTypeName()
        {
            return "Switch";
        }
    }
}
