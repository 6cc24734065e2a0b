/*
 * Evaluates a text query, parsed once into a Constraint, against the quest's context.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionCustomConstraint : QuestCondition
    {
        public string query;
        Constraint constraint;
        public Constraint Constraint
        {
            get
            {
                // Parsing is lazy and cached, so changing query after the first read has no
                // effect; a failed parse logs once and is replaced by a ConstraintFalse.
                if (constraint == null)
                {
                    constraint = ConstraintParser.Parse(query);
                    if (constraint == null)
                    {
                        Defiance.DLogger.Error(322, "", Defiance.ProcessTag.NPC);
                        constraint = new ConstraintFalse();
                    }
                }
                return constraint;
            }
        }

        public ConditionCustomConstraint(string query)
        {
            this.query = query;
        }

        public override bool IsMet(object self, Quest quest)
        {
            var context = quest.GetContext();
            return Constraint.IsAcceptable(context);
        }
    }
}
