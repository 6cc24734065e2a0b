/*
 * Provides a flee button. It is enabled only while the player's battle object has at least 2 AP,
 * tracked through an AP listener added when each battle starts. A click closes any cast box,
 * disables player actions, checks for an active card and enough AP, then queues a Run or Cancel
 * card. "Run" makes a Run check at difficulty 5 and shows the result on a card. Closing that card
 * calls RunFinal, which re-enables actions, runs away on success, and takes 2 AP either way.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.UI;
using Defiance;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class UIButtonRun : UIButton
    {
        public override string Prefab => "UI/Buttons/Combat Run Button";

        void Awake()
        {
            uiTag = UI.UIElementTag.PlayerAction;
            Archmage.DataStructure.Context context = Game.Instance.player.GetOwnerContext();
            Setup(null, context);
            // The AP listener is attached on each BattleStarted, since each battle has its own
            // player object. The subscription is removed after a successful flee.
            SceneCombat.instance.BattleStarted += SetupBattleListeners;
        }

        void SetupBattleListeners()
        {
            SceneCombat.battle.Player.OnAPChanged += UpdateInteractability;
        }

        public void UpdateInteractability(PayloadNumberData payload)
        {
            if (!Game.IsInCombat)
            {
                return;
            }

            // For example, 1 AP disables the button and 2 AP enables it, matching the cost charged
            // in RunFinal.
            if (SceneCombat.battle.Player.ap >= 2)
            {
                EnableLocally();                
            }
            else
            {
                DisableLocally();                
            }           
        }

        protected override void SetupInternal()
        {
        }

        public Battle GetBattle()
        {
            return SceneCombat.battle;
        }

        public override bool OnClickedLeft()
        {            
            // Any open spell cast box is closed before the flee prompt appears.
            WindowCastboxBase<Spell>.CloseAny();
            PlayerStartFlee();
            return true;
        }

        void RunAwayComplete(int value)
        {
        }

        public override string GetTooltip()
        {            
            return Tag.Title("Run Away") + "\nUse your turn to attempt to run from combat."
                + "\nAP Cost: " + Tag.AP(2)
                + "\nIt's better to run and live to fight another day.";           
        }

        public async void PlayerStartFlee()
        {
            
            // Player actions are disabled before any early exit; the early exits and Cancel turn
            // them back on.
            UI.UIElementManager.DisableAllWithTag(UIElementTag.PlayerAction);
            Player.Log($"Player clicks the run button.");

            Battle battle = GetBattle();

            // Only one event card can be handled at a time, so fleeing is refused and actions are
            // turned back on.
            if (EventCardManager.IsCardActive)
            {
                Game.Instance.Notice("Wrap up the existing card event before trying to flee again.");
                UIElementManager.EnableAllWithTag(UIElementTag.PlayerAction);
                return;
            }
            //On Failed
            if (battle.Player.ap < 2)
            {
                Game.Instance.NoticeNonBlocking(string.Format("{0} AP required to run away.", 2));
                UIElementManager.EnableAllWithTag(UIElementTag.PlayerAction);
                return;
            }

            // The difficulty 5 is repeated in Flee and FleeRoll. The shown number and the checked
            // number only match while all three agree.
            int fleeDifficulty = 5;
            var opts = new List<Tuple<string, Action<object>>>();
            opts.Add(new Tuple<string, Action<object>>("Run", Flee));
            opts.Add(new Tuple<string, Action<object>>("Cancel", Cancel));
            // The player's choice arrives through the Flee or Cancel callbacks, not through this
            // await.
            await EventCardManager.QueueEventCard(new EventCardData("Flee Combat?", Stat.Run.ToString(), "Run Difficulty: " + fleeDifficulty, EventCardAction.PlayerActionForceChoice, opts, ""));

            
        }

        void Flee(object payload)
        {
            var fleeDifficulty = 5;
            // The roll from the card is handed to FleeRoll, which turns it into the check result.
            EventCardManager.CardSkillCheck(Stat.Run, fleeDifficulty, FleeRoll);
        }

        void Cancel(object payload)
        {
            UI.UIElementManager.EnableAllWithTag(UIElementTag.PlayerAction);
        }

        async void FleeRoll(int roll)
        {
            int fleeDifficulty = 5;
            
            // No item bonus is applied to the Run check.
            int itemBonus = 0;

            SkillTestResult res = Game.Instance.player.SkillCheck(Stat.Run, fleeDifficulty, itemBonus, roll);
            string resultString = "Success!";
            if (res.Fail)
            {
                resultString = "Fail";
            }
            // The result card offers no choices. Closing it calls RunFinal with the check result
            // as payload.
            await EventCardManager.QueueEventCard(new EventCardData(resultString, Stat.Run.ToString(), "",
                EventCardAction.None, null, "", true, res.resultString
                , res.total.ToString(), res.resultLabels, res.DisplayDifficulty)
            { onClose = RunFinal, payload = res });                         
        }

        async void RunFinal(object payload = null)
        {
            // The cast relies on FleeRoll always passing a SkillTestResult as the payload.
            SkillTestResult res = (SkillTestResult)payload;
            UI.UIElementManager.EnableAllWithTag(UI.UIElementTag.PlayerAction);
            if (res.Success)
            {
                MasterAudioObjectController.PlaySound("ActionClimbSuccessful");
                await SceneCombat.instance.PlayerRunAway();
                // After escaping, this button stops listening for battle starts.
                SceneCombat.instance.BattleStarted -= SetupBattleListeners;
            }

            Archmage.Combat.Battle battle = GetBattle();
            BattleObject player = battle.Player;
            // The 2 AP are taken on failure and also after a successful escape, once PlayerRunAway
            // has finished.
            await player.AdjustAP(-2, player.context);
            player.UpdateAPBarRemotely();
        }
    }
}
