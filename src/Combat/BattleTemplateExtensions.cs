/*
 * Turns a battle template into a running battle. The family and difficulty come from the template
 * and the terrain from the player's current location, then the spawn is awaited.
 */
using System;
using System.Threading.Tasks;

namespace Archmage.Combat {
    public static class BattleTemplateExtensions {

        public static async Task CreateAndStartBattle(this NewBattleTemplate template) {
            BattleFamily battleFamily = BattleFamily.Create(template.family);
            BattleDifficulty battleDifficulty = BattleDifficulties.GetTemplate(template.difficulty);
            BattleTerrain terrain = BattleTerrain.Create(Game.Instance.player.currentLocation.GetBattleTerrainGuid());

            await Game.Instance.SpawnBattle(battleFamily, battleDifficulty, terrain, null);
        }
    }
}
