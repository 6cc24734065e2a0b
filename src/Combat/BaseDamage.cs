/*
 * Damage component that always applies and contributes the fixed amount given at construction,
 * ignoring the incoming damage and the context. It reports sort order 0 and the label Base.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class BaseDamage : DamageComponent
    {
        private int amount;

        public BaseDamage(int amount, DamageType type) : base(type)
        {
            this.amount = amount;
        }

        public override bool IsApplicable(Dictionary<DamageType, int> damage, Context context)
        {
            return true;
        }

        public override int CalculateDamageContribution(int damage, Context context)
        {
            return amount;
        }

        public override string GetLabel() => "Base";

        public override int GetSortOrder() => 0;
    }
}
