/*
 * Gives a town's mayor a job that tracks the town and a threat value per lair, and keeps the
 * holder on the player's superstar list while the job is held. SetupNewJob caches the workplace's
 * town and adds the character; OnQuit removes it. Saving stores the town as a row id and the lair
 * dictionary as two parallel lists of lair ids and values. FillReference rebuilds both from those
 * ids after Extract has made a bare job.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class JobMayor : Job
    {
        public Town town = null;
        /// <summary>
        /// The new modifier hides an inherited lairThreat, so code holding this object through a
        /// Job reference reaches the base member, not this dictionary.
        /// </summary>
        public new Dictionary<Lair, int> lairThreat;

        public JobMayor() : base("Mayor") { }

        public override void SetupNewJob()
        {
            // Requires workplace to be set. The superstar step is skipped when no character holds
            // the job, but OnStartNewTask runs in every case.
            this.town = this.workplace.town;
            if (this.Character != null)
            {
                Game.Instance.player.AddSuperStar(this.Character);
            }
            this.OnStartNewTask();
        }

        public override void OnQuit()
        {
            if (this.Character != null)
            {
                Game.Instance.player.RemoveSuperStar(this.Character);
            }
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            options.Add("reading a book");
            options.Add("scratching something quickly into a log");
            options.Add("writing");
            options.Add("staring across the room");
            options.Add("staring out the window");
            options.Add("double checking sums");
            options.Add("reaching for another book");
            options.Add("comparing notes");
            options.Add("reading a parchment");
            options.Add("reading a letter");
            options.Add("reading a paper");
            options.Add("speaking to an aide");
            options.Add("refilling an inkwell");
            options.Add("fidgeting with a quill");
            options.Add("staring at a page");
            options.Add("staring at a blank page");
            options.Add("chewing on a quill");
            options.Add("focused intently on a letter");
            options.Add("sealing a missive");
            options.Add("looking for something on the table");

            string ret = "";
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() { WeaponType.Sword1H, WeaponType.Sword2H, WeaponType.Crossbow };
        }

        public override string GetJobPerkTooltip(int value) { return value + "% to relationship gains to all in town."; }


        public override string ToString()
        {
            // While the game is loading, returns the bare name without reading Character.
            // Otherwise it appends the character's NameEx in parentheses, giving "JobMayor ()"
            // when there is no character.
            if (ApplicationMaster.isLoading)
                return "JobMayor";
            return "JobMayor (" + (this.Character?.NameEx) + ")";
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseJobRow(this);
            // A missing town, like a missing lair below, is saved as id 0.
            row.town = this.town?.CreateDataRow() ?? 0;
            row.lairThreatKey = new List<ulong>();
            row.lairThreatValue = new List<int>();
            if (this.lairThreat != null)
            {
                // Keys and values are appended in the same order, so index i of both lists
                // describes one pair.
                foreach (var kvp in this.lairThreat)
                {
                    var key = kvp.Key;
                    var value = kvp.Value;
                    row.lairThreatKey.Add(key?.CreateDataRow() ?? 0);
                    row.lairThreatValue.Add((value));
                }
            }

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var dataRow = row as DataRow;
            this.town = GameSaveSystem.GetById(dataRow.town) as Town;
            // The dictionary is always replaced, and stays empty when the row has no keys.
            this.lairThreat = new Dictionary<Lair, int>();
            if (dataRow.lairThreatKey != null)
            {
                for (int i = 0; i < dataRow.lairThreatKey.Count; i++)
                {
                    // The two lists must be the same length. Dictionary.Add throws on a null key,
                    // such as an id that does not resolve to a Lair, and on a lair listed twice.
                    var key = GameSaveSystem.GetById(dataRow.lairThreatKey[i]) as Lair;
                    var value = dataRow.lairThreatValue[i];
                    this.lairThreat.Add(key, value);
                }
            }
        }

        /// <summary>
        /// town holds the town's row id, and the two lists hold lair ids and their values in
        /// matching order. Extract builds only the base job, so these are resolved later in
        /// FillReference.
        /// </summary>
        public class DataRow : JobDataRow
        {
            public ulong town;
            public List<ulong> lairThreatKey;
            public List<int> lairThreatValue;
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                JobMayor job = new JobMayor();
                SetBaseJob(job);
                return job;
            }
        }

    }

}
