using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Archmage.UI.SubjectPanel;
using UnityEngine;
using UnityEngine.Analytics;
using Archmage.Bard.Shared;

namespace Archmage
{
	// Manages the window used for conversations, 
	// diplomacy, that sort of thing
	public class SystemConversation
	{
		private static SystemConversation _instance;
		public static SystemConversation Instance
		{ get { if (_instance == null) { _instance = new SystemConversation(); } return _instance; } }

		private Character.Verb[] verbsInDialogPromptOrder = new Character.Verb[] { Character.Verb.Gift, Character.Verb.Flatter, Character.Verb.Compliment,
			Character.Verb.AboutDay, Character.Verb.ReasonHere, Character.Verb.Chat, Character.Verb.Insult, Character.Verb.Attack };

		public List<Character> characters = new List<Character>();

		public bool suppressStandardVerbs = false;
		const int PLAYER_MAX_VERBS = 3;

		private class NPCTextGenContext : ITextGenContext
		{
			private readonly Character npc;

			public NPCTextGenContext(Character npc)
			{
				this.npc = npc;
			}

			public Dictionary<string, object> GetAvailableSources()
			{
				Dictionary<string, object> ret = ((ITextGenContext)this).GetDefaultSources();
				ret.Add(nameof(npc), npc);
				return ret;
			}
		}

		// This is a little persistent where the normal ones are volatile and get removed when a player leaves the conversation..
		private QuestDialogPreservation currentQuestDialog = null;
		private class QuestDialogPreservation
		{
			public string primaryText; // first statement the AI makes
			public Dictionary<string, object> taggedKeywordsToHighlight = new Dictionary<string, object>();

			public Quest quest;
			public List<DialogueOption> dialogOptions = new List<DialogueOption>();
			public Emotion npcEmotion;

			private bool addFlavorText = false;
			private string prependText;

			public void PresentToPlayer(SystemConversation sc, WindowConversation wc)
			{
				// Say some stuff
				if (primaryText.IsContent())
				{
					string flavourPreceed = addFlavorText ? "As I was saying...\n\n" : "";
					string addedInPrepend = prependText.IsContent() ? prependText + "\n\n" : "";
					// The saved keywords are merged back into the live set before the text is set,
					// because SetPrimaryConversationText clears the live set when it is done.
					sc.taggedKeywordsToHighlight.Merge(taggedKeywordsToHighlight);
					SetPrimaryConversationText(addedInPrepend + flavourPreceed + primaryText);
				}

				var availableOptions = dialogOptions.Where(x => x.IsAvailable(quest)).ToList();

				// Show response options
				wc.ClearPlayerOptions();
				foreach (var option in availableOptions)
				{
					wc.AppendConversationButton(option.GetText(quest),
						() => sc.OnQuestOptionSelect(option, option.GetNext(), quest),
						"");
				}
				// This needs a current NPC; with none, the call fails on null.
				Game.Instance.CurrentNPC.Personality.emotionalState.SetTemporaryEmotionState(npcEmotion);
			}

			public void SetPrimaryTextModifiers(bool addFlavor = false, string prependText = null)
			{
				this.addFlavorText = addFlavor;
				this.prependText = prependText;
			}
		}

		public void Initialize(Character character)
		{
			// Removed first so repeated Initialize calls never register the handler twice.
			Messenger<float>.RemoveListener(Events.PassHours, OnTimePassed);
			Messenger<float>.AddListener(Events.PassHours, OnTimePassed);

			// Unsubscribes before resubscribing so the TextGen events fire once each.
			ResetTaggedKeywordsState();

			TextGen.OnTokenSourceFound += ProcessTextGenTokenSourceAsSubjectKeyword;
			TextGen.OnKeywordTagged += ProcessTextGenHandleTaggedKeyword;

			UpdateCharactersPresent(true, character);
		}

		private void ResetTaggedKeywordsState()
		{
			TextGen.OnKeywordTagged -= ProcessTextGenHandleTaggedKeyword;
			TextGen.OnTokenSourceFound -= ProcessTextGenTokenSourceAsSubjectKeyword;
			taggedKeywordsToHighlight.Clear();
		}

		private void ProcessTextGenTokenSourceAsSubjectKeyword(object source, string replacementText)
		{
			// We could just immediately learn all of these, but for the sake of flavor it's better to
			// work out which might be known already.
			if (Game.Instance.subjectKnowledgeManager.LearnKeyword(source) == null)
				Game.Instance.subjectKnowledgeManager.LearnClosestRelatedSubject(source);
		}

