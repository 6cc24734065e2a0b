/*
 * Raises the player's maximum stamina by a fixed amount for one in-game week and takes that amount
 * back when the buff expires. It saves and restores itself through a nested data row. The
 * constructor sets the display and type fields, then calls Init to set the expiration. StartEffect
 * adds staminaBoost and ExpireInternal subtracts the same value, so the two must stay paired or
 * maxStamina drifts by the difference.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class BuffSailingInspiration : Buff
    {
        [SaveSystem.DesignAttribute] private float staminaBoost = 10f;

        public BuffSailingInspiration()
        {
            name = "Sailing Inspiration";
            icon = "fist";
            durationType = DurationType.Time;
            buffType = BuffType.Wellbeing;
            Init();
        }

        protected override void Init()
        {
            SetExpiration(WorldDate.hoursPerWeek);
        }

        public override void StartEffect()
        {
            Game.Instance.player.maxStamina += staminaBoost;
            // Writing Stamina back to itself sends the current value through the Stamina setter
            // once more, now with the raised maxStamina in place.
            Game.Instance.player.Stamina = Game.Instance.player.Stamina;
        }

        protected override void ExpireInternal()
        {
            Game.Instance.player.maxStamina -= staminaBoost;
            Game.Instance.player.Stamina = Game.Instance.player.Stamina;
        }

        public override string GetAdditionalDescription()
        {
            return string.Format("\n{0} Stamina", Tag.PlusMinus(staminaBoost, false));
        }

        public override ulong CreateDataRow()
        {
            // A buff already written during this save pass returns the id of its existing row, so
            // an object reached twice is stored once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            BuffSailingInspiration.DataRow dataRow = new BuffSailingInspiration.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BuffSailingInspiration.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                // The restored buff is built through the public constructor, so name, icon and a
                // fresh one-week expiration are all set before SetBaseBuff applies the saved base
                // fields.
                BuffSailingInspiration sailingInspiration = new BuffSailingInspiration();
                this.SetBaseBuff(sailingInspiration);
                return sailingInspiration;
            }
        }
    }
}
