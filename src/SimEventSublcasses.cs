/*
 * Defines town-specific events that act on the entity through OnProcess when it is a Town, and
 * otherwise do nothing. The raid and sighting events also limit applicability to towns that have a
 * monster lair within 10 hexes. Fire, raid and sighting write a quick summary during OnProcess;
 * that creates the historical record if needed, so the base Process then records and reports the
 * event. Each class repeats the base save pattern with its own nested DataRow, whose Extract
 * rebuilds that event type.
 */
namespace Archmage
{
    using System.Linq;
    using Defiance;
    using Defiance.ObjectDataAccess;
    using Defiance.SaveSystem;

    public class TownEventDestruction : SimEvent
    {
        /// <summary>
        /// Any entity that is not a Town is ignored and nothing happens.
        /// </summary>
        public override void OnProcess(ISimulatable entity, WorldDate date)
        {
            if (entity is Town town)
            {
                town.DestroyTown();
            }
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            // Writes this class's own row type, so loading rebuilds a TownEventDestruction rather
            // than a plain SimEvent.
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var tEvent = new TownEventDestruction();
                SetBaseSimEvent(tEvent);
                return tEvent;
            }
        }
    }

    public class TownEventFire : SimEvent
    {
        public override void OnProcess(ISimulatable entity, WorldDate date)
        {
            base.OnProcess(entity, date);
            if (!(entity is Town town))
            {
                return;
            }

            // Buildings already turned into Rubble are left out, so only standing buildings can
            // burn. The null check below covers a town whose buildings are all rubble.
            var building = town.Buildings.Where(x => x is not Rubble).ToList().ChooseOne();
            if (building == null)
            {
                return;
            }

            global::Defiance.DLogger.Log("Building destroyed in town " + town.name + " from a TownEventFire");
            // The summary is written while the building still exists, so its name and the date
            // phrase end up on the event's record.
            this.AddQuickSummary("The " + building.name + " caught fire and burnt down in " + date.GetPartOfTheMonth() +
                                 ".");
            building.Destroy();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var tEvent = new TownEventFire();
                SetBaseSimEvent(tEvent);
                return tEvent;
            }
        }
    }

    public class TownEventMonsterRaid : SimEvent
    {
        [DesignAttribute]
        private int minPopulationPercent = 10;

        [DesignAttribute]
        private int maxPopulationPercent = 30;

        /// <summary>
        /// Applicable only to towns with a closest lair fewer than 10 hexes away; a distance of
        /// exactly 10 fails.
        /// </summary>
        public override bool IsApplicableInternal(ISimulatable entity)
        {
            if (entity is not Town town)
            {
                return false;
            }

            var lair = Game.Instance.world.GetClosestLair(town);
            return lair != null && town != null && Game.Instance.world.DistanceInHexs(town, lair) < 10;
        }

        /// <summary>
        /// Precondition: this should only be processed for a town that passed IsApplicableInternal,
        /// because the lair is looked up again and used without a null check.
        /// </summary>
        public override void OnProcess(ISimulatable entity, WorldDate date)
        {
            base.OnProcess(entity, date);
            if (!(entity is Town town))
            {
                return;
            }

            var lair = Game.Instance.world.GetClosestLair(town);
            var floatyText = "Attacked by " + lair.race.namePlural + " in " + date.GetPartOfTheMonth() + ".";
            this.AddQuickSummary(floatyText);
            // The loss is the current population times a random 10–30 percent, truncated toward
            // zero by the int cast. If the percent value is 0.2, a town of 200 loses 40, and a
            // town of 4 at the same roll loses 0.
            var lossAmount = (int)(town.currentPopulation * utility.RandomRange(this.minPopulationPercent, this.maxPopulationPercent).ToPercent());
            // The loss is labelled with the race name capitalized plus " Attack".
            town.LosePopulation(lossAmount, date, lair.race.name.Capitalize() + " Attack", true);
            // The raid also adds one d6 roll to unrest, on top of the population loss.
            town.unrest += utility.d6();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var tEvent = new TownEventMonsterRaid();
                SetBaseSimEvent(tEvent);
                return tEvent;
            }
        }
    }

    public class TownEventMonsterSightings : SimEvent
    {
        /// <summary>
        /// Uses the same lair check as TownEventMonsterRaid: a town with a lair fewer than 10 hexes
        /// away.
        /// </summary>
        public override bool IsApplicableInternal(ISimulatable entity)
        {
            if (entity is not Town town)
            {
                return false;
            }

            var lair = Game.Instance.world.GetClosestLair(town);
            return lair != null && town != null && Game.Instance.world.DistanceInHexs(town, lair) < 10;
        }

        public override void OnProcess(ISimulatable entity, WorldDate date)
        {
            base.OnProcess(entity, date);
            if (entity is not Town town)
            {
                return;
            }

            var lair = Game.Instance.world.GetClosestLair(town);
            // Picks one of the town's NPCs as the witness and dereferences it directly, so the
            // town is expected to have at least one NPC.
            var floatyText = town.npcs.ChooseOne().FullName.Capitalize() + " spotted " + lair.race.namePlural +
                             " not too far from the town.";
            this.AddQuickSummary(floatyText);
            // A sighting adds one d3 roll to unrest, while a raid adds a d6.
            town.unrest += utility.d3();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseSimEventRow(this);
            return row.id;
        }

        public class DataRow : SimEventDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Rebuilds the sighting event type with the base fields copied from the row.
                var tEvent = new TownEventMonsterSightings();
                SetBaseSimEvent(tEvent);
                return tEvent;
            }
        }
    }
}
