/*
 * Map target that hands tooltip and prompt text to its spell and, on a click, stores the clicked
 * location as the spell's cast location.
 */
namespace Archmage
{
    public class MapTargetSpell: MapTarget
    {
        public Spell spell;

        public MapTargetSpell(Spell spell)
        {
            this.spell = spell;
        }

        public override string GetToolTip()
        {
            return spell.GetMapTargetTooltip();
        }

        public override string GetPrompt(Location location)
        {
            return spell.GetMapTargetPrompt(location);
        }

        public override void HandleMapClick(Location location)
        {
            // Set before GetWorldContextCastingData is called.
            spell.castLocation = location;

            SpellCastingData contextData = spell.GetWorldContextCastingData();
            Stat stat1 = Game.GetStatFromSchool(spell.school);            
            // Power is the player's total for the stat tied to the spell's school, cut to an int
            // by the cast.
            int power = (int)Game.Instance.player.GetStats().GetTotalStatValue(stat1, null);
        }
    }
}
