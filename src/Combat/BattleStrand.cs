/*
 * Keeps one ordered list of battle records with BattleTag markers interleaved; each record is
 * stamped with the latest tag at the moment it is recorded.
 */
namespace Archmage.Combat
{

using System;
using System.Collections.Generic;
using System.Linq;

    public class BattleStrand
    {
        public List<BattleRecord> battleRecords = new List<BattleRecord>();
        public void Record(BattleRecord battleRecord)
        {
            battleRecords.Add(battleRecord);
            battleRecord.tag = GetMostRecentTag();
        }

        public void RecordTag(string tag)
        {
            // A tag equal to the current one is ignored, so identical tags are never stored back
            // to back.
            if (tag == GetMostRecentTag())
            {
                return;
            }

            battleRecords.Add(new BattleTag { tag = tag });
        }

        /// <summary>
        /// Reverting appends a copy of the previous tag rather than removing anything: tags A then
        /// B, then a revert, gives A, B, A with A now current; with fewer than two tags it appends
        /// an empty tag.
        /// </summary>
        public void RevertToPreviousTag()
        {
            var tag = GetSecondToMostRecentTag();
            battleRecords.Add(new BattleTag { tag = tag });
        }

        public string GetMostRecentTag()
        {
            // Returns the empty string when no tag has been recorded yet.
            return battleRecords.OfType<BattleTag>().LastOrDefault()?.tag ?? "";
        }

        public string GetSecondToMostRecentTag()
        {
            return battleRecords.OfType<BattleTag>().Reverse().Skip(1).Take(1).FirstOrDefault()?.tag ?? "";
        }
    }
}
