/*
 * Defines the weaver job. It makes textiles only when there is pasture access, and the amount is
 * scaled by the current season. Produce first checks the textile tag and the pasture, then
 * ProduceForSeason multiplies the requested quantity by that season's design factor and truncates
 * the result. Saving and loading use the nested DataRow with only the base job fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class            JobWeaver : Job
    {
        /// <summary>
        /// Has no initializer, so it stays 0 unless something assigns it, and then winter produces
        /// nothing.
        /// </summary>
        [DesignAttribute]
        float TextilesInWinter;

        [DesignAttribute]
        float TextilesInSpring = 1f;

        [DesignAttribute]
        float TextilesInSummer = .5f;

        [DesignAttribute]
        float TextilesInFall = .1f;

        public JobWeaver() : base("Weaver")
        {

        }

        protected override Item MakeItemFromTag(ItemTag tag)
        {
            if (tag == ItemTag.Textile)
                return new Textiles();

            return base.MakeItemFromTag(tag);
        }

        /// <summary>
        /// Any tag other than Textile, or a workplace with no pasture access, returns an empty list
        /// instead of null.
        /// </summary>
        public override List<Item> Produce(ItemTag tag, int quantity = 1)
        {
            List<Item> items = new List<Item>();

            if (tag != ItemTag.Textile)
                return items;

            Vector2Int v = workplace.Position;
            Location location = Game.Instance.world.locationDictionary[v];
            bool hasAccess = false;
            Location town = Game.Instance.world.GetTown(location.Position);

            // Pasture counts if it is in the town at this location, on the location itself, or on
            // any adjacent hex. The town check runs only when GetTown returned a town.
            if ((town != null && town.HasBuildingAvailable<Pasture>()) ||
                location.HasBuildingAvailable<Pasture>() || location.GetAdjacentHexes().Any((Location adjacent)=>{ return adjacent.HasBuildingAvailable<Pasture>(); }))
                hasAccess = true;
            
            if (!hasAccess)
                return items;

            items = ProduceForSeason(quantity);
                
            return items;
        }

        /// <summary>
        /// The factor is chosen by the season of the game's current time. Any season value not
        /// listed gives a factor of 0.
        /// </summary>
        List<Item> ProduceForSeason(int quantity)
        {
            List<Item> items = new List<Item>();

            Season s = Game.Instance.Now.Season;

            float produceMod;
            switch(s)
            {
                case Season.Spring: produceMod = TextilesInSpring; break;
                case Season.Summer: produceMod = TextilesInSummer; break;
                case Season.Fall: produceMod = TextilesInFall; break;
                case Season.Winter: produceMod = TextilesInWinter; break;
                default:
                    produceMod = 0f;
                    break;
            }

            // The cast truncates: a quantity of 3 gives 3 × 0.5 = 1.5, so one textile in summer,
            // and 3 × 0.1 = 0.3, so none in fall.
            int q = (int)((float)quantity * produceMod);
            for(int i=0; i<q; ++i)
            {
                items.Add(new Textiles());
            }

            return items;
        }

        /// <summary>
        /// Returns one of two phrases at random, with "is " in front only when firstPerson is true.
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> possibilities = new List<string>();

            possibilities.Add("picking up broken glass");
            possibilities.Add("moving a crate of vials");

            string activity = "";
            if (firstPerson)
                activity += "is ";
            return activity + possibilities.ChooseOne();
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() { WeaponType.Staff, WeaponType.Dagger };
        }

        /// <summary>
        /// A weaver already in visitedObjects returns its earlier id, so only one row is written
        /// per object.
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

        public class DataRow : JobDataRow
        {
            public override ISaveable Extract()
            {
                var jobWeaver = new JobWeaver();

                SetBaseJob(jobWeaver);

                return jobWeaver;
            }

            /// <summary>
            /// rowType becomes "Archmage.JobWeaver+DataRow".
            /// </summary>
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();

                rowType = typeof(DataRow).ToString();
            }
        }


    }
}
