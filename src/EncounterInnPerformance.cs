/*
 * Runs an inn performance in three stages. First the player gets the inn's current worker to give
 * them a stage slot. Then they fill three set slots (beginning, middle, closer) with jokes they
 * know. Last, they perform each joke with a Perform skill check. Each menu handler clears the
 * menu, sets the text and adds buttons whose callbacks lead on, so control moves from StartMenu
 * through a gate handler, ChooseSet and ChangeBit, PerformStart, Perform and EndShow to Leave. The
 * shared state is the set list, the currentBit index into it and the running audienceApproval.
 * Setup must run before ChooseSet, because it adds the three null slots that every index into set
 * relies on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class EncounterInnPerformance : Encounter
    {
        [Design]
        public static Stat skill = Stat.Perform;

        /// <summary>
        /// Hours passed by Leave when the encounter ends, and shown as the time cost in both
        /// description strings.
        /// </summary>
        [Design]
        public static int duration = 8; //cost in hours

        /// <summary>
        /// Stamina cost as a fraction; the descriptions show it as (int)(0.33f * 100) = 33.
        /// </summary>
        [Design]
        public static float staminacost = 0.33f;

        /// <summary>
        /// The inn's current worker, fetched in Setup; plays the innkeeper who grants the slot,
        /// pays or scolds the player, and can remember an insult.
        /// </summary>
        Character npc;
        Player player;
        /// <summary>
        /// Running score: each joke adds a penalty or a funniness-based gain in ScoreReaction, and
        /// EndShow turns the total into payment.
        /// </summary>
        int audienceApproval;
        int audienceSize;
        Inn inn;
        /// <summary>
        /// Three slots: index 0 is the beginning, 1 the middle, 2 the closer; null marks a slot not
        /// yet chosen.
        /// </summary>
        List<Joke> set = new List<Joke>();

        /// <summary>
        /// Gold the Pay option spends to buy the slot.
        /// </summary>
        [Design]
        private int performanceCost = 25;
        /// <summary>
        /// Points for a critically failed joke; EndShow also uses it as the ban threshold, so a
        /// total of -30 or lower triggers the insult.
        /// </summary>
        [Design]
        private int scoreCritFailPenalty = -30;
        [Design]
        private int scoreFailPenalty = -10;
        /// <summary>
        /// A successful joke adds funniness times this, e.g. funniness 4 gives 12 points.
        /// </summary>
        [Design]
        private int scoreSuccessMultiplier = 3;
        /// <summary>
        /// Index into set: the slot being edited during selection, then the joke being performed
        /// during the show.
        /// </summary>
        int currentBit;

        /// <summary>
        /// Parameterless constructor for the save system; it leaves inn and player unset.
        /// </summary>
        [ForSerializationOnly]
        EncounterInnPerformance()
        {
        }

        public EncounterInnPerformance(Inn _inn)
        {
            inn = _inn;
            // Player captured once here and used by ProcessResult; the other methods read
            // Game.Instance.player directly.
            player = Game.Instance.player;
        }

        public override bool Setup()
        {
            this.SetupActionPointSystem(true, false, Stat.None);

            titleText = "The Pre-Show";

            npc = inn.GetCurrentWorker() ;

            // Three null placeholders so set[0] to set[2] exist before any joke is chosen;
            // OutputSet and SetReady depend on exactly these three entries.
            set.Add(null);
            set.Add(null);
            set.Add(null);

            // Audience headcount, drawn by utility.RandomRange with bounds 1 and 5; EndShow
            // multiplies approval by it to get the payment.
            audienceSize = utility.RandomRange(1,5);

            return true;
        }

        public override void StartMenu(object payload = null)
        {
            EncounterMenu.Clear();
            // Each opening of this menu uses up one unit of the worker's timeForPlayer fact.
            int timefornpc = npc.Get<int>(Facts.timeForPlayer);
            timefornpc--;
            npc.Set<int>(Facts.timeForPlayer, timefornpc);
            string npctext = "";
            titleText = "Backstage";
            // The rival act named in the worker's objection is picked at random and only feeds the
            // text.
            string showtype = utility.Choose("juggling", "comedy", "magic", "dancing", "dancing bear", "goat", "music", "storyteller", "poetry", "gymnastic", "sleight-of-hand", "exhibition", "singing");
            npctext += string.Format("Why should I let you on my stage when I have a perfectly good {0} act lined up for tonight?", showtype);

            // The Relationship and Fame options appear only when the value is above 100; Persuade,
            // Pay and Leave are always offered.
            if (npc.relationships[Game.Instance.player].strength > 100)
            {
                EncounterMenu.MenuAdd("You know me, would I let you down? " + Tag.HighlightYellow("(Relationship)"), UseRelationship);
            }

            if (Game.Instance.player.fame > 100)
            {
                EncounterMenu.MenuAdd("You have heard of me.  You know what I can do. " + Tag.HighlightYellow("(Fame)"), Fame);
            }

            EncounterMenu.MenuAdd("Persuade " + npc.PronounObject + " to squeeze you in.", Persuade);
            EncounterMenu.MenuAdd("Would " + Tag.Gold(performanceCost) + " be enough to secure a spot?", Pay);

            text = npctext;
            UpdateText(text, true);

            EncounterMenu.MenuAdd("Leave", EndEncounter);

            UpdateText(text, false);

        }
        /// <summary>
        /// UseRelationship, Fame and Persuade each answer with a random agreeing line and go
        /// straight to ChooseSet; no roll is made.
        /// </summary>
        void UseRelationship(object payload = null)
        {
            EncounterMenu.Clear();
            text = "\n\"" + utility.Choose("Good point", "Agreed") + ".\"";
            EncounterMenu.MenuAdd("Continue", ChooseSet);

            UpdateText(text, false);
        }

        void Pay(object payload = null)
        {
            EncounterMenu.Clear();
            // Spends performanceCost from the player's pockets, tagged as a BuySpot deal for this
            // inn so spend tracking can tell it apart from a payback.
            Game.Instance.SpendPockets(performanceCost, new SpendDetails() { reason = SpendReason.InnPerformance, item = new SpendItemInnPerformance() { inn = inn, type = SpendItemInnPerformance.DealType.BuySpot } }, false, true);
            text = "\"That will do!\"";
            EncounterMenu.MenuAdd("Continue", ChooseSet);

            UpdateText(text, false);
        }
        void Fame(object payload = null)
        {
            EncounterMenu.Clear();
            text = "\n\"" + utility.Choose("Good point", "Agreed") + ".\"";
            EncounterMenu.MenuAdd("Continue", ChooseSet);

            UpdateText(text, false);
        }

        void Persuade(object payload = null)
        {
            EncounterMenu.Clear();
            text = "\n\"" + utility.Choose("Good point", "Agreed") + ".\"";
            EncounterMenu.MenuAdd("Continue", ChooseSet);

            UpdateText(text, false);
        }

        /// <summary>
        /// Called with null from the gate handlers, which only redraws the set, or with a Joke from
        /// a ChangeBit button, which stores it in the slot ChangeBit recorded in currentBit.
        /// </summary>
        void ChooseSet(object payload = null)
        {
            EncounterMenu.Clear();

            Joke joke = payload as Joke;
            if (joke != null)
            {
                set[currentBit] = joke;
            }

            text = "You must now select which acts will be included in your set.";
            text += OutputSet();

            EncounterMenu.MenuAdd("Change Beginning bit", ChangeBit, 0);
            EncounterMenu.MenuAdd("Change Middle bit", ChangeBit, 1);
            EncounterMenu.MenuAdd("Change Closer bit", ChangeBit, 2);

            // Perform set is offered only once all three slots hold a joke.
            if (SetReady())
            {
                EncounterMenu.MenuAdd("Perform set", PerformStart);
            }

            UpdateText(text, false);
        }

        void ChangeBit(object payload = null)
        {
            EncounterMenu.Clear();

            // Payload is the boxed slot number 0, 1 or 2 passed by the ChooseSet buttons.
            currentBit = (int)payload;

            text = "Select a joke for " + IntToTitle(currentBit);

            // Lists every known joke from least to most funny; each button returns to ChooseSet
            // carrying that joke as payload.
            foreach (Joke joke in Game.Instance.player.KnownJokes.OrderBy(x => x.funniness))
            {
                EncounterMenu.MenuAdd(
                    string.Format("{0}... - Difficulty: {1} Funniness: {2}", joke.name, joke.skillRequired, joke.funniness),
                    ChooseSet,
                    joke);
            }

            UpdateText(text, false);
        }

        void PerformStart(object payload = null)
        {
            EncounterMenu.Clear();
            titleText = "Showtime!";
            text = string.Format("The time for your performance has come.  The innkeeper glares at your and waves you up on stage.\nThere are only {0} people here and they aren't paying you any attention.\nIt's time to perform.", audienceSize);

            text += OutputResult();

            // Reset so the show starts at the beginning bit; during selection currentBit was left
            // at the last slot edited.
            currentBit = 0;

            EncounterMenu.MenuAdd("Perform " + set[currentBit].name, Perform);

            UpdateText(text, false);
        }

        void Perform(object payload = null)
        {
            EncounterMenu.Clear();
            Joke joke = set[currentBit];
            // The roll is resolved through the event card, whose callback CompleteTellJoke scores
            // the joke and advances currentBit.
            EventCardManager.CardSkillCheck(Stat.Perform, joke.skillRequired, CompleteTellJoke);

            // With three slots, set.Count - 1 is 2, so at the closer the only button left is
            // Continue to EndShow.
            if (currentBit >= set.Count - 1)
            {
                choices.Clear();
                EncounterMenu.MenuAdd("Continue", EndShow);
            }
            else
            {
                EncounterMenu.MenuAdd("Perform " + set[currentBit].name, Perform);
            }

            UpdateText(text, false);
        }

        void EndShow(object payload = null)
        {
            EncounterMenu.Clear();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("The show is over. You scored an audience approval of {0}.", audienceApproval, audienceSize);

            // Payment scales with the crowd: approval 12 with 3 people pays 36 gold; approval -20
            // with 2 people gives -40, which the player owes as 40.
            int payment = audienceApproval * audienceSize;

            // An approval of exactly zero falls to the else branch, where the amount owed is zero.
            if (audienceApproval > 0)
            {
                sb.AppendFormat(string.Format("\nThe innkeeper has a smile on {0} face as he pays you {1}. {2} had a good night.",
                    npc.his, "{0}", npc.He), Tag.Gold(payment));
                Game.Instance.player.inventory.AddGold(payment, true);
            }
            else
            {
                // The payment is negated for display and spending, so the player sees and pays a
                // positive amount owed.
                sb.AppendFormat("\nThe innkeeper is angry and yells, \"You drove away customers! You were so bad DRUNK people left. DRUNKS can you believe it!\nYou owe me {0} for lost sales.\"", Tag.Gold(-payment));
                Game.Instance.SpendPockets(-payment, new SpendDetails() { reason = SpendReason.InnPerformance, item = new SpendItemInnPerformance() { inn = inn, type = SpendItemInnPerformance.DealType.PoorPerformancePayback } }, false, true);
                // Only a total at or below scoreCritFailPenalty (-30) makes the worker remember
                // the insult.
                if (audienceApproval <= scoreCritFailPenalty)
                {
                    sb.Append("\n\"You will never perform here again!\"");
                    npc.brain.Remember(MemoryType.Insult, npc, "A terrible performance", Game.Instance.player);
                }
            }

            // The button goes to Leave, not EndEncounter directly, so the performance's hours are
            // passed.
            EncounterMenu.MenuAdd("Leave", Leave);

            text = sb.ToString();
            UpdateText(text, false);
        }

        /// <summary>
        /// Callback for the Perform check's roll; it runs the check again with that roll to get the
        /// result that is shown on the card and scored.
        /// </summary>
        public void CompleteTellJoke(int roll)
        {
            Joke joke = set[currentBit];

            int athleticsBonus = 0;

            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Perform, joke.skillRequired, athleticsBonus, roll);

            string eventaudio = "";
            string eventimage = "perform";
            string eventtitle = "Success!";
            if (result.CritFail)
            {
                eventtitle = "Critical Fail!";
            }
            else if (result.Fail)
            {
                eventtitle = "Fail";
            }

            EventCardManager.QueueEventCard(new EventCardData(eventtitle, eventimage, eventaudio, EventCardAction.None, null , "",  true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty));

            // Scored before currentBit++ because ScoreReaction reads set[currentBit]; the other
            // order would score the next joke or run past the last slot.
            string reaction = ScoreReaction(result);

            text = OutputResult();
            text += "\n" + reaction;

            currentBit++;
            UpdateText(text, false);
        }

        /// <summary>
        /// 0 gives Beginning, 2 gives Closer, and any other value gives Middle.
        /// </summary>
        string IntToTitle(int i)
        {
            string retval = "Middle";

            if (i == 0)
            {
                retval = "Beginning";
            }

            if (i == 2)
            {
                retval = "Closer";
            }

            return retval;
        }


        /// <summary>
        /// Maps the check result to points: -30 for a critical failure, -10 for a failure,
        /// funniness times 3 for a success, then adds them to audienceApproval. Critical failure is
        /// tested first, so it takes its own penalty rather than the ordinary fail one.
        /// </summary>
        string ScoreReaction(SkillTestResult str)
        {
            Joke joke = set[currentBit];
            int points = 0;
            string rslt = "";

            if (str.CritFail)
            {
                points = scoreCritFailPenalty;
                rslt = utility.Choose("You totally blow it.", "You mix up the lead in and punch line.");
            }
            else if (str.Fail)
            {
                points = scoreFailPenalty;
                rslt = utility.Choose("You mess the timing of the joke.", "You totally bungle telling the joke.");
            }
            else if (str.Success)
            {
                rslt = utility.Choose("The bit worked. Onto the next!");
                MasterAudioObjectController.PlaySound(Defiance.ExtensionMethodGeneric.ChooseOne("LaughMale", "LaughFemale"));
                points = joke.funniness * scoreSuccessMultiplier;
            }

            audienceApproval += points;

            return rslt;
        }

        bool SetReady()
        {
            return set.All(x => x != null);
        }

        public string OutputSet()
        {
            StringBuilder sb = new StringBuilder();

            // The loop bound is fixed at 3, matching the three slots Setup adds.
            for (int i = 0; i < 3; i++)
            {
                Joke joke = set[i];
                string btn = IntToTitle(i);

                if (joke == null)
                {
                    sb.AppendFormat("\n{0}: ?", btn);
                }
                else
                {
                    sb.AppendFormat("\n{0}: {1} - Difficulty: {2} Funniness: {3}", btn, set[i].name, set[i].skillRequired, set[i].funniness);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Records a social talk interaction with the worker using the given score, offers an End
        /// conversation button and passes duration hours.
        /// </summary>
        public void ProcessResult(string topic, int score)
        {
            npc.Interact(MemoryType.Social, "Talk " + topic, player, score, true);

            EncounterMenu.MenuAdd("End conversation", EndEncounter);

            Game.Instance.PassHours(duration);
        }

        public string OutputResult()
        {
            return string.Format("\n<style=gamblingtitle>Audience Approval: {0}</style>", audienceApproval);
        }

        /// <summary>
        /// Tooltip text built from the static design fields, so changing skill, duration or
        /// staminacost changes what is shown.
        /// </summary>
        public static string Description()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Tag.Title("Performance"));
            sb.Append("\nPut on a performance to entertain an audience for the evening. Innkeeper must allow you on stage based on renown, previous performance, or persuasion.");
            sb.Append("\nMust have enough material to put on a complete performance.");
            sb.Append("\nMust ask before midday (12pm).");
            sb.AppendFormat("\n{0}", Tag.Skill(skill.ToSpacedString()));
            sb.AppendFormat("\nCost: {0} {1}", Tag.Stamina((int)(staminacost * 100)), Tag.Time(duration));
            sb.AppendFormat("\n<style=success>Success:</style> Gain renown, earn {0} based on audience approval.", Tag.IconGold());
            sb.AppendFormat("\n<style=fail>Failure:</style> Lose renown and wellbeing.");
            sb.AppendFormat("\n<style=fail>Critical Failure:</style> Get banned from performing, lose {0}.", Tag.IconGold());
            return sb.ToString();
        }

        /// <summary>
        /// Same content as Description on one line, without the title.
        /// </summary>
        public static string MenuDescription()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" {0}", Tag.Skill(skill.ToSpacedString()));
            sb.AppendFormat(" Cost: {0} {1}", Tag.Stamina((int)(staminacost * 100)), Tag.Time(duration));
            sb.AppendFormat(" <style=success>Success:</style> Gain renown, earn {0} based on audience approval.", Tag.IconGold());
            sb.AppendFormat(" <style=fail>Failure:</style> Lose renown and wellbeing.");
            sb.AppendFormat(" <style=fail>Critical Failure:</style> Get banned from performing, lose {0}.", Tag.IconGold());
            return sb.ToString();
        }

        void Leave(object payload = null)
        {
            Game.Instance.PassHours(duration);
            EndEncounter(null);
        }

        /// <summary>
        /// Spend-tracking item that tags a gold move with the inn and with whether it bought the
        /// slot or paid back lost sales; it yields the inn name, a semicolon and the deal type,
        /// e.g. BuySpot.
        /// </summary>
        class SpendItemInnPerformance : SpendDetails.ISpendItem
        {
            public enum DealType
            {
                BuySpot,
                PoorPerformancePayback
            }

            public Inn inn;
            public DealType type;

            public string ToTrackingFriendlyString()
            {
                return inn.name + ";" + type.ToString();
            }
        }
    }
}
