/*
 * Converts a Character to its BattleObject by looking it up with
 * BattleObjectManager.GetByCharacter, after a direct cast of the input to Character.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class CharacterToBattleObject : TypeConverter
    {
        public CharacterToBattleObject() : base()
        {
            typeIn = typeof(Character);
            typeOut = typeof(BattleObject);
        }
        public override object Convert(object input)
        {
            return BattleObjectManager.GetByCharacter((Character)input);
        }
    }
}
