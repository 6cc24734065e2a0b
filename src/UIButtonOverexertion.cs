/*
 * Provides a button that is enabled only outside battle. A left click queues a forced-choice event
 * card showing the fatal risk for the next exertion level. "Overexert" calls DoOverexertion on the
 * player, and "Cancel" does nothing.
 */
using System;
using System.Collections.Generic;
using Archmage.Combat;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class UIButtonOverexertion : UIButton
    {
        public override string Prefab => "UI/Buttons/OverexertionButton";

        protected override bool IsEnabledInternal()
        {
            if (Game.Instance.sceneSetup == SceneSetup.InsideBattle)
            {
                return false;
            }
            return base.IsEnabledInternal();
        }

        public override bool OnClickedLeft()
        {
            Player.Log($"Player clicks on the overexertion button.");

            var opts = new List<Tuple<string, Action<object>>>();
            opts.Add(new Tuple<string, Action<object>>("Overexert", Confirm));
            opts.Add(new Tuple<string, Action<object>>("Cancel", Cancel));
            // The level passed is exertionLevel + 1, so the card shows the risk of the step about
            // to be taken, not of the current level.
            EventCardManager.QueueEventCard(new EventCardData("Attempt Overexertion?", EventCardManager.SkillImage(Stat.Strength), string.Format("Difficulty: {0}\nRisk of a fatal heart attack.", Game.Instance.player.GetOverexertionDeathChance(Game.Instance.player.exertionLevel+1)), EventCardAction.PlayerActionForceChoice, opts, "")).Wait();

            // The click counts as handled whichever option is chosen, because the choice is
            // carried out by Confirm or Cancel.
            return true;
        }

        void Confirm(object payload)
        {
            Game.Instance.player.DoOverexertion();
        }
        void Cancel(object payload)
        {

        }

        public override string GetTooltip()
        {
            // The tooltip describes a single step of overexertion.
            return Tag.Title("Overexertion") + "\n" + Game.Instance.player.GetOverexertionText(1);
        }
    }
}
