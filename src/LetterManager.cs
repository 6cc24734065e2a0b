/*
 * Runs the player's letter exchange against game time: on each PassHours event, Process delivers
 * queued player letters to NPCs, hands due NPC letters to the player, and may send a spontaneous
 * check-in letter from a close character. Player letters enter through SendLetterFromPlayer and
 * NPC letters through QueueNPCLetter, and each waits in its list until its delivery test passes.
 * Reaching an NPC moves the letter's items into that character's inventory and applies a halved
 * reaction plus the item value. Player-bound letters become clickable mail notifications that open
 * a letter window. The two queues and the last check-in date are written to and restored from save
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage;
using UnityEngine;
using System.Text;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;

namespace Archmage
{

    public class LetterManager : ISaveable
    {
        /// <summary>
        /// Date of the last spontaneous check-in letter; stays null until the first one is sent,
        /// which ShouldPlayerReceiveRelationshipLetter treats as long enough ago.
        /// </summary>
        private WorldDate playerLastReceivedLetter;
        /// <summary>
        /// Player letters still in transit; each stays here until ShouldDeliverToNPC passes for it.
        /// </summary>
        private List<PlayerLetterData> lettersFromPlayerSent = new List<PlayerLetterData>();
        /// <summary>
        /// NPC letters waiting for their send date; they are removed once handed to the player.
        /// </summary>
        private List<NPCLetterData> lettersToPlayer = new List<NPCLetterData>();

        /// <summary>
        /// Subscribes Process to the PassHours event, so queues only advance while in-game hours
        /// pass; the session-close hook undoes the subscription.
        /// </summary>
        public LetterManager()
        {
            lettersFromPlayerSent = new List<PlayerLetterData>();
            lettersToPlayer = new List<NPCLetterData>();
            Messenger<float>.AddListener(Events.PassHours, Process);

            ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
        }


        /// <summary>
        /// Drops both subscriptions so a manager from a closed session no longer reacts to passing
        /// hours.
        /// </summary>
        void OnCloseSession()
        {
            Messenger<float>.RemoveListener(Events.PassHours, Process);
            ApplicationMaster.Instance.OnCloseSession -= OnCloseSession;
        }

        /// <summary>
        /// Nothing is delivered here; the letter waits for Process, which needs at least 24 in-game
        /// hours to pass before it can arrive.
        /// </summary>
        public void SendLetterFromPlayer(PlayerLetterData letterData)
        {
            lettersFromPlayerSent.Add(letterData);
        }

        /// <summary>
        /// Runs once per PassHours event, and each pending letter gets one delivery roll per call,
        /// whatever the hours value is.
        /// </summary>
        private void Process(float hours)
        {
            // Check existing sent letters to see if any should be delivered to an NPC
            for (int i = lettersFromPlayerSent.Count - 1; i >= 0; i--)
            {
                // The loop walks backward so RemoveAt(i) never shifts a letter that has not been
                // checked yet.
                if (ShouldDeliverToNPC(lettersFromPlayerSent[i]))
                {
                    DeliverToNPC(lettersFromPlayerSent[i]);
                    lettersFromPlayerSent.RemoveAt(i);
                }
            }

            // Check existing sent letters to see if any should be delivered to the player
            for (int i = lettersToPlayer.Count - 1; i >= 0; i--)
            {
                if (ShouldDeliverToPlayer(lettersToPlayer[i]))
                {
                    DeliverToPlayer(lettersToPlayer[i]);
                    lettersToPlayer.RemoveAt(i);
                }
            }

            // Check to see if the player should receive a relationship check-in letter from one of its cohorts
            if (ShouldPlayerReceiveRelationshipLetter())
            {
                SendRelationshipLetterToPlayer();
            }
        }

        /// <summary>
        /// Checks are ordered: 72 hours or more always delivers, under 24 never does, then darkness
        /// blocks delivery. Only after that does the roll run: a 6 on d6 between 24 and 48 hours,
        /// or a 3 on d3 from 48 to 72. For example, at 50 hours with the sun up, only a d3 roll of
        /// 3 delivers.
        /// </summary>
        bool ShouldDeliverToNPC(PlayerLetterData letter)
        {
            // Elapsed time is measured from the letter's send date to the current game date in
            // fractional hours.
            float hoursSinceLetter = (Game.Instance.Now - letter.dateSent).InPartialHours;

            // Letters CAN be delivered in this kind of descending-order chance.
            // Zero: any letter sent MUST be opened in exactly 72 hours.
            if (hoursSinceLetter >= 72)
            {
                return true;
            }
            // After 24 hours, only allow letters to be read during the day
            else if (hoursSinceLetter < 24)
            {
                return false;
            }
            else if (!Game.Instance.Now.IsSunUp())
            {
                return false;
            }
            // First: 48 hours
            else if (hoursSinceLetter < 48)
            {
                if (utility.d6() == 6)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Second: 48 to 72 hours
            else
            {
                if (utility.d3() == 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The null guard only stops delivery of this letter. Process still removes it from the
        /// queue after this call returns.
        /// </summary>
        void DeliverToNPC(PlayerLetterData letter)
        {
            if (letter == null)
            {
                DLogger.Error(470, "Could not deliver a null letter to an NPC.", ProcessTag.NPC);
                return;
            }
            // Move items to character
            if (letter.inventory != null)
            {
                // Items are taken out of the letter's inventory and added to the recipient's
                // inventory.
                List<Item> items = letter.inventory.TakeAllItems();
                letter.character.inventory.Add(items);
            }

            // Display notification

            StringBuilder text = new StringBuilder();
            // The notification always opens with the delivered title. Change lines are added only
            // when the knowledge and reaction are present.
            text.Append("\"" + letter.title + "\" has been delivered!\n");

            if (letter.knowledge == null)
            {
                DLogger.Error(471, "knowledge is null.", ProcessTag.NPC);
            }
            else if (letter.knowledge.reaction == null)
            {
                DLogger.Error(472, "reaction is null.", ProcessTag.NPC);
            }
            else
            {
                // Generate reaction
                ReactionEffects effect = letter.knowledge.reaction.CalculateReactionEffects(utility.d20(), letter.knowledge.skillStat);
                // A null effect becomes a zero effect, so the recipient's relationship still grows
                // by the letter's itemValue.
                if (effect == null)
                {
                    // The implementation; probably a gift, does not implement calculate reaction.
                    // Probably a gift, so we put an empty effect.
                    DLogger.Log($"Reaction effects not defined for reaction {letter.knowledge.reaction.GetType()}. Creating an empty one to use for possible gifts.", ProcessTag.Bugtest);
                    effect = new ReactionEffects(0, 0, null);    
                }

                // Gifts don't give as large of a reaction as telling good news to a character presumably
                effect.relationshipChange = (int)(effect.relationshipChange * .5f);
                // Halving truncates toward zero through the int cast: 7 becomes 3, and -7 becomes
                // -3. With itemValue 10, a relationship change of 7 ends at 3 + 10 = 13.
                effect.wellbeingChange = (int)(effect.wellbeingChange * .5f);

                // Add the value of the item to the positivity of the reaction
                effect.relationshipChange += letter.itemValue;

                // The reaction applies the adjusted effect, after halving and the item value, not
                // the rolled one.
                letter.knowledge.reaction.ApplyReactionEffects(effect);

                string relationshipText = Tag.GoodBadNumber(effect.relationshipChange, false, false);
                string wellbeingText = Tag.GoodBadNumber(effect.wellbeingChange, false, false);

                // Zero changes are left out of the notification text.
                if (effect.relationshipChange != 0)
                {
                    text.Append("Relationship: " + relationshipText + "\n");
                }
                if (effect.wellbeingChange != 0)
                {
                    text.Append("Wellbeing: " + wellbeingText + "\n");
                }
            }

            // Mail Notification
            Notification mailReceived = Notification.NotificationFactory(text.ToString(), NotificationCategory.Mail, null, null);
            Game.Instance.AddNotification(mailReceived);
        }

        /// <summary>
        /// Needs at least one close character and three months since the last such letter (none
        /// yet counts as long enough). Then a d10 above 8 passes, a 1 in 5 chance per call.
        /// </summary>
        bool ShouldPlayerReceiveRelationshipLetter()
        {
            // With no close characters there is nobody to write, so the date and roll checks are
            // skipped.
            if (GetCloseCharacters().Count == 0)
                return false;
            
            // float.MaxValue makes a missing last date pass the three-month test.
            float monthsSinceLast = float.MaxValue;
            if (playerLastReceivedLetter != null)
            {
                monthsSinceLast = (Game.Instance.Now - playerLastReceivedLetter).InMonths;
            }

            if (monthsSinceLast < 3f)
                return false;

            if (utility.d10() > 8)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The close list is rebuilt here rather than passed in, and an empty list returns without
        /// sending or resetting the date.
        /// </summary>
        void SendRelationshipLetterToPlayer()
        {
            List<Character> closeCharacters = GetCloseCharacters();
            if (closeCharacters.Count == 0) return;

            // Any close character can be chosen, in whatever order the relationship dictionary
            // gives them.
            Character character = utility.ChooseOne(closeCharacters);
            NPCLetterData letterData = new NPCLetterData(
                character, 
                "From " + character.FirstName, 
                GenerateRelationshipLetterText(character), 
                Game.Instance.Now
            );

            // The check-in skips the lettersToPlayer queue and becomes a notification at once.
            // Stamping the date afterwards restarts the three-month wait.
            GenerateNotification(letterData);
            playerLastReceivedLetter = Game.Instance.Now;
        }

        /// <summary>
        /// A character counts as close if the player's relationship with them is a good friend,
        /// family or romantic.
        /// </summary>
        List<Character> GetCloseCharacters()
        {
            List<Character> closeCharacters = new List<Character>();
            Dictionary<Character, Relationship> relationships = Game.Instance.player.relationships;
            foreach (Character possiblyCloseCharacer in relationships.Keys)
            {
                if (relationships[possiblyCloseCharacer].IsGoodFriend() 
                    || relationships[possiblyCloseCharacer].IsFamily() 
                    || relationships[possiblyCloseCharacer].romantic
                ) 
                {
                    closeCharacters.Add(possiblyCloseCharacer);
                }
            }
            return closeCharacters;
        }

        /// <summary>
        /// Picks one of three fixed notes, each signed with the character's first name.
        /// </summary>
        string GenerateRelationshipLetterText(Character character)
        {
            List<string> possibleTexts = new List<string>()
            {
                "Just wanted you to know I'm thinking of you!\n\nYours,\n" + character.FirstName,
                "Can't wait to see you again! Hope you are doing well.\n\nYours,\n" + character.FirstName,
                "Hope you are safe out there!\n\nMiss you,\n" + character.FirstName
            };

            return utility.ChooseOne(possibleTexts);
        }

        /// <summary>
        /// Delivers at once with no queue and no date check, and leaves playerLastReceivedLetter
        /// unchanged.
        /// </summary>
        public void SendLetterToPlayer(NPCLetterData data)
        {
            GenerateNotification(data);
        }


        /// <summary>
        /// The letter waits in lettersToPlayer, and Process delivers it on the first passing hour
        /// where dateToSend lies before the current date.
        /// </summary>
        public void QueueNPCLetter(Character character, string title, string text, WorldDate dateToSend)
        {
            NPCLetterData queued = new NPCLetterData(character, title, text, dateToSend);
            lettersToPlayer.Add(queued);
        }

        bool ShouldDeliverToPlayer(NPCLetterData data)
        {
            // The difference is send date minus now, so a negative result means the send date has
            // already passed.
            return (data.dateToSend - Game.Instance.Now).IsNegative;
        }
        void DeliverToPlayer(NPCLetterData data)
        {
            GenerateNotification(data);
        }

        public static string GetGiftLetterTitle(Character giver)
        {
            string giftLetterTitle = "[npc.FullName] has sent you a gift.";
            // TextGen fills the [npc.FullName] placeholder from the giver.
            return TextGen.Instance.Replace(giftLetterTitle, "", giver);
        }

        public static string GetGiftLetterText(Character giver)
        {
            // The text asset is loaded and parsed again on every call. JsonUtility fills the
            // public list fields of GiftLetterText.
            TextAsset giftLetterText = UnityEngine.Resources.Load<TextAsset>("Data/GiftLetterText");
            GiftLetterText letterText = JsonUtility.FromJson<GiftLetterText>(giftLetterText.text);

            // [player] is replaced by hand with the player's first name before TextGen runs. Each
            // of the five parts comes from its own list.
            string greeting = letterText.greetings.ChooseOne().Replace("[player]", Game.Instance.player.FirstName);
            string thought = letterText.thoughts.ChooseOne();
            string giving = letterText.give.ChooseOne();
            string closer = letterText.closers.ChooseOne();
            string ending = letterText.endings.ChooseOne();

            // Layout: greeting, blank line, then thought, gift and closer on one line, then a
            // blank line, the ending, a blank line, and the giver's full name through TextGen.
            string text = greeting + "\n\n" + thought + " " + giving + " " + closer + "\n\n" + ending + "\n\n[npc.FullName]";
            return TextGen.Instance.Replace(text, "", giver);

        }

        /// <summary>
        /// Adds a mail notification. The letter window only opens when the player clicks it.
        /// </summary>
        public void GenerateNotification(NPCLetterData data)
        {
            string notificationText = "You have received a letter from " + data.character.FirstName + "! Left-Click to view.";
            Notification mailReceived = Notification.NotificationFactory(notificationText, NotificationCategory.Mail, null, null);
            // The lambda captures mailReceived, so clicking opens the letter and removes this same
            // notification.
            mailReceived.OnClickCallback = () => { 
                WindowLetter.Create(data); 
                Game.Instance.RemoveNotification(mailReceived); 
            };
            Game.Instance.AddNotification(mailReceived);
        }

        /// <summary>
        /// An object already in visitedObjects returns its existing row id, so a manager reached
        /// twice during one save is written once.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // The row is registered before the child lists are turned into IDs.
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.lettersFromPlayerSentIDs.ToID(lettersFromPlayerSent);
            row.lettersToPlayerIDs.ToID(lettersToPlayer);
            // When no check-in has been sent yet, the ID is written as 0.
            row.playerLastReceivedLetterID = playerLastReceivedLetter?.CreateDataRow() ?? 0;

            return row.id;
        }

        /// <summary>
        /// Fresh lists replace the current ones before being filled from the stored IDs. The date
        /// is looked up by its ID and cast back to WorldDate.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow rowT = row as DataRow;

            this.lettersFromPlayerSent = new List<PlayerLetterData>();
            this.lettersToPlayer = new List<NPCLetterData>();
            
            this.lettersFromPlayerSent.ToReferencedObject(rowT.lettersFromPlayerSentIDs);
            this.lettersToPlayer.ToReferencedObject(rowT.lettersToPlayerIDs);


            playerLastReceivedLetter = GameSaveSystem.GetById(rowT.playerLastReceivedLetterID) as Archmage.WorldDate;
        }

        /// <summary>
        /// Save-row form of the manager, holding the two letter lists and the last check-in date as
        /// IDs.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            public ulong playerLastReceivedLetterID = 0;
            public List<ulong> lettersFromPlayerSentIDs = new List<ulong>();
            public List<ulong> lettersToPlayerIDs = new List<ulong>();
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Extract builds a manager through the normal constructor, so a loaded manager
            /// subscribes to PassHours and session close just like a new one.
            /// </summary>
            public override ISaveable Extract()
            {
                return (new Archmage.LetterManager());
            }
        }
    }


    /// <summary>
    /// Must stay [Serializable] with public list fields so JsonUtility can fill it from the
    /// GiftLetterText resource.
    /// </summary>
    [Serializable]
    public class GiftLetterText
    {
        public List<string> greetings;
        public List<string> thoughts;
        public List<string> give;
        public List<string> closers;
        public List<string> endings;
    }




}
