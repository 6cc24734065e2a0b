/*
 * Drives the dialogue an NPC gives when the player asks where a rival is or for details about one.
 * It routes each question through a chain of checks: self, same room, whether the speaker is a
 * conclave chapter head, the player's main rival before a specific quest completes, and shared
 * hometown. It ends in either a canned answer or a set of player buttons. Chapter heads offer a
 * paid bribe or a friendship option. The same-town outcome marks the rival's home as visitable,
 * while the other-town outcome queues a letter from the chapter head.
 */
using Defiance;
using System.Collections.Generic;
using UnityEngine;


namespace Archmage
{
    /// <summary>
    /// Person subject option specialised for rivals; all NPC answers are drawn through GetAnswers
    /// by data type, question and category.
    /// </summary>
    public class SubjectNounOptionRival : SubjectNounOptionsPerson
    {
        public SubjectNounOptionRival(string subjectName, int subjectId) : base(subjectName, subjectId) { }

        /// <summary>
        /// Returns the given action unchanged when the NPC qualifies to answer, otherwise a
        /// delegate that produces a "don't know" reply instead. For WhereIs, knowing about
        /// "conclave" is enough to qualify.
        /// </summary>
        public override System.Action SetResponse(NPCQuestionData prompt, System.Action action, DataType dataType, Question question)
        {
            System.Action result = action;

            // If the question is of Where Is type, NPCs that know about the conclave generally know where rivals of the player are
            if (question == Question.WhereIs && DoesNPCKnowAbout("conclave"))
                result = action;
            // Otherwise they answer if they know about the subject's area of knowledge
            else if (DoesNPCKnowAbout(prompt.knowledge))
                result = action;
            // And if they know nothing about it they'll tell you to ask an expert 
            else
                result = delegate {
                    // This class's GenerateDoNotKnowResponse override discards prompt.knowledge
                    // and passes "conclave" to the base.
                    GenerateDoNotKnowResponse(dataType, question, subjectName, prompt.knowledge);
                };

            return result;
        }

        /// <summary>
        /// Order matters: the self and same-room answers come before the chapter-head check, so any
        /// NPC can answer those. Any other NPC who is not a chapter head says they don't know. The
        /// main-rival case is checked before the hometown split, so it wins until the quest is
        /// complete.
        /// </summary>
        protected override void WhereIsPerson()
        {
            ContextInfo contextInfo = GetContextInfo();
            Character mainRival = Game.Instance.player.GetRival();

            // Recorded before branching so every path, including early returns, updates the last
            // NPC asked.
            lastPersonAsked = contextInfo.currentNPC;

            if (contextInfo.subjectCategory == Category.AnswerSelf)
            {
                NPCRespond(DataType.Person, Question.WhereIs, Category.AnswerSelf);
                return;
            }
            else if (contextInfo.subjectCategory == Category.AnswerSameRoom)
            {
                NPCRespond(DataType.Person, Question.WhereIs, Category.AnswerSameRoom);
                return;
            }
            else if (contextInfo.currentNPC.Job.JobType != JobType.ConclaveChapterHead)
            {
                NPCRespond(DataType.Person, Question.WhereIs, Category.DoNotKnow);
                return;
            }
            else if (mainRival == contextInfo.targetNPC && !QuestSystem.Instance.IsQuestComplete("0fd81f2b16f34b3caf38e828fe50864c"))
            {
                NPCRespond(DataType.Person, Question.WhereIs, Category.AnswerMainRival);
                return;
            }
            else if (contextInfo.currentNPC.Hometown == contextInfo.targetNPC.Hometown)
            {
                WhereIsRivalLocal(contextInfo);
                return;
            }
            else
            {
                WhereIsRivalElsewhere(contextInfo);
                return;
            }
        }

