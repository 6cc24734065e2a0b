/*
 * Defines the theatre director as an actor job with its own list of idle phrases. CreateDataRow
 * saves it through a nested DataRow that derives from the actor row, so the actor fields are saved
 * and restored too; Extract rebuilds a director from that row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{

    public class JobTheatreDirector : JobActor
    {

        public JobTheatreDirector() : base("TheatreDirector")
        {

        }
        
        public override string GetWorkActivity(bool firstPerson = true)
        {

            // "sketching" appears twice among the eight entries, so it is chosen with odds of two
            // in eight, while each other phrase has one in eight.
            var possibilities = new List<string>()
            {
                "muttering to themself",
                "sketching",
                "mixing paint",
                "sculpting",
                "checking the light",
                "studying a plant",
                "observing a model",
                "sketching"
            };

            string activity = "";
            if(firstPerson)
                activity += "is ";
            return activity + possibilities.ChooseOne();
        }

        /// <summary>
        /// Returns the id from the earlier visit if there was one, so one director gives one row
        /// per save.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) 
                return GameSaveSystem.visitedObjects[this];

            DataRow row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }
        
        public class DataRow : JobActorDataRow
        {
            public override ISaveable Extract()
            {
                var jobTheatreDirector = new JobTheatreDirector();

                SetBaseJob(jobTheatreDirector);
                
                return jobTheatreDirector;
            }
            
            /// <summary>
            /// rowType becomes "Archmage.JobTheatreDirector+DataRow".
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();

                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
    
}
