/*
 * Battle graphic for a companion. Create instantiates the Combat/GraphicCompanion prefab under the
 * given parent and awaits Initialize before handing the instance back.
 */
using Archmage.GameSaveSystems;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat.UI
{
    public class GraphicCompanion : GraphicBattleObject
    {
        /// <summary>
        /// Stores the battle object on the shared battleObject field before any other work in this
        /// method.
        /// </summary>
        public override Task ConnectToBattleObjectInternal(BattleObject battleObject)
        {
            this.battleObject = battleObject;
            throw new NotImplementedException();
        }

        protected override async Task MoveInternal(GridSpot target, string movementType)
        {
            throw new NotImplementedException();
        }

        public override async Task TakeDamage(Damage damage)
        {
            throw new NotImplementedException();
        }

        protected override void MakeSeeThroughInternal()
        {
            throw new NotImplementedException();
        }

        protected override void StopSeeThroughInternal()
        {
            throw new NotImplementedException();
        }

        private async Task Initialize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Callers receive the instance only after the awaited Initialize has finished, so nothing
        /// sees a half-built graphic.
        /// </summary>
        public static async Task<GraphicCompanion> Create(Transform parentTransform)
        {
            GraphicCompanion instance = ResourceLoader.GetPrefabInstance<GraphicCompanion>(parentTransform, "Combat/GraphicCompanion");
            await instance.Initialize();
            return instance;
        }
    }
}
