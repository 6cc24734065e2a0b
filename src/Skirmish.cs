/*
 * A skirmish is a short-lived child location that pulls every patrol and non-player character at a
 * hex into a fight lasting a few hours. The constructor schedules it and registers it as cullable.
 * When the game processes it, or the player walks in, AutoResolve picks one patrol at random as
 * victor, kills the others, settles the characters and sends the victor home. Cleanup undoes the
 * scheduling and registration, and culling runs Cleanup directly. The serialization constructor
 * skips all of the public constructor's side effects.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Archmage
{
    public class Skirmish : Location, Schedulable, ISaveable, ICullable
    {
        public WorldDate duedate;
        public int duration;
        public List<Patrol> patrols = new List<Patrol>();
        public List<Character> npcs = new List<Character>();
        public readonly string icon = "skirmish";
        public bool hasBeenEncountered = false;
        public Patrol victor;

        /// <summary>
        /// Maps the traveler-facing location onto ParentLocation, so moving one moves the other.
        /// </summary>
        public Location currentLocation
        {
            get
            {
                return ParentLocation;
            }
            set
            {
                ParentLocation = value;
            }
        }

        [ForSerializationOnly]
        private Skirmish()
        {

        }

        public Skirmish(Location parent)
        {
            name = "Skirmish";
            // Duration comes from RandomRange(3, 7) in hours, and the due date is set that many
            // hours after now.
            duration = Defiance.utility.RandomRange(3, 7);
            duedate = Game.Instance.Now;
            duedate.AddHours(duration);
            Game.Instance.ScheduleEvent(this);
            Game.Instance.cullables.Add(this);

            patrols.Clear();

            // Iterates a copy because each entering patrol leaves its current location.
            foreach (Patrol p in parent.patrolsHere.ToList())
            {
                EnterFray(p);
            }

            npcs = new List<Character>();

            // The player is skipped here; the player joins only through EnterFrayPlayer, which
            // resolves the fight at once.
            foreach (Character c in parent.GetAllPeopleHere())
            {
                if (c is Player)
                {
                    continue;
                }

                EnterFray(c);
            }

            ParentLocation = parent;

            // Make sure player has knowledge of this event
            DiscoverChildLocation();
        }

        /// <summary>
        /// The patrol leaves its old location, is placed in the skirmish itself and is kept busy
        /// for the full duration.
        /// </summary>
        public void EnterFrayPatrol(Patrol p)
        {
            patrols.Add(p);

            if (p.currentLocation != null)
            {
                p.currentLocation.Leave(p);
            }

            p.currentLocation = this;

            p.traveler.InterruptTask(new TaskBusy(duration));
        }

        public void EnterFrayCharacter(Character npc)
        {
            npcs.Add(npc);

            npc.Visit(this);

            // Characters are kept busy for the whole hours left until the due date, with the
            // fraction cut off; for a character joining during construction this equals duration.
            int hours = (int)(duedate - Game.Instance.Now).InPartialHours;
            npc.traveler.InterruptTask(new TaskBusy(hours));
        }

        /// <summary>
        /// The player never joins the melee: the skirmish resolves at once, and the player then
        /// faces only the victor, if there is one.
        /// </summary>
        public void EnterFrayPlayer(Player player)
        {
            AutoResolve();
            if (victor != null)
            {
                Game.Instance.RunEncounter(new EncounterPatrol(victor));
            }
        }

        /// <summary>
        /// Player is tested before Character because a Player is also a Character, so the other
        /// order would treat the player as an NPC. Travelers of any other type are ignored.
        /// </summary>
        public void EnterFray(ITraveler traveler)
        {
            Player player = traveler as Player;
            if (player != null)
            {
                EnterFrayPlayer(player);
                return;
            }

            Patrol patrol = traveler as Patrol;
            if (patrol != null)
            {
                EnterFrayPatrol(patrol);
                return;
            }

            Character npc = traveler as Character;
            if (npc != null)
            {
                EnterFrayCharacter(npc);
                return;
            }
        }

        public bool IsReady() {
            return Game.Instance.Now >= duedate;
        }

        public void OnProcessed()
        {
            AutoResolve();
        }

        public void OnCull()
        {
            Cleanup();
        }

        /// <summary>
        /// The victor first travels to the skirmish's parent hex and then queues a trip home, all
        /// before Cleanup clears ParentLocation.
        /// </summary>
        public void AutoResolve()
        {
            ResolveSkirmish();
            if (victor != null)
            {
                victor.traveler.TravelTo(ParentLocation);
                victor.traveler.AddTask(new TravelTo(victor.lair));
            }
            Cleanup();
        }

        private void ResolveNPCs()
        {
            System.Random r = Defiance.utility.random;

            // With a victor, from 0 to npcs.Count of the characters die; without one, none do.
            // The survivors flee to a random neighboring hex of ParentLocation.
            List<Character> shouldDie = victor == null ? new List<Character>() : npcs.ChooseMultiple(r, Defiance.utility.RandomRange(0, npcs.Count));
            List<Character> shouldLive = npcs.Except(shouldDie).ToList();

            foreach (Character death in shouldDie)
            {
                death.Die(Game.Instance.Now, "Killed by " + victor.lair.race.namePlural, ParentLocation, MemoryType.Local);
            }

            foreach (Character living in shouldLive)
            {
                living.traveler.TravelTo(ParentLocation.GetNeighbors().ChooseOne(r));
            }
        }

        /// <summary>
        /// Each losing patrol is killed, which also lowers its own lair's population, and the
        /// victor survives weakened. NPCs are settled last because ResolveNPCs depends on victor.
        /// </summary>
        public void ResolveSkirmish()
        {
            victor = patrols.ChooseOne();

            foreach (Patrol p in patrols)
            {
                if (p != victor)
                {
                    p.Kill();
                }
            }

            if (victor != null)
            {
                victor.isWeakened = true;
            }

            ResolveNPCs();
        }

        public void Cleanup()
        {
            ParentLocation = null;
            Game.Instance.DescheduleEvent(this);
            Game.Instance.cullables.Remove(this);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            SkirmishDataRow dataRow = new SkirmishDataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseLocationRow(this);

            foreach (ISaveable p in patrols)
            {
                dataRow.patrols.Add(p.CreateDataRow());
            }
            foreach (ISaveable npc in npcs)
            {
                dataRow.npcs.Add(npc.CreateDataRow());
            }

            dataRow.duedate = duedate?.CreateDataRow() ?? 0;
            dataRow.victor = victor?.CreateDataRow() ?? 0;
            dataRow.parentLocation = ParentLocation?.CreateDataRow() ?? 0;
            dataRow.duration = duration;
            dataRow.hasBeenEncountered = hasBeenEncountered;

            return dataRow.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            SkirmishDataRow data = row as SkirmishDataRow;

            foreach (ulong id in data.patrols)
            {
                patrols.Add(GameSaveSystem.GetById(id) as Patrol);
            }

            foreach (ulong id in data.npcs)
            {
                npcs.Add(GameSaveSystem.GetById(id) as Character);
            }

            duedate = GameSaveSystem.GetById(data.duedate) as WorldDate;
            victor = GameSaveSystem.GetById(data.victor) as Patrol;
            ParentLocation = GameSaveSystem.GetById(data.parentLocation) as Location;
        }


        public class SkirmishDataRow : Location.DataRow
        {
            public ulong duedate;
            public ulong victor;
            public ulong parentLocation;
            public int duration;
            public bool hasBeenEncountered;

            public List<ulong> patrols = new List<ulong>();
            public List<ulong> npcs = new List<ulong>();

            public SkirmishDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = $"{typeof(SkirmishDataRow)}";
            }

            /// <summary>
            /// The private constructor avoids scheduling, cull registration and gathering during
            /// load; the remaining fields come from SetBaseLocation and FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                Skirmish skirmish = new Skirmish();

                SetBaseLocation(skirmish);

                skirmish.duration = duration;
                skirmish.hasBeenEncountered = hasBeenEncountered;

                return skirmish;
            }
        }
    }
}
