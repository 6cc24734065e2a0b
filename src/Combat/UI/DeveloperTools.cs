/*
 * Console commands under the "Battle.UI." prefix. One fires an event by id, and the other plays a
 * spell projectile effect from the player's hand to a grid cell.
 */
using Archmage.GameSaveSystems;
using Archmage.VFX;
using QFSW.QC;
using Archmage.DataStructure;
using Archmage.UI;
using UnityEngine;

namespace Archmage.Combat.UI
{
    [CommandPrefix("Battle.UI.")]
    public class DeveloperTools
    {
        [Command]
        [CommandDescription("Runs the given event. Note: will not pass any parameters, so will not work with all given events.")]
        public static async void RunEvent(string id)
        {
            EventBase eventBase = EventManager.GetEvent(id);
            // The event gets a fresh context with no parent, named "Quantum", and a null first
            // argument, so it sees none of the data a normal dispatch would supply.
            Context context = new(context: null, name: "Quantum");
            await eventBase.DispatchEvent(null, context);
        }
        
        [Command]
        public static async void PlaySpellEffectProjectile(string spellVFXName, int targetX = 2, int targetY = 1, float speedMultiplier = 1f)
        {
            // spellVFXName is a path under "VFX/". The target defaults to grid cell (2, 1), which
            // the combat grid controller converts to a world position.
            string vfx = "VFX/" + spellVFXName;
            Vector3Int gridPosition = new Vector3Int(targetX, targetY, 0);
            Vector3 targetLocation = SceneCombat.instance.uiGridController.GetGridWorldPosition(gridPosition);

            Player player = Game.Instance.player;
            Camera camera = Camera.main;
            Vector3 playerHoldLocation = camera.GetCharacterDominantHandPositionFrom(player);
            await SpellEffectProjectile.Play(vfx, playerHoldLocation, targetLocation);
        }
    }
}
