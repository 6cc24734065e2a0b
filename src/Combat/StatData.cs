using System.Linq;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// One stat definition, registered once in Stats. The amount adds up what a battle object and
    /// a character each bring to the stat; either may be null.
    /// </summary>
    public abstract class StatData
    {
        /// <summary>
        /// The character stat this definition reads; None for stats that only battle objects have.
        /// </summary>
        public Stat stat = Stat.None;
        public bool showInCoreTab = true;

        public abstract string GetName();
        public abstract string GetDisplayName();

        /// <summary>
        /// The value a battle object starts with before buffs; 0 unless a stat reads it from the
        /// object's data.
        /// </summary>
        protected virtual int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => 0;

        /// <summary>
        /// Battle object part: initial value plus its combat buffs' stat modifiers. Character part:
        /// the total character stat plus the stat adjustments of its active buffs, armor included.
        /// </summary>
        public virtual int GetAmount(BattleObject battleObject, Character character, Context context)
        {
            int amount = 0;

            if (battleObject != null)
            {
                amount += GetBattleObjectInitialValue(battleObject, context);
                amount += battleObject.Get<BuffComponent>()?.CalculateTotalAmountFromBattleObjectStatModifiers(this, context) ?? 0;
            }

            if (character != null)
            {
                if (stat != Stat.None)
                {
                    amount += (int)character.GetTotalStatValue(stat);
                }

                foreach (Buff buff in character.GetUpdateAllActiveBuffs())
                {
                    if (buff.characterStatsAdjustments.TryGetValue(this, out float adjustment))
                    {
                        amount += (int)adjustment;
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// What the player's worn armor adds to this stat.
        /// </summary>
        public int GetPlayerArmorAmount()
        {
            int amount = 0;
            foreach (Armor armor in Game.Instance.player.EquipmentManager.EquipmentList().OfType<Armor>())
            {
                foreach (Buff buff in armor.buffModifiersAppliedWhenEquiped)
                {
                    if (buff.characterStatsAdjustments.TryGetValue(this, out float adjustment))
                    {
                        amount += (int)adjustment;
                    }
                }
            }

            return amount;
        }
    }
}