		private Dictionary<string, object> taggedKeywordsToHighlight = new Dictionary<string, object>();
		private void ProcessTextGenHandleTaggedKeyword(string id, object obj)
		{
			// Duplicate ids are logged and the first object is kept.
			if (taggedKeywordsToHighlight.ContainsKey(id))
			{
				string error = $"This should not be happening, but supposedly unique id {id} for object {obj} already exists in {nameof(taggedKeywordsToHighlight)}";
				DLogger.Error(error, ErrorSeverity.Error, ProcessTag.NarrationEngine);
				return;
			}
			taggedKeywordsToHighlight.Add(id, obj);
		}

		private Character focusedCharacter = null;
		public Character GetCharacterPrimary(Character me = null)
		{
			// Returns the current NPC only if present; null when it is the caller passed as me.
			if (characters.None())
				return null;

			foreach (var c in characters)
			{
				// Don't allow a player to be the primary conversationalist if
				// the alternate PC is in the same location as them for some reason
				if (c == Game.Instance.CurrentNPC)
				{
					if (c == me)
						return null;
					return c;
				}
			}
			
			return null;
		}

		public List<Character> GetCharactersPresent()
		{
			return new List<Character>(characters);
		}

		public bool IsCharacterPresent(Character character)
		{
			return characters.Contains(character);
		}

		public bool IsCharacterWorker(Character character)
		{
			// Not a worker unless standing in a building that lists them.
			if (!(character.currentLocation is Building building)) {
				return false;
			}
			List<Character> workers = building.GetWorkers();
			if (!workers.Contains(character))
			{
				return false;
			}
			return true;
		}

		public void UpdatePlayerOptions()
		{
			// With no focused character or no current NPC (the conversation or the building left, as the trade window closes
			// with it) there is nothing to offer.
			if (focusedCharacter == null || Game.Instance.CurrentNPC == null)
				return;
			var available = focusedCharacter.GetCharacterVerbs();
			var attacks  =available.Where(x => x.Verb == Character.Verb.Attack).ToList();
								   
			var selected = new List<VerbAction>();

			// An attack verb, when available, always holds one of the three slots; the other slots
			// are picked at random.
			if (attacks.Count() > 0)
			{
				selected.Add(attacks[0]);
				available.Remove(attacks[0]);
				selected.AddRange(available.ChooseMultiple(PLAYER_MAX_VERBS - 1));
			}
			else
			{
				selected.AddRange(available.ChooseMultiple(PLAYER_MAX_VERBS));
			}

			UpdatePlayerOptionsInternal(selected);
		}

		private void LeaveInternal()
		{
			if (Game.Instance.player.currentLocation is Building building)
			{
				// In a building, leaving goes through the building's own leave menu action;
				// elsewhere it calls Leave directly.
				building.MenuOptionLeaveBuilding(building);
			}
			else
			{
				Leave();
			}
		}
			
		public static void Leave()
		{
			if (Instance != null)
			{
				Instance.focusedCharacter = null;
				Instance.ResetTaggedKeywordsState();
			}
			
			Game.Instance.ClearCurrentNPC();
			Game.Instance.TravelToParentLocation();
			
			if (WindowConversation.instance != null)
			{
				WindowConversation.instance.Hide();
			}
		}

		private void UpdatePlayerOptionsInternal(List<VerbAction> verbActions)
		{
			// While suppressed, other flows own the buttons and nothing is rebuilt here.
			if (suppressStandardVerbs)
				return;

			WindowConversation.instance.ClearPlayerOptions();

			PopulateQuestPrompts();

			PopulateTownsfolkQuestPrompts();

			var npc = Game.Instance.CurrentNPC;
			var location = Game.Instance.player.currentLocation;

			// Services
			if (npc?.Job.IsAbleToProvideServices() ?? false)
			{
				WindowConversation.instance.AppendConversationButton("What services do you offer? " + Tag.IconGold(),
					WindowConversation.instance.ShowTradeWindow, 
					"Open the services window for this location",
					PlayerConversationOptionUI.OptionType.Purchase);
			}

			// Verbs are shown in verbsInDialogPromptOrder order whatever order they were chosen
			// in; verbs not in that list are never shown.
			foreach (var verbAction in verbsInDialogPromptOrder.Select(verb => verbActions.Find(action => action.Verb == verb)).Where(x => x != null).ToList()) {
				string promptText = GetPrompt(verbAction.Verb);

				if (string.IsNullOrWhiteSpace(promptText))
				{
					// Falls back to the verb's own prompt when the spreadsheet has no line.
					promptText = verbAction.prompt;
				}

				WindowConversation.instance.AppendConversationButton(promptText,
					() => verbAction.Execute(Game.Instance.CurrentNPC),
					verbAction.GetTooltip(Game.Instance.CurrentNPC));
			}

			WindowConversation.instance.AppendConversationButton("Tell me more about <...>",
				LaunchSubjectPicker);

			WindowConversation.instance.AppendConversationButton("Leave",
				LeaveInternal);
		}

