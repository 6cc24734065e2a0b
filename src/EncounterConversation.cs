/*
 * Runs a conversation encounter between the player and one NPC and writes its outcome to the
 * encounter text. StartMenu lists the player's interests and offers a few of the player's liked
 * topics, a "let them suggest" option and an exit. Picking a topic goes to Topic, where the NPC
 * judges it; the suggest option goes to YouGo, where the NPC picks a topic and the player judges
 * it. Both paths build their lines through OutputResult, then close with ProcessResult.
 * ProcessResult records the interaction with the NPC and leaves only an "End conversation" choice.
 */
using UnityEngine.UI;
using Defiance;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class EncounterConversation : Encounter
    {
        private Character npc;
        private Player player;
        /// <summary>
        /// Shared by StartMenu and YouGo: StartMenu appends attention lines here, and YouGo clears
        /// it and refills it with lines that depend on the NPC's score for the topic.
        /// </summary>
        private List<string> opener = new List<string>();
        /// <summary>
        /// Multiplies every discussion score in Topic and YouGo, so 1 leaves scores unchanged and
        /// 0.5 halves them before they are cut back to int.
        /// </summary>
        public float resultModifier = 1f;
        public EncounterConversation(Character _npc, float modifier)
        {
            npc = _npc;
            player = Game.Instance.player;
            resultModifier = modifier;
        }
        override public bool Setup()
        {
            base.SetupActionPointSystem(false, false);
            titleText = "Conversation";
            // Topic and OutputResult read learnedInterest, so clearing it on both sides keeps a
            // value left from an earlier discussion from being reported as learned in this one.
            player.Interests.learnedInterest = null;
            npc.Interests.learnedInterest = null;
            return true;
        }
        public override void StartMenu(object payload = null)
        {
            EncounterMenu.Clear();
            // Registering StartMenu as both the top menu and the display callback makes the menu
            // system come back to this screen.
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.menuDisplay = StartMenu;
            EncounterMenu.Clear();
            string discussionText = "";
            // The player's interest scores are shown at half size above the NPC's greeting.
            discussionText += "<size=50%>You have the following interests: ";
            foreach (string item in player.Interests.interests.Keys)
            {
                discussionText += string.Format("{0}: {1}, ", item, player.Interests.interests[item].score);
            }
            discussionText += "</size>\n";
            opener.Add($"You have {npc.FirstName}'s full attention");
            opener.Add($"{npc.FirstName} seems distracted");
            opener.Add($"{npc.FirstName} settles in");
            opener.Add($"{npc.FirstName} gazes into your eyes");
            opener.Add($"{npc.FirstName} moves closer");
            opener.Add($"{npc.FirstName} moves further away");
            discussionText += $"{opener.ChooseOne()}, \"{utility.ChooseWeighted("What would you like to talk about?", "What's on your mind?", "What <i>is</i> going on?", "Good, I was getting bored.", "Thrill me.")}\"";
            List<string> choices = player.Interests.GetLikedInterestNames();
            // Clamps the random topic count to the liked topics on offer. With 1 liked topic, max
            // becomes 1, min becomes 0. With 0 topics, min becomes -1 and is then raised to 0.
            int min = 2;
            int max = 4;
            if (max > choices.Count)
                max = choices.Count;
            if (min > max)
                min = max - 1;
            if (min < 0)
                min = 0;

            // The loop test calls RandomRange again on every pass, so the number of topic entries
            // is not settled by a single draw.
            for (int i = 0; i < utility.RandomRange(min, max); i++)
            {
                string choice = choices.Take();
                // The topic name is the payload, and Topic reads it back as a string.
                EncounterMenu.MenuAdd(choice, Topic, choice);
            }
            EncounterMenu.MenuAdd("Let " + npc.FirstName + " suggest a topic", YouGo);
            EncounterMenu.MenuAdd("Nevermind", EndEncounter);
            UpdateText(discussionText);
        }
        void Topic(object payload = null)
        {
            string topic = payload as string;
            // The score is cut to an int before it is scaled, then cut again when it is passed on.
            // For example, 7.9 becomes 7, and with a modifier of 0.5 it becomes 3.5, then 3.
            float score = (int)npc.Interests.DiscussInterest(topic, Game.Instance.player, npc);
            score *= resultModifier;
            string _result = "";
            // These checks run in order and each later match replaces the text. Repeating a topic
            // beats everything, and a score over 30 beats a positive score. With a score of 0 on a
            // topic the NPC already has, the reply stays empty unless that topic was just learned.
            if (score == 0 && !npc.Interests.HasInterest(topic))
                _result = utility.Choose("\"Nice talking with you.\"", "\"I see what you mean.\"", npc.FirstName + " busys themselves as you talk.", "\"Yes, but what can one do.\"");

            if (score < 0)
                _result = utility.Choose("\"If there is one thing I do not want to talk about, it is " + topic + ".\"", "\"Let's never discuss that again.\"", "\"I like the part where you stopped talking.\"", "\"Let's never discuss that again.\"", "\"I didn't think I could dislike " + topic + " any more.  But you found a way.\"", "\"To each their own I suppose.\"", "\"I'm just not interested.\"", "\"I don't like " + topic + ".  I'd rather talk about anything else.\"");
            if (npc.Interests.learnedInterest == topic)
                _result = utility.Choose("\"You know, I've never thought of that before, now you've got me curious!\"", "\"You've peaked my interest, I'd like to know more sometime.\"", "\"Let's speak about that again.\"");
            if (score > 0)
                _result = utility.Choose("\"That's interesting.\"", "\"Good stuff, thanks for sharing.\"", "\"Nice chatting with you.\"", "\"Good talk!\"");
            if (score > 30)
                _result = utility.Choose("\"I love chatting with you.\"", "\"Thanks for stopping by!\"", "\"Good times!\"", "\"I just love listening to you talk.\"", "\"You're the best!\"");
            if (npc.Interests.repeater)
                _result = utility.Choose("\"Is " + topic + " all you talk about?\"", "\"If you are just going to repeat yourself, I have better things to do with my time.\"", "\"Is " + topic + " all you think about?\"", "\"I'm tired of talking about " + topic + ".\"", "\"You know we just talked about " + topic + ", right?.\"");

            OutputResult(_result, npc, topic, (int)score);
            ProcessResult(topic, (int)score);
        }

        void YouGo(object payload = null)
        {
            // Here the NPC picks the topic and the player is the listener, so the DiscussInterest
            // arguments and the OutputResult target are the reverse of those in Topic.
            List<string> choices = npc.Interests.GetAllInterestNames();
            string topic = "awkward";
            float score;
            // With no NPC interests, the topic is the literal "awkward" and the score is fixed at
            // -5, and OutputResult is skipped.
            if (choices.Count == 0)
            {
                score = -5;
                text += $"\n{npc.FirstName} struggles to come up with anything to talk about.  The whole situation is awkward.\nRelationship {Tag.GoodBadNumber(score)}.";
            }
            else
            {
                topic = utility.ChooseOneWeighted(choices);
                int value = (int)npc.Interests.interests[topic].score;
                opener.Clear();
                // The opener tiers add up from value 3 upward. A value of 5 offers 1 + 3 + 2 = 6
                // lines, while a negative value offers only the two complaint lines.
                if (value < 0)
                {
                    opener.Add(npc.Pronoun.Capitalize() + " complains about ");
                    opener.Add(npc.Pronoun.Capitalize() + " ridicules ");
                }
                if(value == 0)
                {
                    opener.Add(npc.Pronoun.Capitalize() + " chit chats about ");
                    opener.Add(npc.Pronoun.Capitalize() + " shares a few thoughts on ");
                }
                if (value.Between(1,2))
                {
                    opener.Add(npc.Pronoun.Capitalize() + $" seems to disagree with {npc.PronounObject}self half way through");
                    opener.Add(npc.Pronoun.Capitalize() + " talks in circles");
                }
                if(value >= 3)
                    opener.Add(npc.Pronoun.Capitalize() + " goes on and on with no space for you");

                if (value >= 4)
                {
                    opener.Add(npc.PronounPossessive.Capitalize() + " thoughts are well structured");
                    opener.Add(npc.Pronoun.Capitalize() + " goes into great detail");
                    opener.Add(npc.Pronoun.Capitalize() + " really gets going after a slow start");
                }

                if(value >=5)
                {
                    opener.Add(npc.Pronoun.Capitalize() + " chatters quickly and enthusiastically");
                    opener.Add(npc.PronounPossessive.Capitalize() + " ideas are nuanced and intriguing");
                }

                score = (int)npc.Interests.DiscussInterest(topic, npc, Game.Instance.player);
                score *= resultModifier;
                string s = $"{opener.ChooseOne()}.";
                // A negative result adds the player's own attitude verb, but only when the player
                // already has that topic as an interest.
                if (score < 0)
                    if (player.Interests.HasInterest(topic))
                        s += $"\nYou {Interests.ScoreToDisplayVerb(player.Interests.interests[topic].score)} {topic}.";
                OutputResult(s, player, topic, (int)score);
            }
            // Runs on both branches, so even the empty "awkward" case records a -5 interaction.
            ProcessResult(topic, (int)score);
        }

        /// <summary>
        /// Replaces every menu choice, so each conversation allows one topic before it can only be
        /// ended.
        /// </summary>
        public void ProcessResult(string topic, int score)
        {
            EncounterMenu.Clear();
            // The memory label is "Talk " plus the topic, and it carries the already scaled,
            // truncated score.
            npc.Interact(MemoryType.ConversationTopic, "Talk " + topic, player, score);
            EncounterMenu.MenuAdd("End conversation", EndEncounter);
        }

        public void OutputResult(string whatSaid, Character target, string topic, int score)
        {
            text += $"\nYou {utility.Choose("talk about", "discuss", "chat about")} {topic}.";
            text += $"\n{whatSaid}";
            // learnedInterest and result on the judging character are read here as left by
            // DiscussInterest, which is why Setup clears learnedInterest.
            if (target.Interests.learnedInterest != null)
                text += $"\n{target.FirstName} started an interest in {target.Interests.learnedInterest}";
            if (target.Interests.result != null)
                text += $"\n{target.Interests.result}";

            // A zero score adds a no-interest line only when nothing was learned; any nonzero
            // score is worded by Tag.Relationship instead.
            if (score == 0)
            {
                if (target.Interests.learnedInterest == null)
                {
                    // When the player is the target the line names the NPC as speaker; otherwise
                    // the NPC is described as uninterested.
                    if (target is Player)
                        text += string.Format(utility.Choose("\n{0} does not spark any interest in {1} in you.", "\nThe way {0} talks about {1} doesn't make you want to hear anymore."), npc.FirstName, topic);
                    else
                        text += $"\n{target.FirstName} shows no interest in talking about {topic}.";
                }

            }
            else
            {
                text += $"\n{Tag.Relationship(score)}.";
            }
            UpdateText(text);
        }
    }
}
