/*
 * Models a military unit with combat stats, a d20-based attack, a round-by-round fight between two
 * lists of units, and save/load through a nested row. Fight repeatedly calls Attack on randomly
 * chosen opponents, and Attack adds half of each side's town military value to the attacker's roll
 * and to the target's defence. Saving writes a DataRow after first saving the owning town to get
 * its id. Loading builds the unit from the row with Extract and then reconnects the town in
 * FillReference.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class Army : Defiance.SaveSystem.ISaveable
    {
        public int attack;
        public int defense;
        public int size;
        public string name;
        public string type;
        public int hp;
        public int maxhp;
        public float consumption;
        public int recruitmentCost;
        public Town town;
        public bool routed;

        /// <summary>
        /// A unit stops counting in a fight once it is routed or once hp reaches zero or below; hp
        /// can go negative because Attack subtracts damage with no floor.
        /// </summary>
        public bool Active
        {
            get
            {
                if (routed)
                {
                    return false;
                }

                if (hp <= 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Each factory returns a fresh unit with identical base stats that differ only in type;
        /// name stays unset until Name is called.
        /// </summary>
        public static Army Cavalry()
        {
            return new Army() { attack = 10, defense = 10, type = "Cavalry", hp = 10, maxhp = 10, size = 25, consumption = 1, recruitmentCost = 5 };
        }
        public static Army Archer()
        {
            return new Army() { attack = 10, defense = 10, type = "Archers", hp = 10, maxhp = 10, size = 25, consumption = 1, recruitmentCost = 5 };
        }
        public static Army Skirmishers()
        {
            return new Army() { attack = 10, defense = 10, type = "Skirmishers", hp = 10, maxhp = 10, size = 25, consumption = 1, recruitmentCost = 5 };
        }
        public static Army Swordsmen()
        {
            return new Army() { attack = 10, defense = 10, type = "Swordsmen", hp = 10, maxhp = 10, size = 25, consumption = 1, recruitmentCost = 5 };
        }

        /// <summary>
        /// Numbers the unit after the units of the same type already in the town, so if this unit
        /// is already in t.armies it counts itself and takes the next number up. Example: a town
        /// holding two Archers units gives nth 3 and the name "3" + suffix[2] + " Archers".
        /// </summary>
        public void Name(Town t)
        {
            int nth = t.armies.Count(x => x.type == type);
            nth++;
            name = $"{nth}{WorldDate.suffix[nth-1]} {type}";
        }

        public override string ToString()
        {
            return $"{name} A:{attack} D:{defense} HP:{hp}/{maxhp} Size:{size} C:{consumption}";
        }

        public void Attack(Army target)
        {
            int roll = utility.d20() + attack;

            if (town != null)
            {
                // The cast binds before the division, so a town military of 7.9 becomes 7 and then
                // 3.
                roll += (int)town.GetMilitary() / 2;
            }

            int defense = target.defense;
            if (target.town != null)
            {
                defense += (int)target.town.GetMilitary() / 2;
            }

            // Example: a d20 of 15, attack 10 and town military 6 give 28; against defence 10 with
            // town military 4 the threshold is 12, and the target loses 16 hp. A roll equal to the
            // defence does nothing.
            if (roll > defense)
            {
                int damage = roll - defense;

                target.hp -= damage;
                LoggerEx.Log("{0} attacks {1} inflicting {2} damage", name, target.name, damage);
            }
        }

        public static bool Battle(Town _attacker, Town _defenders)
        {
            return false;
        }

        public static bool Battle(Lair _attacker, Town _defenders)
        {
            return true;
        }

        public static bool Battle(Lair _attacker, Lair _defenders)
        {
            return true;
        }

        public static bool Battle(Town _attacker, Lair _defenders)
        {
            return true;
        }

        public static bool Fight(List<Army> attackers, List<Army> defenders)
        {
            int round = 1;
            while (attackers.Where(x => x.Active).Count() > 0 && defenders.Where(x => x.Active).Count() > 0)
            {
                // Both lists are snapshots taken before any attacks in the round. A defender
                // struck down by the attackers still strikes back that round, and a unit already
                // at zero hp can still be chosen as a target. The attackers strike first in each
                // round.
                var attackersArmies = attackers.Where(x => x.Active).ToList();
                var defendersArmies = defenders.Where(x => x.Active).ToList();

                foreach (var item in attackersArmies)
                {
                    var target = utility.ChooseOne(defendersArmies.ToList());
                    item.Attack(target);
                }
                foreach (var item in defendersArmies)
                {
                    var target = utility.ChooseOne(attackersArmies.ToList());
                    item.Attack(target);
                }
                round++;
            }

            // An empty attackers list returns false without fighting. An empty defenders list with
            // active attackers returns true.
            if (attackers.Where(x => x.Active).Count() == 0)
            {
                return false; //they lost
            }

            return true;
        }

        #region SaveSystem
        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass returns its existing id, so a unit reached
            // through several references is written only once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // The town is saved first so its id can be stored; 0 is written when there is no town.
            row.townID = town?.CreateDataRow()??0;
            row.attack = attack;
            row.defense = defense;
            row.size = size;
            row.name = name;
            row.type = type;
            row.hp = hp;
            row.maxhp = maxhp;
            row.consumption = consumption;
            row.recruitmentCost = recruitmentCost;
            row.routed = routed;
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dataRow = row as DataRow;
            // Extract leaves town unset, so this second step looks the town up by its saved id; if
            // the object found is not a Town, town ends up null.
            town = GameSaveSystem.GetById(dataRow.townID) as Town;
        }

        public class DataRow : BaseDataRow 
        {
            public ulong townID;
            public int attack;
            public int defense;
            public int size;
            public string name;
            public string type;
            public int hp;
            public int maxhp;
            public float consumption;
            public int recruitmentCost;
            public bool routed;


            public DataRow() : base()
            {
                // Each row takes a new id and records its nested type name, Archmage.Army+DataRow,
                // as rowType.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new Army() { attack = attack, defense = defense, size = size, name = name, type = type, hp = hp, maxhp = maxhp, consumption = consumption, recruitmentCost = recruitmentCost, routed = routed };
            }
        }
        #endregion SaveSystem
    }
}
