/*
 * Base class for dungeon traps. It holds detection and disarm difficulty, damage settings and
 * sound names, builds randomized trigger and disarm text, applies damage when triggered, and saves
 * itself through nested data rows. Create builds one of each concrete trap and picks one. Each
 * subclass fills in its fixed values in its constructor and may override Trigger. On save, a
 * subclass's CreateDataRow copies the per-instance values into an AbstractTrapDataRow; on load,
 * its Extract builds a fresh trap and copies them back.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class Trap : ISaveable
    {
        public TrapState state;
        public int dodgeModifier;
        public int detectMinDC;
        public int detectMaxDC;
        public int detectDC;
        public int disarmMinDC;
        public int disarmMaxDC;
        public int disarmDC;
        /// <summary>
        /// An empty string means the disarm text has not been built yet; once built, it is cached
        /// and saved with the trap.
        /// </summary>
        string disarmTrapDescription = "";

        public TrapType type;
        public DamageType damageType;
        public int difficulty;
        public int damageMin;
        public int damageMax;

        public string triggerSound;
        public string soundFX;
        public string counterSpell;

        public Trap(Random random)
        {
            state = TrapState.Undetected;
            damageMin = 14;
            damageMax = 20;
            
            detectMinDC = 3;
            detectMaxDC = 9;
            disarmMinDC = 6;
            disarmMaxDC = 18;
            // detectDC is rolled in the 3 to 9 range and disarmDC in the 6 to 18 range, so each
            // trap consumes two values from the given Random.
            detectDC = random.RandomRange(detectMinDC, detectMaxDC);
            disarmDC = random.RandomRange(disarmMinDC, disarmMaxDC);
            disarmTrapDescription = "";
        }

        public virtual string GetTrapDescription()
        {
            // [location] must be replaced before [floor], because both location choices contain
            // the [floor] slot. [flame] and [verb] are left for the subclass to fill.
            var trigger = "[trigger]  Suddenly [flame] [verb] [location]!  [react]".Replace(
                "[trigger]", new []
                {
                    "The floor beneath your foot sinks slightly.",
                    "You hear mechanical grinding.",
                    "You stumble over a thin wire.",
                    "Your step breaks an almost invisible wire.",
                    "You hear a click.",
                    "Something beneath your foot snaps.",
                    "The tile beneath your foot breaks."
                }).Replace(
                "[location]", new []
                {
                    "out of the [floor]",
                    "from the [floor]",
                }).Replace(
                "[floor]", new []
                {
                    "floor",
                    "walls",
                    "wall",
                    "back wall",
                    "opposite wall",
                    "ceiling"
                }).Replace(
                "[react]", new []
                {
                    "You have a split second to react!",
                    "You have only a moment before impact!",
                    "You have only a moment to react!",
                    "You must react immediately!",
                    "Time seems to stop as you prepare to react."
                }
            );
            
            return trigger;
        }

        public string GetTrapDisarmDescription(RoomFeatureDungeon rf)
        {
            // The text depends on the first room feature passed in; later calls return the cached
            // text even for a different feature.
            if (disarmTrapDescription == "")
            {
                if (type == TrapType.Magical)
                {
                    disarmTrapDescription = utility.Choose(
                        "Reaching for the [object], [it feels].",
                        "Nearing the [object], you discover it [feels].",
                        "Approaching the [object], you feel [heat] emanating from it.",
                        "The [object] [feels].",
                        "Upon nearing the [object], [it feels]."
                    );
                }
                else
                {
                    disarmTrapDescription = utility.Choose(
                        "A movement detector is attached to the [object].",
                        "A thin wire runs from the [object] to the wall.",
                        "Close inspection of the [object] reveals a multi-phased trap.",
                        "Close examination reveals a complex trap connected to the [object]."
                    );
                }

                // The room feature's name goes in first, then the three feeling slots. A template
                // without a given slot is left unchanged by that replacement.
                disarmTrapDescription = disarmTrapDescription.Replace("[object]", rf.name);
                disarmTrapDescription = disarmTrapDescription.Replace("[it feels]",
                    new[]
                    {
                        "it feels cold",
                        "it feels hot",
                        "it feels wrong",
                        "you feel it vibrating"
                    });

                disarmTrapDescription = disarmTrapDescription.Replace("[feels]",
                    new[]
                    {
                        "feels cold",
                        "feels hot",
                        "is emanating energy",
                        "is radiating power",
                        "feels wrong",
                        "is vibrating"
                    });

                disarmTrapDescription = disarmTrapDescription.Replace("[heat]", new[]
                {
                    "heat",
                    "cold",
                    "energy",
                    "vibration"
                });
            }

            return disarmTrapDescription;
        }
        public abstract string GetSpellResult();

        public virtual string Trigger(Random random)
        {
            // Subclasses that keep the defaults roll 14 to 20 here. The damage is applied with the
            // trap's single damage type, stress is maxed and the damage sound is played.
            var damage = random.RandomRange(damageMin,damageMax);
            var trigger = $"You fail to get out of the way and take {damage} {damageType.ToString()} damage.";
    
            Game.Instance.player.TakeDamage(new Damage(damage, new List<DamageType> {damageType}));
            Game.Instance.player.MaxOutStress();
            MasterAudioObjectController.PlaySound("TakeDamage");
    
            return trigger;
        }

        public void PlaySound()
        {
            MasterAudioObjectController.PlaySound(soundFX);
        }

        public abstract ulong CreateDataRow();
        
        /// <summary>
        /// Stores only per-instance values, keeping the state enum as an int. Type, damage and
        /// sound fields are not stored, because each subclass constructor sets them again.
        /// </summary>
        public abstract class AbstractTrapDataRow : BaseDataRow
        {
            public int dodgeModifier;
            public int detectMinDC;
            public int detectMaxDC;
            public int detectDC;
            public int disarmMinDC;
            public int disarmMaxDC;
            public int disarmDC;
            string disarmTrapDescription = "";
            public int state;

            public AbstractTrapDataRow()
            {
                // Concrete rows set id and rowType again in their own constructors, replacing
                // these values.
                id = GameSaveSystem.GetNextId();
                rowType = (typeof(AbstractTrapDataRow)).ToString();
            }

            public virtual void SetTrapRowItem(Trap trap)
            {
                state = (int)trap.state;
                dodgeModifier = trap.dodgeModifier;
                detectMinDC = trap.detectMinDC;
                detectMaxDC = trap.detectMaxDC;
                detectDC = trap.detectDC;
                disarmMinDC = trap.disarmMinDC;
                disarmMaxDC = trap.disarmMaxDC;
                disarmDC = trap.disarmDC;
                disarmTrapDescription = trap.disarmTrapDescription;
            }

            public virtual void SetTrapItem(Trap trap)
            {
                trap.state = (TrapState)state;
                trap.dodgeModifier = dodgeModifier;
                trap.detectMinDC = detectMinDC;
                trap.detectMaxDC = detectMaxDC;
                trap.detectDC = detectDC;
                trap.disarmMinDC = disarmMinDC;
                trap.disarmMaxDC = disarmMaxDC;
                trap.disarmDC = disarmDC;
                trap.disarmTrapDescription = disarmTrapDescription;
            }
        }

        public static Trap Create(Random random)
        {
            // All four traps are constructed before the choice, so each consumes its own DC rolls
            // from random. The sequence therefore advances the same way whichever trap is picked.
            return utility.Choose<Trap>(random,
                new FlameTrap(random),
                new ColdTrap(random),
                new DartTrap(random),
                new BladeTrap(random)
            );
        }

        public bool HasShield()
        {
            foreach (var item in Game.Instance.player.inventory.GetAllItemsSelf())
            {
                // Any weapon whose template reports the type "Shield" counts, wherever it sits in
                // the inventory list.
                if (item is Weapon weapon && weapon.weaponTemplate.WeaponType() == "Shield")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
