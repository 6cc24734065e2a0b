/*
 * A plain timed effect with no behaviour beyond MapEffect; its row holds only duration and active
 * time, copied in by SetMapEffectRow and back out by SetMapEffect.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class MapEffectFog : MapEffect
    {
        [ForSerializationOnly]
        public MapEffectFog()
        {
        }

        public MapEffectFog(float duration) : base(duration)
        {
        }

        public override ulong CreateDataRow()
        {
            // Returns the existing id when this effect was already saved.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var r = new DataRow();
            GameSaveSystem.SaveRow(r, this);

            r.SetMapEffectRow(this);

            return r.id;
        }

        public class DataRow : MapEffectDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow) + "";
            }

            public override ISaveable Extract()
            {
                // Starts from the empty constructor; the row supplies both saved values.
                var item = new MapEffectFog();
                SetMapEffect(item);

                return item;
            }
        }
    }
}
