/*
 * Spreads a fixed amount of unrest over a town across an effect's duration. Each time update adds
 * the share of totalUnrest that matches the hours falling inside the remaining duration. The town
 * is saved as an id. On load it is looked up again in FillReference, after the row's plain values
 * have been copied onto the new effect.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Defiance;
using QFSW.QC;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class MapEffectUnrest : MapEffect
    {
        protected float totalUnrest;
        protected Town town;

        [ForSerializationOnly]
        public MapEffectUnrest()
        {

        }

        public MapEffectUnrest(float duration, float totalUnrest, Town town) : base(duration)
        {
            this.totalUnrest = totalUnrest;
            this.town = town;
        }

        public override void OnPassTime(WorldDateDifference time)
        {
            // Hours past the end of the duration are not counted, so the total added never exceeds
            // totalUnrest. With duration 10, totalUnrest 50 and 8 hours already active, a 5-hour
            // update counts 2 hours, which is 0.2 of the total and adds 10.
            float remainingDuration = duration - timeActive;
            float hoursActiveThisUpdate = Math.Min(time.InPartialHours, remainingDuration);
            float percentOfTotal = hoursActiveThisUpdate / duration;
            town.unrest += totalUnrest * percentOfTotal;
            // Runs after the share is computed, so remainingDuration is read from timeActive
            // before the base call can change it.
            base.OnPassTime(time);
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            MapEffectUnrestDataRow thieveryRow = row as MapEffectUnrestDataRow;
            // The row keeps only the town's id, so the Town reference is rebuilt here by id rather
            // than in SetMapEffect.
            town = GameSaveSystem.GetById(thieveryRow.town) as Town;
        }

        public abstract class MapEffectUnrestDataRow : MapEffectDataRow
        {
            public float totalUnrest;
            public ulong town;

            public override void SetMapEffect(MapEffect effect)
            {
                base.SetMapEffect(effect);
                (effect as MapEffectUnrest).totalUnrest = totalUnrest;
            }

            public override void SetMapEffectRow(MapEffect effect)
            {
                base.SetMapEffectRow(effect);
                MapEffectUnrest mapEffectUnrest = effect as MapEffectUnrest;
                totalUnrest = mapEffectUnrest.totalUnrest;
                // A missing town is written as id 0.
                town = mapEffectUnrest.town?.CreateDataRow() ?? 0;
            }
        }
    }
}
