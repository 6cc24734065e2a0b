/*
 * Met when any of the player's spells has a name exactly equal to spellName; the scan stops at the
 * first match and an empty spell list fails.
 */
using Archmage.Bard.Shared;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionHasSpell : QuestCondition
    {
        public string spellName;

        public ConditionHasSpell(string spellName)
        {
            this.spellName = spellName;
        }

        public override bool IsMet(object self, Quest quest)
        {
            foreach (Spell spell in Game.Instance.player.spells)
            {
                if (spell.GetName() == spellName)
                    return true;
            }
            return false;
        }
    }
}
