using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class MaxHPStat : StatData
    {
        /// <summary>
        /// This uses a different name and display name to prevent confusion with the piece in HealthComponentData and HealthComponent that sets this initial value.
        /// </summary>
        public override string GetName()
        {
            return "MaxHPStat";
        }

        public override string GetDisplayName()
        {
            return "Max HP";
        }

        public MaxHPStat()
        {
            stat = Stat.MaxHP;
            showInCoreTab = false;
        }

        /// <summary>
        /// The starting value comes from the object's health data, evaluated in the given context.
        /// </summary>
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context)
        {
            HealthComponent health = battleObject.Get<HealthComponent>();
            // Objects without health start at 0 max HP instead of failing.
            if (health == null)
            {
                return 0;
            }

            return health.data.maxHP.Get<int>(context);
        }
    }
}
