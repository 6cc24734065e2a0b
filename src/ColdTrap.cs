/*
 * Defines a magical cold trap that drains stamina instead of dealing health damage, along with its
 * description words, counter-spell text and save row.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class ColdTrap : Trap
    {
        public ColdTrap(Random random) : 
            base(random)
        {
            // Overrides the Trap default damage range of 14 to 20 with 15 to 30.
            damageMin = 15;
            damageMax = 30;
            difficulty = 14;
            type = TrapType.Magical;
            triggerSound = "TrapTriggerCold";
            soundFX = "SFX_Card_Fire_Appear";
            counterSpell = "_StormSpell_Strategic_02";
        }

        public override string GetSpellResult()
        {
            return "You hastily encase the blast in an air pocket.  It dissipates harmlessly.";
        }

        public override string GetTrapDescription()
        {
            return base.GetTrapDescription().Replace("[flame]", new []
            {
                "a gust of icy wind",
                "a pocket of artic air",
                "a freezing cloud",
            }).Replace("[verb]", new []
            {
                "streams",
                "sprays",
                "mists",
                "jets",
                "flows",
                "flies",
            });
        }

        /// <summary>
        /// Unlike the base Trigger, this ignores shields and damage types, calls no TakeDamage and
        /// plays no damage sound. The rolled amount is taken straight off Stamina and reported as a
        /// percentage.
        /// </summary>
        public override string Trigger(Random random)
        {
            var damage = random.RandomRange(damageMin, damageMax, 5);
            Game.Instance.player.Stamina -= damage;
            Game.Instance.player.MaxOutStress();
            return $"Sudden exhaustion falls upon you. You lose {damage}% stamina.";
        }

        public override ulong CreateDataRow()
        {
            // Follows the same save pattern as the other traps: it reuses the id from
            // visitedObjects if present, and otherwise saves a new row and copies the trap's
            // per-instance values into it.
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
                // Fixed values such as the 15 to 30 damage range come from this constructor; only
                // per-instance values are restored from the row.
                var trap = new ColdTrap(utility.NewRandom());
                SetTrapItem(trap);
                return trap;
            }
        }
    }
}