		public void PopulateQuestPrompts()
		{
			try
			{
				Character npc = GetCharacterPrimary();
				if (npc == null)
					return;

				List<QuestPrompt> questPrompts = QuestSystem.GetQuestPrompts(npc);
				Quest availableQuest = npc.GetAvailableQuest(GetRNGForNPC(npc));

				List<Quest> activeQuests = QuestSystem.GetActiveQuests(npc);

				// An NPC with nothing to offer and no active quest moves its index on, which
				// changes the seed GetRNGForNPC makes on the next visit.
				if (availableQuest == null && activeQuests.Count == 0)
					npc.availableQuestIndex += 1;

				foreach (var prompt in questPrompts)
				{
					foreach (var option in prompt.options)
					{
						string questIcon = prompt.quest.IsJobSkillQuest() ? Tag.IconJobQuest() : Tag.IconQuest();
						WindowConversation.instance.AppendConversationButton($"{option.GetText(prompt.quest)} {questIcon}",
							() => OnQuestFirstSelection(option, prompt.quest));
					}
				}

				bool conditionsMet = QuestSystem.Instance.hasTestQuest || npc.CanOfferQuest();

				if (availableQuest != null && conditionsMet)
				{
					// Marked uninitialized so InitializeQuestVariables runs again even if this
					// quest was offered before.
					availableQuest.initialized = false;
					if (availableQuest.InitializeQuestVariables(npc))
					{
						Player.Log($"Player was offered a new quest: {availableQuest.title}");

						QuestPrompt prompt = availableQuest.initialPrompt;
						foreach (var option in prompt.options)
						{
							if (option.IsAvailable(availableQuest))
							{
								// Only the first available option records the offer; later options
								// leave it as is.
								if (npc.offeredQuest == null)
									npc.offeredQuest = availableQuest;

								string questIcon = prompt.quest.IsJobSkillQuest() ? Tag.IconJobQuest() : Tag.IconQuest();

								WindowConversation.instance.AppendConversationButton($"{option.GetText(availableQuest)} {questIcon}",
									() => {
										// Accepting clears the offer and advances the index so the
										// next roll gives a different quest.
										npc.offeredQuest = null;
										npc.availableQuestIndex++;
										OnQuestFirstSelection(option, availableQuest);
									});
								// The test quest flag is used up by the first option shown.
								QuestSystem.Instance.hasTestQuest = false;
							}
						}
					}
					else
					{
						Player.Log($"Failed to initialize variables of new quest: {availableQuest.title}. A different quest will be offered next time.");
						npc.offeredQuest = null;
						// Advancing the index changes the seed, so a different quest is rolled
						// next time.
						npc.availableQuestIndex += 1;
					}
				}

				foreach (var quest in activeQuests)
				{
					// Abandoned quests get neither extension nor abandon prompts.
					if (QuestSystem.Instance.abandonedQuests.Contains(quest.guid))
						continue;

					// Try to create a time extension prompt - this will no-op if not eligible
					GenerateQuestExtensionPrompt(quest, npc);

					GenerateQuestAbandonPrompt(quest);
				}
			}
			catch (Exception e)
			{
				DLogger.Error(ErrorCode.RandomQuestLoadError, "Error encounterd loading quest prompts: " + e, ProcessTag.QuestSystem);
			}
		}
		private bool GenerateQuestExtensionPrompt(Quest quest, Character npc)
		{
			QuestPromptTimeExtension extensionPrompt = quest.extensionPrompt;
			if (extensionPrompt == null || !extensionPrompt.IsAvailable(npc, quest))
			{
				return false;
			}
			if (extensionPrompt.options == null || extensionPrompt.options.Count == 0)
			{
				return false;
			}
			DialogueOption extensionOption = extensionPrompt.options[0];
			if (!extensionOption.IsAvailable(quest))
			{
				return false;
			}
			extensionOption.text = GetPrompt(Character.Verb.QuestExtension);
			string questIcon = quest.IsJobSkillQuest() ? Tag.IconJobQuest() : Tag.IconQuest();
			WindowConversation.instance.AppendConversationButton(extensionOption.GetText(quest) + " " + questIcon, delegate
			{
				extensionPrompt.Select();
				// The handlers go on the shared option when it is chosen, which is once: the prompt is
				// not offered again, however often the prompts are rebuilt.
				extensionOption.OnCheckSuccess += delegate
				{
					HandleExtensionSuccess(quest);
				};
				extensionOption.OnCheckFail += delegate
				{
					HandleExtensionFail(quest);
				};
				OnQuestFirstSelection(extensionOption, quest);
			});
			return true;
		}

