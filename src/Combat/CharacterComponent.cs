/*
 * Links a battle object to its Character; disposing unhooks the character through
 * BattleObjectManager and drops the reference.
 */
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.Combat
{
    public class CharacterComponent : BattleObjectComponent
    {
        public Character character;

        public CharacterComponent(Character character)
        {
            this.character = character;
        }

        public override void Dispose()
        {
            BattleObjectManager.UnhookCharacterFromBattleObject(character);
            character = null;
        }
    }
}
