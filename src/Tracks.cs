/*
 * Represents a lair's trail, which the player can spot and then search to learn the lair's
 * direction. Detection difficulty, search difficulty and the trail's wording all come from the
 * player's current distance to the lair. That distance is looked up in a static range table shared
 * by every instance. OnEncountered and OnDetected set flags that IsDetectable and IsSearchable
 * read along with the lair's state, and searched blocks a repeat search. Saving keeps the three
 * flags and the lair's id, which FillReference turns back into the lair.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class Tracks : ISaveable
    {
        public bool encountered;
        public bool detected;
        public bool searched;
        public Lair lair;
        /// <summary>
        /// Read through the lair, so the lair must be set before Race is used.
        /// </summary>
        public Race Race { get { return lair.race; } }
        /// <summary>
        /// One table serves all instances and is built by whichever constructor runs first.
        /// </summary>
        [DesignAttribute]
        static List<TracksRangeData> ranges;

        #region Saving/Loading
        [ForSerializationOnlyAttribute]
        Tracks()
        {
            InitializeRanges();
        }

        public Tracks(Lair l)
        {
            InitializeRanges();
            lair = l;
        }

        void InitializeRanges()
        {
            // Returns early once the table exists, so it is built only once.
            if (ranges != null)
                return;

            // Each entry gives a name, minimum and maximum distance, detection DC, search DC and
            // density wording; a distance past the last entry matches nothing.
            ranges = new List<TracksRangeData>();
            ranges.Add(new TracksRangeData("real close", 0, 1, 2, 5, "Some dense"));
            ranges.Add(new TracksRangeData("nearby", 2, 2, 10, 15, "Many"));
            ranges.Add(new TracksRangeData("distant", 3, 3, 20, 25, "Several"));
            ranges.Add(new TracksRangeData("very distant", 4, 4, 30, 40, "A few"));
            ranges.Add(new TracksRangeData("outskirts", 5, 5, 50, 60, "Some scattered"));
        }
        #endregion

        int GetDistanceToLair()
        {
            return lair.DistanceTo(Game.Instance.player.currentLocation);
        }

        TracksRangeData GetCurrentRange(int distance)
        {
            // Picks the first entry whose bounds bracket the distance, or null when none does.
            return ranges.Where(x => distance.Between(x.minDistanceFromLair, x.maxDistanceFromLair)).FirstOrDefault();
        }

        public static bool ValidLocation(Location location)
        {
            // Tracks may lie only on tiles with no town and no water.
            return location.GetTownAtLocation() == null && !location.IsWaterTile;
        }

        public int GetSearchDC()
        {
            // At a distance no entry covers, for example 7 tiles, this logs an error and returns
            // 99999.
            var distance = GetDistanceToLair();
            var range = GetCurrentRange(distance);
            if (range != null)
                return range.searchDC;

            Debug.LogError($"Couldn't find a defined search DC for tracks {distance} away from the lair.");
            return 99999;
        }

        public float GetDetectionDC()
        {
            // Same lookup as GetSearchDC, but returns the entry's detection DC as a float, with
            // the same 99999 fallback.
            var distance = GetDistanceToLair();
            var range = GetCurrentRange(distance);
            if (range != null)
                return range.detectionDC;

            Debug.LogError($"Couldn't find a defined detection DC for tracks {distance} away from the lair.");
            return 99999;
        }

        public string GetDensity()
        {
            // Density wording used at the start of the sentence built by GetSearchNotification; it
            // is empty when no entry matches.
            var distance = GetDistanceToLair();
            var range = GetCurrentRange(distance);
            if (range != null)
                return range.density;

            Debug.LogError($"Couldn't find a defined density description for tracks {distance} away from the lair.");
            return "";
        }

        public string GetSearchNotification()
        {
            var direction = Game.Instance.player.currentLocation.DirectionTo(lair);
            var distance = GetDistanceToLair();
            var density = GetDensity();

            var addendum = "";
            // Within one tile of the lair, a second line is added saying the lair is close.
            if (distance <= 1)
                addendum = "\nThey can't be too far away.";
            return $"{density} {lair.race.name} tracks lead off to the {direction}.{addendum}";
        }

        public bool LeadsToDestroyedLair()
        {
            // A lair without a dungeon is treated the same as a destroyed one.
            return lair.destroyed || lair.dungeon == null;
        }

        public bool IsDetectable()
        {
            // Tracks already encountered, or leading to a destroyed or already known lair, cannot
            // be detected; the destroyed check runs before dungeon.known is read, so a null
            // dungeon is never dereferenced there.
            if (encountered)
                return false;

            if (LeadsToDestroyedLair())
                return false;

            if (lair.dungeon.known)
                return false;

            return true;
        }

        public bool IsSearchable()
        {
            // Checked separately from LeadsToDestroyedLair so that a standing lair's null dungeon
            // gets logged, not just rejected; a destroyed lair's dungeon is cleared on purpose.
            if (lair.dungeon == null && !lair.destroyed)
            {
                DLogger.Error(848, "Tracks not searchable because dungeon is null", ErrorSeverity.High);
                return false;
            }

            if (LeadsToDestroyedLair())
                return false;

            if (lair.dungeon.known)
                return false;

            // Searching also requires an earlier detection and no earlier search.
            return detected && !searched;
        }

        public bool IsNewSetOfTracks()
        {
            // Tracks are new unless they belong to the same lair as the player's most recently
            // searched tracks, and with no earlier search they are always new.
            var player = Game.Instance.player;
            if (player.mostRecentTracksSearched == null)
                return true;

            return lair != player.mostRecentTracksSearched.lair;
        }

        public SkillTestResult PerformDetectionSkillCheck()
        {
            return Game.Instance.player.SkillCheck(Stat.Survival, GetDetectionDC(), 0, true);
        }

        public void OnDetected()
        {
            detected = true;
        }

        public void OnEncountered()
        {
            encountered = true;
        }

        public string GetMenuName()
        {
            // The race name appears only once the lair's tracks have been identified; the prefix
            // depends on IsNewSetOfTracks.
            if (lair.tracksHaveBeenIdentified)
            {
                if (IsNewSetOfTracks())
                    return "Unidentified " + lair.race.name + " tracks";
                else
                    return "More " + lair.race.name + " tracks";
            }
            else
            {
                if (IsNewSetOfTracks())
                    return "Unidentified tracks";
                else
                    return "More tracks";
            }
        }

        public string GetTooltip()
        {
            string st = Tag.Title("Search Tracks");
            st += "\nAttempt to discover the origin of the tracks. The more dense the tracks the easier to surmise their origin.";
            if (!IsNewSetOfTracks())
                st += "\nThese tracks appear to be similar to those you've searched recently.";
            // The DC shown depends on the player's current distance to the lair.
            st += $"\n<style=skill>{Stat.Survival} Skill: {GetSearchDC()}</style>";
            st += "\n<style=success>Success:</style> Discover in which direction the lair is.";
            st += "\n<style=fail>Failure:</style> Nothing. Tracks may only be searched once.";

            if (!Game.Instance.Now.IsSunUp())
                st += $"\n\t'Cover of Darkness' {Tag.GoodBadNumber(-StatsModifier.CoverOfDarkness)}.";

            // A racial line is added only when the race has a lore stat and the player's value for
            // it is non-zero.
            if (lair.race.loreType != null)
            {
                var bonus = Game.Instance.player.GetTotalStatValue(lair.race.loreType.Value);
                if (bonus != 0)
                    st += $"\n\t'Racial Bonus' {Tag.GoodBadNumber(bonus)}.";
            }

            return st;
        }

        #region Saving/Loading
        /// <summary>
        /// Stores the flags and the lair's id; the lair object itself is resolved on load by
        /// FillReference.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var dr = new DataRow();
            GameSaveSystem.SaveRow(dr, this);

            dr.LairID = lair?.CreateDataRow() ?? 0;
            dr.encountered = encountered;
            dr.detected = detected;
            dr.searched = searched;

            return dr.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dr = row as DataRow;
            lair = GameSaveSystem.GetById(dr.LairID) as Lair;
        }

        public class DataRow : BaseDataRow
        {
            public ulong LairID;
            public bool encountered;
            public bool detected;
            public bool searched;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The private constructor also ensures the range table exists; lair stays null
                // until FillReference.
                var t = new Tracks();
                t.encountered = encountered;
                t.detected = detected;
                t.searched = searched;

                return t;
            }
        }
        #endregion
    }

    /// <summary>
    /// One band of distance from a lair, with the difficulty values and the wording for that band.
    /// </summary>
    public class TracksRangeData
    {
        public string name;
        public int minDistanceFromLair;
        public int maxDistanceFromLair;
        public int detectionDC;
        public int searchDC;
        public string density;
        public TracksRangeData(string name, int minDistanceFromLair, int maxDistanceFromLair, int detectionDC, int searchDC, string density)
        {
            this.name = name;
            this.minDistanceFromLair = minDistanceFromLair;
            this.maxDistanceFromLair = maxDistanceFromLair;
            this.detectionDC = detectionDC;
            this.searchDC = searchDC;
            this.density = density;
        }
    }
}
