/*
 * A protection effect bound to one location. Spell damage is scaled by school before the base
 * barrier takes it, and elapsed time is multiplied in heat and divided in cold by the location's
 * temperature before it counts toward expiry. The location is saved as a row id and restored in
 * FillReference.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class MapEffectIceWall : MapEffectProtection
    {
        protected Location mapHex;

        [ForSerializationOnly]
        public MapEffectIceWall()
        {
        }

        public MapEffectIceWall(float duration, float militaryBoost, Location mapHex) : base(duration, militaryBoost)
        {
            this.mapHex = mapHex;
        }

        public override float DamageBarrier(float damage, Spell spell = default)
        {
            // With no spell the damage passes unchanged; Arcane is multiplied and Ice divided by
            // mapEffectProtectionModifier, and other schools are untouched.
            if (spell != null)
            {
                if (spell.school == School.Arcane)
                {
                    damage *= Constants.mapEffectProtectionModifier;
                }
                else if (spell.school == School.Ice)
                {
                    damage /= Constants.mapEffectProtectionModifier;
                }
            }

            return base.DamageBarrier(damage, spell);
        }

        public override void OnPassTime(WorldDateDifference time)
        {
            // Needs mapHex set; after loading it comes from FillReference.
            var temp = mapHex.GetAdjustedTemperature();
            // Extreme thresholds are tested before the milder ones, so extreme heat or cold gets
            // the squared factor; with a factor of 2, extreme heat counts time four times over and
            // ordinary cold halves it.
            if (temp >= Constants.weatherExtremeHeat)
            {
                time = time.Multiply(Constants.iceWallTemperatureEffect * Constants.iceWallTemperatureEffect);
            }
            else if (temp >= Constants.weatherHot)
            {
                time = time.Multiply(Constants.iceWallTemperatureEffect);
            }
            else if (temp <= Constants.weatherExtremeCold)
            {
                time = time.Divide(Constants.iceWallTemperatureEffect * Constants.iceWallTemperatureEffect);
            }
            else if (temp <= Constants.weatherCold)
            {
                time = time.Divide(Constants.iceWallTemperatureEffect);
            }

            base.OnPassTime(time);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var r = new DataRow();
            GameSaveSystem.SaveRow(r, this);

            r.SetMapEffectRow(this);
            // A missing location is stored as id 0.
            r.mapHex = this.mapHex?.CreateDataRow() ?? 0;

            return r.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            // Expects this class's DataRow; any other row type makes r null.
            var r = row as DataRow;

            this.mapHex = GameSaveSystem.GetById(r.mapHex) as Location;
        }

        public class DataRow : MapEffectProtectionDataRow
        {
            public ulong mapHex;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow) + "";
            }

            /// <summary>
            /// mapHex is left unset here and resolved later in FillReference from the stored id.
            /// </summary>
            public override ISaveable Extract()
            {
                var item = new MapEffectIceWall();
                SetMapEffect(item);

                return item;
            }
        }
    }
}
