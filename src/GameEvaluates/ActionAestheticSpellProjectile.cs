/*
 * Script action that plays a spell projectile effect, named by a prefab string, between two world
 * positions. The prefab, start and end are read from slots 0 to 2 in contract order and passed to
 * SpellEffectProjectile.Play.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;
using Archmage.VFX;
namespace Archmage.GameEvaluates
{
    public class ActionAestheticSpellProjectile : ActionBase
    {
        public ActionAestheticSpellProjectile()
        {
            contract.label = "Aesthetic - Fire Spell Projectile";
            contract.description = "Fire a spell projectile from one position to a target position.";

            contract.AddText("Fire ");
            contract.AddRequirement<string>("Projectile Prefab");
            contract.AddText(" from ");
            contract.AddRequirement<Vector3>("Starting Position");
            contract.AddText(" to ");
            contract.AddRequirement<Vector3>("Ending Position");
            contract.AddText(".");
        }
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var prefab = await Extract<string>(args, 0, triggerContext);
            var origin = await Extract<Vector3>(args, 1, triggerContext);
            var target = await Extract<Vector3>(args, 2, triggerContext);

            // Because Play is awaited, this action, and so anything the caller awaits after it,
            // finishes only when the returned task completes.
            await SpellEffectProjectile.Play(prefab, origin, target);
        }

        public override string GetTypeName()
        {
            return "AestheticSpellProjectile";
        }
    }
}
