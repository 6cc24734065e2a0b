/*
 * Looks up a Character's object with BattleObjectManager.GetByCharacter, the same call
 * CharacterToBattleObject makes, but declares IDamageSource as the output type.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class CharacterToIDamageSource : TypeConverter
    {
        public CharacterToIDamageSource() : base()
        {
            typeIn = typeof(Character);
            typeOut = typeof(IDamageSource);
        }
        public override object Convert(object input)
        {
            return BattleObjectManager.GetByCharacter((Character)input);
        }
    }
}
