/*
 * Defines a mechanical dart trap that deals physical damage, with description words, counter-spell
 * text and a save row. Any shield in the player's inventory blocks the whole hit, with no damage,
 * stress or sound. Without one, the base Trap.Trigger applies the default 14 to 20 damage.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class DartTrap : Trap
    {
        public DartTrap(Random random) : 
            base(random)
        {
            difficulty = 12;
            damageType = DamageType.Physical;
            type = TrapType.Mechanical;
            triggerSound = "TrapTriggerDart";
            soundFX = "SFX_Card_Darts_Appear";
            counterSpell = "_ArcaneSpell_Strategic_04";
        }

        public override string GetSpellResult()
        {
            return "You hurl a blast of air at the incoming projectiles.  They stop and drop harmlessly to the ground.";
        }

        public override string GetTrapDescription()
        {
            // The counted entries call utility.RandomRange each time the description is built,
            // using utility's generator rather than a passed Random. All three counts are computed
            // even when another entry is chosen.
            return base.GetTrapDescription().Replace("[flame]", new []
            {
                "dozens of needles",
                "dozens of darts",
                "silver darts",
                utility.NumberToWord(utility.RandomRange(2, 12)) + " darts",
                "a volley of arrows",
                utility.NumberToWord(utility.RandomRange(2, 12)) + " arrows",
                "a cloud of blades",
                "two spears",
                "javelins",
                utility.NumberToWord(utility.RandomRange(2, 6)) + " javelins",
            }).Replace("[verb]", new []
            {
                "burst",
                "shoot",
                "fly",
                "hurl",
                "launch",
            });
        }
        
        public override string Trigger(Random random)
        { 
             string trigger;
    
             // HasShield scans the whole inventory returned by GetAllItemsSelf, not only equipped
             // items.
             if (HasShield())
             {
                 trigger = $"Your trusty shield blocks all damage!";
             }
             else
             {
                 trigger = base.Trigger(random);
             }
            
            return trigger;
        }

        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this trap during saving rather than writing a
            // second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetTrapRowItem(this);
            return row.id;
        }

        public class DataRow : Trap.AbstractTrapDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = (typeof(DataRow)).ToString();
            }

            public override ISaveable Extract()
            {
                // Per-instance DCs, state and disarm text come from the row via SetTrapItem;
                // everything else comes from this constructor.
                var trap = new DartTrap(utility.NewRandom());
                SetTrapItem(trap);
                return trap;
            }
        }
    }
}
