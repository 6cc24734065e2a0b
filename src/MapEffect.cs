/*
 * Base for timed map effects: time passed is added in hours until it reaches duration. Subclasses
 * save through rows derived from MapEffectDataRow, whose helpers copy duration and timeActive
 * between effect and row; here CreateDataRow returns 0 and FillReference does nothing.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public abstract class MapEffect : ISaveable
    {
        protected float duration;
        protected float timeActive;

        [ForSerializationOnly]
        public MapEffect()
        {
        }

        public MapEffect(float duration)
        {
            this.duration = duration;
            this.timeActive = 0;
        }

        public virtual void OnPassTime(WorldDateDifference time)
        {
            timeActive += time.InPartialHours;
        }

        public virtual bool IsExpired()
        {
            // Duration 24 after 10 then 14 hours gives 24 and counts as expired; overshooting to
            // 30 makes GetTimeRemaining return -6.
            return timeActive >= duration;
        }

        public float GetTimeRemaining()
        {
            return duration - timeActive;
        }

        public virtual ulong CreateDataRow()
        {
            return default;
        }

        public virtual void FillReference(BaseDataRow row)
        {
        }

        public abstract class MapEffectDataRow : BaseDataRow
        {
            public float duration;
            public float timeActive;

            public virtual void SetMapEffect(MapEffect effect)
            {
                effect.duration = this.duration;
                effect.timeActive = this.timeActive;
            }

            public virtual void SetMapEffectRow(MapEffect effect)
            {
                this.duration = effect.duration;
                this.timeActive = effect.timeActive;
            }
        }
    }
}
