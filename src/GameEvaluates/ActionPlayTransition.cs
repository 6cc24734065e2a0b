/*
 * Script action that plays a named screen transition and runs a nested action while the screen is
 * covered. Execute awaits the transition coming in, then awaits the optional nested ActionEvaluate
 * with the same trigger context, and finally awaits the transition going out.
 */
using Archmage.DataStructure;
using Archmage.UI.Transition;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace Archmage.GameEvaluates
{
    public class ActionPlayTransition : ActionBase
    {
        public ActionPlayTransition()
        {
            contract.label = "Play Transition";
            contract.description = "Plays a transition over the game screen.";

            contract.AddText("Play the transition ");
            contract.AddRequirement<string>("Transition Name");
            contract.AddText(" with the action ");
            contract.AddRequirement<ActionEvaluate>("ActionEvaluate");
            contract.AddText(" once the transition is fully in.");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string transitionName = await Extract<string>(args, 0, triggerContext);
            // The nested action comes back as an ActionEvaluate, with null as the default. If it
            // is null, the transition still plays in and then straight out.
            ActionEvaluate actionEvaluate = await ExtractEvaluate<ActionEvaluate>(args, 1, triggerContext, null);
            var transition = await TransitionManager.StartTransition(transitionName);
            // The finally block makes TransitionOut run even when the nested action throws, so the
            // screen is not left covered.
            try
            {
                if (actionEvaluate != null)
                {
                    await actionEvaluate.Execute(triggerContext);
                }
            }
            finally
            {
                await transition.TransitionOut();
            }
        }

        public override string GetTypeName()
        {
            return "PlayTransition";
        }
    }
}
