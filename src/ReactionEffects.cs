/*
 * Carries the relationship change, wellbeing change and skill test result for a reaction;
 * ApplyReactionEffects passes the two changes to the target.
 */
namespace Archmage
{
public class ReactionEffects
{
	public int relationshipChange;
	public int wellbeingChange;
	public SkillTestResult skillTestResult;

	public ReactionEffects(int relationshipChange, int wellbeingChange, SkillTestResult skillTestResult)
	{
		this.relationshipChange = relationshipChange;
		this.wellbeingChange = wellbeingChange;
		this.skillTestResult = skillTestResult;
	}
}
}
