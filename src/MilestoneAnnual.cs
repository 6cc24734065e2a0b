/*
 * Recurring milestone spaced WorldDate.daysPerYear days apart, so it fires once a year.
 */
using Defiance.SaveSystem;

namespace Archmage
{

public abstract class MilestoneAnnual : MilestoneRecurring
{
    public override int DaysBetweenOccurrences { get { return WorldDate.daysPerYear; } }
}

}
