
/*
 * Declares a romance talk option for casual friends or closer, limited to once per week of game
 * hours. It is flagged not implemented, so the base menu lists it disabled, and it has no
 * processing of its own.
 */
namespace Archmage
{
    public class InteractionTurnRomantic : InteractionNPC
    {
        public InteractionTurnRomantic()
        {
            menuToAppearIn.Add("TALK");
            title = "Romance";
            description = "Initiate a romantic action.";
            command = "TALK_RELATIONSHIP";
            completionCommand = "TALK";
            relationshipMin = Relationship.CasualFriendMin();
            relationshipMax = 100000;
            successRelationship = 0;
            repeatCheck = true;
            repeatEvery = WorldDate.hoursPerWeek;
            duration = 1;
            successOther = "Turns the relationship romantic.  Romantic relationships provide new benefits and costs.";
            failureRelationshipVaries = true;
            verb = MemoryType.TurnRomantic;
            notImplemented = true;
        }
    }
}
