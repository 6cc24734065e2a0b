/*
 * Holds minimum and maximum bounds for relationship and wellbeing changes.
 */
namespace Archmage
{
public class ReactionEffectRange
{
	public int relationshipMin;
	public int relationshipMax;

	public int wellbeingMin;
	public int wellbeingMax;
}
}