		private void HandleExtensionSuccess(Quest quest)
		{
			quest.dueDate.AddTime(quest.questDurationExtension);
			string response = Brain.GetResponse(Brain.EducationLevel.Low, Brain.Mood.Neutral, Brain.Stimulus.ApproveQuestExtension);
			SetPrimaryConversationText(TextGen.Instance.ReplaceAndTagKeywords(response, "", quest));
		}

		private void HandleExtensionFail(Quest quest)
		{
			string response = Brain.GetResponse(Brain.EducationLevel.Low, Brain.Mood.Neutral, Brain.Stimulus.DenyQuestExtension);
			SetPrimaryConversationText(TextGen.Instance.ReplaceAndTagKeywords(response, "", quest));
		}

		private void GenerateQuestAbandonPrompt(Quest quest)
		{
			DialogueOption abandonOption = new DialogueOption();
			abandonOption.text = GetPrompt(Character.Verb.QuestAbandon);
			DialogueOption dialogueOption = abandonOption;
			dialogueOption.text = dialogueOption.text + " (" + quest.title + ")";
			DialogueNode abandonResponse = new DialogueNode();
			// d2 chooses between a neutral and a disappointed reply.
			if (utility.d2() == 1)
			{
				abandonResponse.text = Brain.GetResponse(Brain.EducationLevel.Low, Brain.Mood.Neutral, Brain.Stimulus.QuestAbandonedNeutral);
				abandonResponse.emotion = Emotion.Neutral;
			}
			else
			{
				abandonResponse.text = Brain.GetResponse(Brain.EducationLevel.Low, Brain.Mood.Neutral, Brain.Stimulus.QuestAbandonedDisappointed);
				abandonResponse.emotion = Emotion.Sad;
			}
			abandonOption.next = abandonResponse;
			// This one quest is treated apart: abandoned in its starting phase it uses the tower
			// effect, after that it fails.
			if (quest.guid== "0fd81f2b16f34b3caf38e828fe50864c")
			{
				if (quest.startingPhase == quest.currentPhase)
				{
					QuestEffectAbandonQuestTower effectAbandonTowerQuest = new QuestEffectAbandonQuestTower();
					abandonOption.effects.Add(effectAbandonTowerQuest);
				}
				else
				{
					QuestEffectFailQuest effectEndQuest = new QuestEffectFailQuest();
					abandonOption.effects.Add(effectEndQuest);
				}
			}
			else
			{
				QuestEffectAbandonQuest effectAbandonQuest = new QuestEffectAbandonQuest();
				abandonOption.effects.Add(effectAbandonQuest);
			}
			string questIcon = quest.IsJobSkillQuest() ? Tag.IconJobQuest() : Tag.IconQuest();
			WindowConversation.instance.AppendConversationButton(abandonOption.GetText(quest) + " " + questIcon, delegate
			{
				OnQuestFirstSelection(abandonOption, quest);
			});
		}

