/*
 * Pairs a battle object with its initiative value; the constructor sets both public fields.
 */
namespace Archmage.Combat
{
    public class InitiativeToken
    {
        public int initiative;
        public BattleObject battleObject;

        public InitiativeToken(int initiative, BattleObject battleObject)
        {
            this.initiative = initiative;
            this.battleObject = battleObject;
        }
    }
}
