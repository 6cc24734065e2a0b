/*
 * Converts a BattleObject to the Character held by its CharacterComponent, fetched with
 * Get<CharacterComponent>(); the direct cast in Convert throws InvalidCastException when the input
 * is not a BattleObject.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage.Combat
{
    public class BattleObjectToCharacter : TypeConverter
    {
        public BattleObjectToCharacter() : base()
        {
            typeIn = typeof(BattleObject);
            typeOut = typeof(Character);
        }
        public override object Convert(object input)
        {
            return ((BattleObject)input).Get<CharacterComponent>().character;
        }
    }
}