		private void PopulateTownsfolkQuestPrompts()
		{
			try
			{
				Character npc = GetCharacterPrimary();
				if (npc == null)
					return;

				if (npc.Job.JobType != JobType.Innkeeper)
					return;

				// PotentialQuestGiverNPC is set only around each roll so quest checks can see
				// which NPC is being tested, and is reset after.
				var availableQuestProviders = npc.Hometown.npcs.Where(x => x != npc)
											.Where(x => QuestSystem.HasActiveQuestFor(x) == false)
											.Where(x => { QuestSystem.Instance.PotentialQuestGiverNPC = x; var quest = x.GetAvailableQuest(GetRNGForNPC(x)); QuestSystem.Instance.PotentialQuestGiverNPC = null; return quest != null; })
											.ToList();

				if (availableQuestProviders.Count > 0)
				{
					availableQuestProviders.Shuffle();

					List<string> templates = new List<string> { "Try {0}. {1}",
															"There's {0}. {1}",
															"I believe {0} needed a bit of help. {1}",
															"You might speak with {0}. {1}",
															"Rumor is that {0} is looking to hire. {1}"};

					WindowConversation.instance.AppendConversationButton($"Do you know anyone else who might have work for me? {Tag.IconQuest()}", () =>
					{
						// At least two providers are named, fewer if fewer exist.
						int providersRevealCount = utility.RandomRangeWeighted(2, templates.Count);

						SetPrimaryConversationText(String.Join("\n\n", availableQuestProviders.Take(providersRevealCount).Select(x =>
						{
							string name = x.FullName;
							string intro = new SubjectNounOptionsPerson(name, x.characterId).WhereIsPersonTransformedAnswers().Take().Replace(name, x.PronounObject);
							string text = templates.ChooseOne();
							// The name and job are left as TextGen tokens, filled from this
							// provider's own context below.
							text = string.Format(text, "`[npc.FullName]` the [npc.JobDescription]", intro);
							return TextGen.Instance.ReplaceAndTagKeywords(text, "", new NPCTextGenContext(x));
						})));
					});
				}
			}
			catch (Exception e)
			{
				DLogger.Error(ErrorCode.RandomQuestLoadError, $"Error encounterd loading townsfolk quest prompts: {e}", ProcessTag.QuestSystem);
			}
		}

		private System.Random GetRNGForNPC(Character npc)
		{
			// The seed joins world, player, character and quest index, so the same NPC gives the
			// same quest until its index changes.
			return new SquirrelNoise5.RandomSquirrelNoise($"World{Game.Instance.world.seed}-Player{Game.Instance.player.Seed}-Character{npc.characterId}-AvailableQuest{npc.availableQuestIndex}");
		}

		public void LaunchSubjectPicker()
		{
			void OnClose()
			{
				WindowConversation.instance.allowInteractingWithPlayerOptions = true;
			}

			WindowSubjectPanel window = WindowSubjectPanel.Create(Game.Instance.subjectKnowledgeManager.GetKnownKeywords());
			window.OnSelect += OnSubjectPickerOptionSelect;
			// Conversation buttons are locked while the subject panel is open and unlocked by its
			// close handler.
			WindowConversation.instance.allowInteractingWithPlayerOptions = false;
			window.OnClose += OnClose;
		}

		private void OnSubjectPickerOptionSelect(WindowSubjectPanel.PayloadOnSelectSubject subject)
		{
			SubjectNoun subjectNoun = subject.subjectNoun;
			var options = Game.Instance.subjectKnowledgeManager.GetOptionsForSubject(subjectNoun, this, (text) =>
			{
				SetPrimaryConversationText(text);
				ToggleStandardVerbs(false);
			});

			// Handle "None" state
			if (options.Count == 0)
			{
				ToggleStandardVerbs(false);
				return;
			}

			// On picking an option from the subject picker, hide all other verb options until this branch of conversation is complete (or the player has chosen to go back)
			ToggleStandardVerbs(true);
			foreach (var option in options)
			{
				WindowConversation.instance.AppendConversationButton(option);
			}

			WindowConversation.instance.AppendConversationButton("Tell me more about <...>",
				LaunchSubjectPicker);
			WindowConversation.instance.AppendConversationButton("Nevermind", () => ToggleStandardVerbs(false));
			WindowConversation.instance.AppendConversationButton("Leave", () => { ToggleStandardVerbs(false); LeaveInternal(); });
		}

		public void ToggleStandardVerbs(bool doOverride)
		{
			this.suppressStandardVerbs = doOverride;
			if (doOverride)
			{
				WindowConversation.instance.ClearPlayerOptions();
			}
			else
			{
				UpdatePlayerOptions();
			}
		}

		void OnTimePassed(float obj)
		{
			if (WindowConversation.instance != null)
			{
				// pass false to not to do the answer door logic every tick
				// ideally this logic would not run every tick
				UpdateCharactersPresent();
			}
		}

