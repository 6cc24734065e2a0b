/*
 * Battle graphic for the player. Create instantiates the Combat/GraphicPlayer prefab, and
 * Initialize connects it to its BattleObject. The graphic only stores that object, and its damage
 * and see-through overrides are empty, so those requests change nothing on screen.
 */
using Defiance;
using Archmage.GameSaveSystems;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat.UI
{
    public class GraphicPlayer : GraphicBattleObject
    {
        public async Task Initialize(BattleObject battleObject)
        {
            await ConnectToBattleObject(battleObject);
        }

        public override async Task ConnectToBattleObjectInternal(BattleObject battleObject)
        {
            this.battleObject = battleObject;
        }

        /// <summary>
        /// Any move request for the player raises NotImplementedException, so player movement must
        /// not be routed here.
        /// </summary>
        protected override async Task MoveInternal(GridSpot target, string movementType)
        {
            throw new NotImplementedException("Player can't move!");
        }

        public override async Task TakeDamage(Damage damage)
        {
        }

        protected override void MakeSeeThroughInternal()
        {
        }

        protected override void StopSeeThroughInternal()
        {
        }

        public static async Task<GraphicPlayer> Create(BattleObject battleObject, Transform parentTransform)
        {
            GraphicPlayer instance = ResourceLoader.GetPrefabInstance<GraphicPlayer>(parentTransform, "Combat/GraphicPlayer");
            await instance.Initialize(battleObject);
            return instance;
        }
    }
}
