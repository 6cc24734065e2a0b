/*
 * Base gem holding a value, a name, a power and an imbued flag, plus the time needed to infuse it.
 * The nested GemDataRow copies those four fields to and from a save row. Subclasses set the fields
 * in their constructors and override CreateDataRow so that their own row type is written.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Gem : ISaveable
    {
        public int baseValue;
        public string name;
        public int power;
        public bool imbued;

        /// <summary>
        /// Vein sizes are not part of GemDataRow, so a loaded gem gets the defaults 1 and 3.
        /// </summary>
        public int minimumVeinSize = 1;
        public int maximumVeinSize = 3;

        public Gem()
        {
        }

        /// <summary>
        /// An imbued gem needs no time; otherwise the time is power × 3 × WorldDate.hour, e.g.
        /// power 10 gives 30 × WorldDate.hour.
        /// </summary>
        public float GetInfusionTime()
        {
            if (imbued)
            {
                return 0;
            }
            return power * 3 * WorldDate.hour;
        }

        public void Infuse()
        {
            this.imbued = true;
        }

        public virtual ulong CreateDataRow()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            GemDataRow row = new GemDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseGemRow(this);
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            
        }

        public class GemDataRow : BaseDataRow
        {
            public int baseValue;
            public string name;
            public int power;
            public bool imbued;

            public GemDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(GemDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var gem = new Gem();
                SetBaseGem(gem);
                return gem;
            }

            /// <summary>
            /// SetBaseGem and SetBaseGemRow mirror each other field for field; a field added to one
            /// must also be added to the other, or it will not survive a save and load.
            /// </summary>
            protected virtual void SetBaseGem(Gem gem)
            {
                gem.baseValue = this.baseValue;
                gem.name = this.name;
                gem.power = this.power;
                gem.imbued = this.imbued;
            }

            public virtual void SetBaseGemRow(Gem gem)
            {
                this.baseValue = gem.baseValue;
                this.name = gem.name;
                this.power = gem.power;
                this.imbued = gem.imbued;
            }
        }
    }
}
