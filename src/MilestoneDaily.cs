/*
 * Recurring milestone spaced one day apart, so it fires every day at its hour and minute.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{

public abstract class MilestoneDaily : MilestoneRecurring
{
    public override int DaysBetweenOccurrences { get { return 1; } }
}

}
