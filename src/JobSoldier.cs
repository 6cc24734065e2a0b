/*
 * Defines the basic soldier job and its saved row. At the start of each work day the town's single
 * gate-duty slot goes to the first soldier that finds it empty. Every other soldier instead picks
 * an unsafe hex, or an adjacent hex when the town has none. JobSoldierDataRow adds workingTheGate
 * to the base job fields. Subclasses such as the guard captain reuse this row and replace only
 * Extract.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobSoldier : Job
    {
        /// <summary>
        /// This flag is saved and restored by JobSoldierDataRow. SetupWorkDay does not change it.
        /// </summary>
        public bool workingTheGate = false;

        public JobSoldier() : base("Soldier")
        {

        }

        /// <summary>
        /// Lets subclasses run soldier logic under their own identifier; the guard captain passes
        /// "SoldierCaptain".
        /// </summary>
        public JobSoldier(string identifier) : base(identifier)
        {
            
        }
        
        /// <summary>
        /// Gate duty is one slot shared by the town and held on workplace.town. The first soldier
        /// whose work day starts while it is null claims it and keeps it on later days.
        /// </summary>
        protected override void SetupWorkDay()
        {
            var ch = Character;
            
            if (workplace.town.guardOnGateDuty == null)
                workplace.town.guardOnGateDuty = ch;

            if (workplace.town.guardOnGateDuty == ch)
            {
                _ = workplace.town;
            }
            else
            {
                // Unsafe hexes come first. A random adjacent hex is used only when the town's
                // unsafe list is empty.
                if (workplace.town.unsafeHexes.Count > 0)
                {
                    var rHex = workplace.town.unsafeHexes.ChooseOne();

                    return;
                    
                }
                else
                {
                    var hex = workplace.town.GetAdjacentHexes().ChooseOne();
                    
                    return ;
                    
                }
            }
        }

        /// <summary>
        /// Always returns true, so a soldier counts as being at the work site wherever they stand.
        /// </summary>
        protected override bool AtWorkSite()
        {
            return true;
        }

        /// <summary>
        /// With firstPerson true the pool holds nine phrases (five personal and four shared); with
        /// false it holds six (two patrol phrases and four shared). The chosen phrase gets "is " in
        /// front only in the first case.
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> possibilities = new List<string>();

            if (firstPerson == true)
            {
                possibilities.Add("adjusting a buckle");
                // The adverb is chosen each time the list is built, so the same phrase can read
                // differently from call to call.
                possibilities.Add($"{Defiance.utility.Choose("rythmically", "intensely", "lazily", "distractedly")} sharpening {Character.PronounPossessive} weapon");
                possibilities.Add("staring off in the distance");
                possibilities.Add("standing at attention");
                possibilities.Add("fidgetting with a knife");
                
            }
            else
            {
                possibilities.Add("patrolling the area");
                possibilities.Add("looking for tracks");
            }
            possibilities.Add("lost in thought");
            possibilities.Add("whistling a popular tune");
            possibilities.Add("idlily flipping a dagger");
            possibilities.Add("scanning the area for trouble");

            
            string activity = "";
            if(firstPerson)
                activity += "is ";
            return activity + possibilities.ChooseOne();
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>()
            {
                WeaponType.Crossbow, WeaponType.Bow,
                WeaponType.Axe, WeaponType.Polearm,
                WeaponType.Sword1H, WeaponType.Sword2H
            };
        }
        
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) 
                return GameSaveSystem.visitedObjects[this];

            var row = new JobSoldierDataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }
        
        /// <summary>
        /// The soldier row, which subclass rows such as the guard captain's derive from so they
        /// inherit the gate flag handling.
        /// </summary>
        public class JobSoldierDataRow : JobDataRow
        {
            public bool workingTheGate;
            
            public JobSoldierDataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(JobSoldierDataRow).ToString();
            }
            
            public override ISaveable Extract()
            {
                var jobSoldier = new JobSoldier();

                SetBaseJob(jobSoldier);
                
                return jobSoldier;
            }

            /// <summary>
            /// The base fields are restored first, then the flag. The cast expects a JobSoldier or
            /// a subclass of it.
            /// </summary>
            public override void SetBaseJob(Job job)
            {
                base.SetBaseJob(job);

                (job as JobSoldier).workingTheGate = workingTheGate;
            }
            
            /// <summary>
            /// Copies the base job fields and then the gate flag from the live job into this row.
            /// </summary>
            public override void SetBaseJobRow(Job job)
            {
                base.SetBaseJobRow(job);
                
                var ch = job as JobSoldier;

                workingTheGate = ch.workingTheGate;
            }
        }
            
    }
}