		private void UpdateCharactersPresent(bool answerDoor = false, Character forcedPrimary = null)
		{
			Character focus = null;
			List<Character> charactersPresent = new List<Character>();

			// If forcedPrimary is not null, 
			// make sure to add it into the list
			if (forcedPrimary != null)
			{
				charactersPresent.Add(forcedPrimary);
				focus = forcedPrimary;
			}

			if (Game.Instance.player.currentLocation is Building building)
			{
				// Answer the door - someone here may 'answer the door'
				// to defer conversation to (no one in an empty home or street)
				if (answerDoor && forcedPrimary != null)
				{
					focus = building.SomeoneToAnswerTheDoor();
					if (focus != null)
						charactersPresent.AddIfDistinct(focus);
				}

				// Include all workers and characters at this location
				// Order of this is important since most creative target is picked as primary interlocutor L
				charactersPresent = building.GetAllPeopleHere().Concat(charactersPresent).Distinct().ToList();
			}

			// If there is a forced primary, it resets it
			// occupyingCharactersFocus is used to do the logic above,
			// but once the other logic is done, use the forced primary again
			if (forcedPrimary != null)
			{
				// The door answerer was only needed for the list; the forced primary stays
				// focused.
				focus = forcedPrimary;
			}

			characters = charactersPresent;
			WindowConversation.SetCharacters(characters);


			// Include 'focus' if it's not already the same person
			if (focus != null && focus != focusedCharacter)
			{
				MakeCharacterPrimary(focus);
			}
		}

		private void MakeCharacterPrimary(Character newPrimary)
		{
			// The new primary must already be in characters, so the list is assigned before this
			// is called.
			if (!characters.Contains(newPrimary))
			{
				throw new Exception($"Trying to converse with character: {newPrimary} but they are not in this conversation");
			}

			focusedCharacter = newPrimary;
			Player.Log("Setting character " + newPrimary.FullName + " as the primary conversation NPC.");

			// show start menu for every outside interaction the character has
			newPrimary.currentLocation.ShowStartMenu();

			// regardless, all interactions start off with a greeting
			newPrimary.Meet(Game.Instance.player);
			QuestSystem.Instance.OnTalkTo(newPrimary);

			// A new primary always starts with standard verbs shown and the trade window closed.
			suppressStandardVerbs = false;
			HUDController.Instance.HideWindowTrade();

			SetPrimaryConversationText(newPrimary.GreetThePlayer());

			WindowConversation.UpdateRelationshipUI(newPrimary.RelationshipWithPlayer(), newPrimary, false, false);
		}

		public void OnQuestFirstSelection(DialogueOption option, Quest quest)
		{
			var next = option.GetNext();
			if (next != null)
			{
				// Any conditional effects aside, check if this sets in motion the situation where we'll lock the player
				// options down to basically what's available in here
				if (next.options != null && next.options.Any())
				{
					ToggleStandardVerbs(true);
				}

				OnQuestOptionSelect(option, next, quest);
			}
			else
			{
				// There's no more talk - write back text with this
				option.ApplyEffects(quest);
				EndQuestDialog();
			}
		}

		private void OnQuestOptionSelect(DialogueOption option, DialogueNode next, Quest quest)
		{
			// Effects apply before the next node is built, so the next text sees the state they
			// leave.
			option.ApplyEffects(quest);

			// If the player has picked a response but there is still more to say
			if (next != null)
			{
				// It's very important that we don't allow the quest dialog
				// to leak its tagged keywords into the casual conversation
				// options, so we'll make an in-memory temporary state
				// for temporary quest conversation states
				taggedKeywordsToHighlight.Clear();
				// The handler is attached only for the length of this GetText call, so characters
				// named in quest text are met by the current NPC and nowhere else.
				TextGen.OnTokenSourceFound += OnTokenSourceFoundCreateRelationship;
				string text = next.GetText(quest);
				TextGen.OnTokenSourceFound -= OnTokenSourceFoundCreateRelationship;

				// Add flavor text to the end of the description that describes
				// the durationg of the quest in a way that's easier for the player
				// to parse than the exact months/days/weeks/etc
				if (quest.questDuration != null)
				{
					// The duration sentence is added only when some reply on this node accepts the
					// quest.
					if (next.options != null && next.options.Any(x => x.effects.Any(y => y is QuestEffectAcceptQuest)))
					{
						string questDuration = quest.questDuration.GetTimeInLargest();
						text += " I need this done in about " + questDuration + ".";
					}
				}

				var options = next.options;

				// If we've reached a node that has no further responses, there's no real option except to wrap up here
				if (options == null || options.None())
				{
					SetPrimaryConversationText(text);
					EndQuestDialog();
				}
				else
				{
					// The keywords are copied because the live dictionary is cleared after each
					// text update; the copy lets the quest node be shown again with its highlights
					// after a subject detour.
					currentQuestDialog = new QuestDialogPreservation()
					{
						primaryText = text,
						taggedKeywordsToHighlight = new Dictionary<string, object>(taggedKeywordsToHighlight),
						quest = quest,
						dialogOptions = options,
						npcEmotion = next.emotion
					};

					currentQuestDialog.PresentToPlayer(this, WindowConversation.instance);
				}
			}
			else
			{
				EndQuestDialog();
			}

			void OnTokenSourceFoundCreateRelationship(object source, string unused)
			{
				if (!(source is Character referenced))
				{
					return;
				}
				Game.Instance.CurrentNPC.Meet(referenced);
			}
		}

