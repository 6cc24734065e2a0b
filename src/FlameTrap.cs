/*
 * Defines a magical flame trap that deals fire damage through the unmodified Trap.Trigger, using
 * the Trap default range of 14 to 20 and no shield check. It supplies description words,
 * counter-spell text and its own save row.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FlameTrap : Trap
    {
        public FlameTrap(Random random) : 
            base(random)
        {
            difficulty = 14;
            damageType = DamageType.Fire;
            type = TrapType.Magical;
            triggerSound = "TrapTriggerFlame";
            soundFX = "SFX_Card_Fire_Appear";
            // Shares its counter-spell name and appear sound with ColdTrap.
            counterSpell = "_StormSpell_Strategic_02";
        }

        public override string GetSpellResult()
        {
            return "You hastily encase the flames in an air pocket.  The flames harmlessly float past you and extinguish.";
        }

        public override string GetTrapDescription()
        {
            // Only [flame] and [verb] are filled here, since the base template has already filled
            // the other slots.
            return base.GetTrapDescription().Replace("[flame]", new []
            {
                "blistering hot flames",
                "jets of blue flame",
                "jets of green flame",
                "blinding purple flames",
                "searing orange flames",
                utility.NumberToWord(utility.RandomRange(2, 6)) + " balls of fire",
            }).Replace("[verb]", new []
            {
                "burst",
                "shoot",
                "fly",
                "hurl",
                "launch",
            });
        }

        public override ulong CreateDataRow()
        {
            // Reuses the recorded id when this trap has already been saved, so one trap maps to
            // one row.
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
                // Saved state is applied after construction, replacing the freshly rolled DCs.
                var trap = new FlameTrap(utility.NewRandom());
                SetTrapItem(trap);
                return trap;
            }
        }
    }

    
}
