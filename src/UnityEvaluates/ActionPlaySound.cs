/*
 * Scripted action that plays a sound by name at a position through SoundManager. Position and
 * blocking are optional; Execute's fallbacks for them are Vector3.zero and false.
 */
using Archmage.DataStructure;

using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    public class ActionPlaySound : ActionBase
    {
        public ActionPlaySound()
        {
            contract.label = "Play a Sound";
            contract.description = "Plays the given sound at an optionally defined location.";
            contract.AddText("Play ");
            contract.AddRequirement<string>("Sound");
            contract.AddText(" at ");
            contract.AddRequirement<Vector3>("Position", -1, -1, supportsDefault: true);
            contract.AddText(" with blocking set to ");
            contract.AddRequirement<bool>("Is Blocking", supportsDefault: true);
            contract.AddText(".");
        }

        public async override Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string sound = await Extract(args, 0, triggerContext, (string)null);
            Vector3 position = await Extract(args, 1, triggerContext, Vector3.zero);
            bool isBlocking = await Extract(args, 2, triggerContext, false);

            // The task from SoundManager is awaited, so this action completes only when that task
            // does. isBlocking is passed through unchanged and decides nothing here.
            await SoundManager.PlayCancellableSound(sound, position, isBlocking);
        }

        public override string GetTypeName() => "PlaySound";
    }
}
