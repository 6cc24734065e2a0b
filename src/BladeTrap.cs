/*
 * Defines a mechanical blade trap that deals physical damage, with its own description words,
 * counter-spell text and save row. A shield in the player's inventory halves the damage; otherwise
 * the shared Trap.Trigger applies full damage.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class BladeTrap : Trap
    {
        public BladeTrap(Random random) : 
            base(random)
        {
            // damageMin and damageMax are left at the Trap defaults of 14 and 20.
            difficulty = 10;
            damageType = DamageType.Physical;
            type = TrapType.Mechanical;
            triggerSound = "TrapTriggerBlade";
            soundFX = "SFX_Card_Blades_Appear";
            counterSpell = "_ArcaneSpell_Strategic_05";
        }

        public override string GetSpellResult()
        {
            return "You quickly throw up an Arcane Shield and cover your head.  The blades crash heavily into the shield.  The impact force shatters the trap's mechanism rendering it harmless.  You emerge unscathed.";
        }

        public override string GetTrapDescription()
        {
            return base.GetTrapDescription().Replace("[flame]", new []
            {
                "massive blades",
                "circular blades",
                "giant blades",
                "rusted blades",
                "triangular blades",
                "spinning blades",
                "blood stained blades",
            }).Replace("[verb]", new []
            {
                "swing",
                "spring",
                "fly",
                "swipe",
                "launch",
                "whirl",
            });
        }
        
        public override string Trigger(Random random)
        {
            string trigger;

            if (HasShield())
            {
                // Integer halves of the 14 and 20 defaults give a range of 7 to 10. Stress is
                // maxed and the damage sound plays, as in the unshielded path.
                var damage = random.RandomRange(damageMin/2, damageMax/2);
                trigger = $"You fail to get out of the way, but your shield blocks half the damage, so you take {damage} {damageType.ToString()} damage.";

                Game.Instance.player.TakeDamage(new Damage(damage, new List<DamageType> {damageType}));
                Game.Instance.player.MaxOutStress();
                MasterAudioObjectController.PlaySound("TakeDamage");
            }
            else
            {
                trigger = base.Trigger(random);
            }
            
            return trigger;
        }
        
        public override ulong CreateDataRow()
        {
            // A trap already recorded in visitedObjects returns its existing row id, so a trap
            // reached twice during saving is written once.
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
                // Type.ToString on a nested type gives its full name with a plus sign, here
                // Archmage.BladeTrap+DataRow. This replaces the rowType set by the base row
                // constructor.
                rowType = (typeof(DataRow)).ToString();
            }

            public override ISaveable Extract()
            {
                // The new trap rolls fresh detect and disarm DCs, which SetTrapItem then
                // overwrites with the saved values. Fixed fields such as difficulty and damage
                // type come from the constructor.
                var trap = new BladeTrap(utility.NewRandom());
                SetTrapItem(trap);
                return trap;
            }
        }
    }
}