		private void EndQuestDialog()
		{
			// An effect may have left the building (the rival's battle leaves it first), clearing the NPC and closing the window.
			Game.Instance.CurrentNPC?.Personality.emotionalState.ResetTemporaryEmotionState();
			// Unlocks verbs and drops the saved quest node so subject answers go back to plain
			// mode.
			suppressStandardVerbs = false;
			currentQuestDialog = null;

			WindowConversation.instance?.ClearPlayerOptions();

			UpdatePlayerOptions();
		}

		public void AddCharacters(params Character[] newCharacters)
		{
			characters.AddRangeDistinct(newCharacters.ToList());
			WindowConversation.SetCharacters(characters);
		}
		public static List<Brain.NPCResponseLine> prompts;

		private static bool ValidateRow(Brain.NPCResponseLine r)
		{
			bool gameEventIsPopulated = r.gameEvent != null;
			bool responseIsPopulated = r.response != null;
			// Rows with no event or no prompt are rejected at load.
			if (!gameEventIsPopulated || !responseIsPopulated) {
				return false;
			}
			return true;
		}

		static List<Brain.NPCResponseLine> GetPrompts(Character.Verb stimulus)
		{
			// Where never returns null, so the fallback never runs; an empty list is what
			// GetPrompt checks.
			return prompts.Where(x => x.gameEvent.Equals(stimulus.ToString(), StringComparison.InvariantCultureIgnoreCase)).ToList() ??
					new List<Brain.NPCResponseLine>();
		}

		/// <summary>
		/// Returns an empty string and logs when no line matches; one matching line is chosen at
		/// random otherwise. prompts must be loaded first.
		/// </summary>
		public static string GetPrompt(Character.Verb stimulus)
		{
			var responses = GetPrompts(stimulus);
			if (responses.Count == 0) {
				DLogger.Error(ErrorCode.PromptNotFound, $"Couldn't find any relevant lines for Stimulus {stimulus}", ProcessTag.CharacterVerbs);
				return string.Empty;
			}
			return responses.ChooseOne().response;
		}

		public static void LoadPlayerPrompts()
		{
			ExcelReaderEx<Brain.NPCResponseLine> exceler = new ExcelReaderEx<Brain.NPCResponseLine>
			{
				mapping = new List<FieldMap>
				{
					new FieldMap("Event", "gameEvent", true),
					new FieldMap("Prompt", "response")
				},
				RowValidator = ValidateRow
			};
			exceler.ReadAndParseExcel("Data/Prompts");
			prompts = exceler.data;

			DLogger.Log($"Loaded Player Prompts: {prompts.Count}", ProcessTag.DataLoading);
			// Logs the Purchase lines as a load check only.
			var list = GetPrompts(Character.Verb.Purchase);
			foreach (var prompt in list)
			{
				DLogger.Log("Testing Prompt: " + prompt.response, ProcessTag.DataLoading);
			}
		}