        /// <summary>
        /// Shows the chapter head's opening answer, then either a repeat answer or three player
        /// buttons. Clearing options first ensures only these buttons remain.
        /// </summary>
        private void WhereIsRivalLocal(ContextInfo contextInfo)
        {
            NPCAnswerData localAnswer = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadInitialAnswerLocal).ChooseOne();

            SystemConversation.SetPrimaryConversationText(TextGen.Instance.ReplaceAndTagKeywords(localAnswer.answer, "", contextInfo.targetNPC), true);

            NPCAnswerData newPrompt = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadBribeLocalPrompt).ChooseOne();

            WindowConversation.instance.ClearPlayerOptions();

            // Once canVisit is true (set by a local bribe or the friend option), later asks skip
            // the buttons and just get the repeat answer.
            if (contextInfo.targetNPC.Home.canVisit)
                NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadRepeatAnswerLocal);
            else
            {
                // Both branches add the same button and delegate; only the option type differs.
                // With gold below ConclaveChapterHeadBribeLocalCost the button is shown
                // Unclickable. For example, with 40 gold and a cost of 50, 40 >= 50 fails, so it
                // is Unclickable.
                if (Game.Instance.player.inventory.Gold >= GlobalData.Instance.ConclaveChapterHeadBribeLocalCost)
                    WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt.answer, "", contextInfo.targetNPC),
                        delegate { BribeConclaveChapterHeadLocal(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Default);
                else
                    WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt.answer, "", contextInfo.targetNPC),
                        delegate { BribeConclaveChapterHeadLocal(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Unclickable);

                NPCAnswerData newPrompt2 = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadForAFriendPrompt).ChooseOne();

                // The friend option is clickable only when the chapter head's relationship with
                // the player counts as a good friend.
                if (contextInfo.currentNPC.RelationshipWithPlayer().IsGoodFriend())
                    WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt2.answer, "", contextInfo.targetNPC),
                        delegate { ForAFriendConclaveChapterHeadLocal(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Default);
                else
                    WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt2.answer, "", contextInfo.targetNPC),
                        delegate { ForAFriendConclaveChapterHeadLocal(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Unclickable);

                NPCAnswerData newPrompt3 = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadLeavePromptLocal).ChooseOne();

                string response = TextGen.Instance.Replace(newPrompt3.answer, "", contextInfo.targetNPC);
                // The leave option always stays clickable and just gives the chapter head's
                // parting answer.
                WindowConversation.instance.AppendConversationButton(response,
                    delegate { NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadLeaveAnswerLocal); }, null, PlayerConversationOptionUI.OptionType.Default);
            }
        }

        /// <summary>
        /// Remote counterpart of WhereIsRivalLocal with no visit check. The buttons are always
        /// built, and the bribe uses ConclaveChapterHeadBribeCost rather than the local cost.
        /// </summary>
        private void WhereIsRivalElsewhere(ContextInfo contextInfo)
        {
            NPCAnswerData elsewhereAnswer = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadInitialAnswerElsewhere).ChooseOne();

            SystemConversation.SetPrimaryConversationText(TextGen.Instance.ReplaceAndTagKeywords(elsewhereAnswer.answer, "", contextInfo.targetNPC), true);

            NPCAnswerData newPrompt = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadBribePromptElsewhere).ChooseOne();

            WindowConversation.instance.ClearPlayerOptions();

            if (Game.Instance.player.inventory.Gold >= GlobalData.Instance.ConclaveChapterHeadBribeCost)
                WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt.answer, "", contextInfo.targetNPC), 
                    delegate { BribeConclaveChapterHeadElsewhere(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Default);
            else
                WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt.answer, "", contextInfo.targetNPC), 
                    delegate { BribeConclaveChapterHeadElsewhere(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Unclickable);

            NPCAnswerData newPrompt2 = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadRelationshipPromptElsewhere).ChooseOne();
            if (contextInfo.currentNPC.RelationshipWithPlayer().IsGoodFriend())
                WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt2.answer, "", contextInfo.targetNPC), 
                    delegate { RelationshipConclaveChapterHeadElsewhere(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Default);
            else
                WindowConversation.instance.AppendConversationButton(TextGen.Instance.Replace(newPrompt2.answer, "", contextInfo.targetNPC), 
                    delegate { RelationshipConclaveChapterHeadElsewhere(contextInfo); }, null, PlayerConversationOptionUI.OptionType.Unclickable);

            NPCAnswerData newPrompt3 = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadLeavePromptElsewhere).ChooseOne();

            string response = TextGen.Instance.Replace(newPrompt3.answer, "", contextInfo.targetNPC);
            WindowConversation.instance.AppendConversationButton(response,
                delegate { NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadLeaveAnswerElsewhere); }, null, PlayerConversationOptionUI.OptionType.Default);
        }

        /// <summary>
        /// Deducts the local cost, responds, and unlocks the rival's home. Setting canVisit makes
        /// the next local ask skip the bribe buttons.
        /// </summary>
        private void BribeConclaveChapterHeadLocal(ContextInfo contextInfo)
        {
            Game.Instance.player.inventory.RemoveGold(GlobalData.Instance.ConclaveChapterHeadBribeLocalCost);

            // Proof the player paid the bribe
            NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadBribeAnswerSameTown);

            contextInfo.targetNPC.Home.canVisit = true;
        }

        /// <summary>
        /// Deducts the remote cost, responds, then queues the chapter head's letter about the
        /// rival.
        /// </summary>
        private void BribeConclaveChapterHeadElsewhere(ContextInfo contextInfo)
        {
            Game.Instance.player.inventory.RemoveGold(GlobalData.Instance.ConclaveChapterHeadBribeCost);

            // Proof the player paid the bribe
            NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadBribeAnswerElsewhere);
            WhereIsRivalLetter(contextInfo);
        }

        /// <summary>
        /// Free alternative to the local bribe with the same effect of unlocking the rival's home.
        /// </summary>
        private void ForAFriendConclaveChapterHeadLocal(ContextInfo contextInfo)
        {
            // The chapter head helps the player as a friend
            NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadForAFriendAnswer);

            contextInfo.targetNPC.Home.canVisit = true;
        }

        /// <summary>
        /// Free alternative to the remote bribe; it also ends in the queued letter.
        /// </summary>
        private void RelationshipConclaveChapterHeadElsewhere(ContextInfo contextInfo)
        {
            // Proof the player talked their way in
            NPCRespond(DataType.Person, Question.WhereIs, Category.ConclaveHeadRelationshipAnswerElsewhere);
            WhereIsRivalLetter(contextInfo);
        }

        /// <summary>
        /// Forces the category to DoNotKnowRival when the target is the player's rival and the
        /// quest is not complete. Any category other than the four don't-know ones records the
        /// rival's current location as the target's last known location before fetching answers.
        /// </summary>
        protected override List<NPCAnswerData> WhereIsPersonAnswer(ContextInfo contextInfo)
        {
            Character rival = GetTargetCharacter();
            Character reffedRival = Game.Instance.player.GetRival();

            // If this is the player's rival but it's not part of the quest yet, we don't know
            if (rival == reffedRival)
                if (!QuestSystem.Instance.IsQuestComplete("0fd81f2b16f34b3caf38e828fe50864c"))
                    contextInfo.subjectCategory = Category.DoNotKnowRival;

            // The location is only stored as a known fact when the answer actually reveals where
            // the rival is.
            if (contextInfo.subjectCategory != Category.DoNotKnow &&
                contextInfo.subjectCategory != Category.DoNotKnowRival &&
                contextInfo.subjectCategory != Category.DontKnowTryExpert &&
                contextInfo.subjectCategory != Category.DontKnowTryTown)
                contextInfo.targetNPC.FactLastKnownLocation = rival.currentLocation;

            return GetAnswers(DataType.Person, Question.WhereIs, contextInfo.subjectCategory);
        }

        /// <summary>
        /// Builds the letter title and body from two answer categories, filling placeholders from
        /// the target NPC. The letter is queued as coming from the chapter head being talked to.
        /// </summary>
        private void WhereIsRivalLetter(ContextInfo contextInfo)
        {
            NPCAnswerData letterNameData = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadLetterTitle).ChooseOne();
            string title = TextGen.Instance.Replace(letterNameData.answer, "", contextInfo.targetNPC);
            NPCAnswerData letterTextData = GetAnswers(DataType.Person, Question.WhereIs, Category.ConclaveHeadLetterText).ChooseOne();
            string text = TextGen.Instance.Replace(letterTextData.answer, "", contextInfo.targetNPC);

            // The letter's date is taken from the current game time and passed through AddDays(7)
            // before queueing.
            WorldDate date = Game.Instance.Now;
            date.AddDays(7);

            Game.Instance.letterManager.QueueNPCLetter(contextInfo.currentNPC, title, text, date);
        }

        /// <summary>
        /// Details questions follow a similar order to WhereIsPerson. A chapter head only gives
        /// details about rivals from their own hometown. Non-chapter-heads fall back to the base
        /// person behaviour.
        /// </summary>
        protected override void InfoAboutPerson()
        {
            ContextInfo contextInfo = GetContextInfo();

            lastPersonAsked = contextInfo.currentNPC;

            if (contextInfo.currentNPC == contextInfo.targetNPC)
                NPCRespond(DataType.Person, Question.Details, Category.RivalDetailsAnswerSelf);
            else if (Game.Instance.player.GetRival() == contextInfo.targetNPC && !QuestSystem.Instance.IsQuestComplete("0fd81f2b16f34b3caf38e828fe50864c"))
                NPCRespond(DataType.Person, Question.Details, Category.AnswerMainRival);
            else if (contextInfo.currentNPC.Job.JobType == JobType.ConclaveChapterHead)
            {
                if (contextInfo.currentNPC.Hometown == contextInfo.targetNPC.Hometown)
                    NPCRespond(DataType.Person, Question.Details, Category.ConclaveHeadDetails);
                else
                    NPCRespond(DataType.Person, Question.Details, Category.ConclaveHeadDetailsDontKnow);
            }
            else
                base.InfoAboutPerson();
        }

        /// <summary>
        /// Shared path for every canned reply: picks one answer for the category, records the NPC
        /// and subject as asked, fills keywords from the target, and hands the text to
        /// actionUponGeneratingAnswer.
        /// </summary>
        private void NPCRespond(DataType dataType, Question question, Category category)
        {
            ContextInfo contextInfo = GetContextInfo();

            NPCAnswerData answerData = GetAnswers(dataType, question, category).ChooseOne();

            // The assert only logs; the null-conditional invoke below means a missing action
            // silently produces no output.
            DLogger.Assert(actionUponGeneratingAnswer != null, () => "Did not provide an action to perform when generating subject picker responses!");

            lastPersonAsked = contextInfo.currentNPC;
            // The subject is logged under Question.WhereIs whatever question was passed in.
            lastSubjectsAsked.Add(new NPCSubjectsAnsweredData(subjectName, Question.WhereIs, Game.Instance.Now, contextInfo.contexts));

            string response = TextGen.Instance.ReplaceAndTagKeywords(answerData.answer, "", contextInfo.targetNPC);

            actionUponGeneratingAnswer?.Invoke(response);
        }

        /// <summary>
        /// Always reports the knowledge area as "conclave", so "don't know" replies point the
        /// player toward the conclave whatever the subject's knowledge is.
        /// </summary>
        protected override void GenerateDoNotKnowResponse(DataType type, Question question, string subject, string knowledge, Category catagory = Category.DontKnowTryExpert)
        {
            base.GenerateDoNotKnowResponse(type, question, subject, "conclave", catagory);
        }
    }
}