		public static void SetPrimaryConversationText(string text, bool updatePlayerOptions = true)
		{
			WindowConversation wc = WindowConversation.instance;
			if (wc == null) { return; }

			// It's very important to note that what we do here is obscure op-of-the-head black box garbage
			// The alternative is handling the conversation data all along the way in a way that simply isn't supportable
			// (I tried it and the amount of won't-work conditions ballooned)
			// So we'll do text parsing here to find keywords (that TextGen found as bing special in the first place) to find indexed rows
			// and create options associated with sensible actions based on topic. And for good measure, another principle difference here is
			// that we're not sweating repeating options .. we can repeat the same indivudal dialog piece reachable by many paths. So good news is
			// the player will usually have an idea of what are the right things to say and can successfully microtarget their conversation pathing
			// to talk about precisely what they want

			// If for some reason we show multiple conversation options for the same subject, we should
			// hide them.
			// It's not important which one we show when there are multiple suggestions.
			HashSet<object> subjectsAlreadyHighlighted = new HashSet<object>();
			// Keywords collected since the last clear are turned into subjects here; each subject
			// is highlighted once, so two tags naming the same subject give one highlight and the
			// later one is dropped.
			List<WindowConversation.KeywordPair> keywords = Instance.taggedKeywordsToHighlight
			.Select(kvp =>
			{
				try {
					SubjectNoun subjectNoun = Game.Instance.subjectKnowledgeManager.LearnKeyword(kvp.Value);
					if (subjectNoun == null) {
						return null;
					} else if (subjectsAlreadyHighlighted.Contains(subjectNoun)) {
						return null;
					}
					subjectsAlreadyHighlighted.Add(subjectNoun);
					return new WindowConversation.KeywordPair(kvp.Key, subjectNoun);
				} catch (Exception) {
					// Just swallows any missing basis trait errors
				}
				return null;
			})
			.Where(x => x != null)
			.ToList();

			wc.SetText(text, keywords,
				(_, obj) =>
				{
					if (!(obj is SubjectNoun subject)) { return; }

					var options = Game.Instance.subjectKnowledgeManager.GetOptionsForSubject(subject, Instance, (answerText) =>
					{
						// With no quest dialog in progress the answer replaces the text and
						// restores the standard verbs; during quest dialog it is prepended to the
						// saved quest text so the quest branch stays on screen.
						if (Instance.currentQuestDialog == null)
						{
							SetPrimaryConversationText(answerText);
							Instance.ToggleStandardVerbs(false);
						}
						else
						{
							Instance.currentQuestDialog.SetPrimaryTextModifiers(addFlavor: true, prependText: answerText);
							Instance.currentQuestDialog.PresentToPlayer(Instance, WindowConversation.instance);
						}
					});

					if (options.None()) { return; }

					// On picking an option from the subject picker, hide all other verb options until this branch of conversation is complete (or the player has chosen to go back)
					wc.ClearPlayerOptions();
					foreach (var option in options)
					{
						wc.AppendConversationButton(option);
					}
					wc.AppendConversationButton("Go back",
						// Skip this level of back navigation if we're not even in quest dialog state
						() =>
						{
							// Outside quest dialog, going back means returning to the standard
							// verbs; inside it, the saved quest node is shown again with the
							// flavour line and no prepended answer.
							if (Instance.currentQuestDialog == null)
							{
								Instance.ToggleStandardVerbs(false);
							}
							else
							{
								Instance.currentQuestDialog.SetPrimaryTextModifiers(addFlavor: true, prependText: null);
								Instance.currentQuestDialog.PresentToPlayer(Instance, WindowConversation.instance);
							}
						});
				},
				(_, obj) =>
				{
					if (!(obj is SubjectNoun subject)) { return; }
					try
					{
						string subjectName = UISubjectNoun.GetSubjectName(subject);
						string subjectNounTooltip = $"Click to learn more about {Tag.Highlight(subjectName)} from {Game.Instance.CurrentNPC.name}";
						Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(subjectNounTooltip));
					}
					catch (Exception) { }
				},
				() =>
				{
					Messenger.Broadcast(Events.HideTooltip);
				});

			// Options are always cleared, so with updatePlayerOptions false the player is left
			// with no buttons until something appends them.
			wc.ClearPlayerOptions();
			if (updatePlayerOptions)
			{
				Instance.UpdatePlayerOptions();
			}
			// Clearing after the text is set means each call only highlights keywords tagged since
			// the previous call; text set twice in a row loses the first call's tags.
			Instance.taggedKeywordsToHighlight.Clear();
		}

		public void Dispose()
		{
			characters.Clear();
			suppressStandardVerbs = false;
			focusedCharacter = null;
		}
	}
}
