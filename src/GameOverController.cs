/*
 * Runs the game-over screen as two timed DOTween stages, a death screen and then a funeral,
 * followed by a fade-out that returns to the title screen. Awake finds the UI pieces by custom
 * tag, OnEnable hooks up the two continue buttons, and Start launches the death stage. Each stage
 * is wrapped in a SequenceManager that plays its paused sequences one after another and is held in
 * currentSequence, where Update sends a left click or Space to skip ahead. The death screen's
 * button starts the funeral, and the funeral's button finishes any remaining funeral steps before
 * the final fade.
 */
using Defiance;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage {
	/// <summary>
	/// Stage flow is death screen, then funeral, then fade-out; every stage's UI state is set
	/// inside its own sequence callbacks rather than in the scene.
	/// </summary>
	[QFSW.QC.CommandPrefix("GameOverController.")]
	public class GameOverController : MonoBehaviour
	{
		public Image txtDead;
		/// <summary>
		/// Any inspector value in this field and the next is replaced in Awake by a tag lookup.
		/// </summary>
		public Image funeralTextContainer;
		public GameObject funeralTextLayout;
		public TextMeshProUGUI txtExplanation;
		
		private Image backgroundImage;
		private Image youDiedImage;

		private TMP_Text processingText;
		/// <summary>
		/// Needs at least four entries. Index 0 holds the opening remark, 1 is hidden, and 2 and 3
		/// hold the two halves of the closing remark.
		/// </summary>
		private List<TMP_Text> textBlocks;

		private Button continueButtonDead;
		private Button continueButtonFuneral;

		private CanvasGroup blackPanel;
		private CanvasGroup continueButtonDeadCanvasGroup;
		private CanvasGroup continueButtonFuneralCanvasGroup;
		private CanvasGroup youDiedImageCanvasGroup;

		/// <summary>
		/// Plays a list of paused DOTween sequences as consecutive steps. Each step's OnComplete
		/// handler marks it done and starts the next one, so starting the first step chains through
		/// the rest. stepNumber is -1 before Start and afterwards is the index of the current step.
		/// </summary>
		private class SequenceManager{
			public int stepNumber = -1;
			public List<SequenceStep> steps = new List<SequenceStep>();
			public SequenceManager(params Sequence[] animationSequences)
			{
				steps = new List<SequenceStep>();
				foreach (Sequence sequence in animationSequences) {
					AddDOTweenSequence(sequence);
				}
			}
			/// <summary>
			/// start plays the paused sequence. end completes it with callbacks, which jumps it to
			/// its final state and runs its OnComplete, so the handler below also fires when a step
			/// is skipped. All steps must be added before Start.
			/// </summary>
			public void AddDOTweenSequence(Sequence sequence){
				Action start = () => { sequence.Play(); };
				Action end = () => { sequence.Complete(withCallbacks: true); };
				var step = new SequenceStep(start, end);
				sequence.OnComplete(() => { 
					step.isComplete = true;
					RunNextStep();
				});
				steps.Add(step);
			}
			/// <summary>
			/// Only the last step's flag is checked, because steps complete in order.
			/// </summary>
			public bool IsComplete => steps?.Last()?.isComplete ?? true;
			public void Start(){
				stepNumber = -1;
				RunNextStep();
			}
			/// <summary>
			/// After the last step completes, this returns at the first check and stepNumber stays
			/// on that last index. Example with three steps: step 1 finishing moves stepNumber from
			/// 1 to 2 and plays step 3, and step 3 finishing returns at once.
			/// </summary>
			public void RunNextStep(){
				if (IsComplete) return;
				if (stepNumber >= 0)
					steps[stepNumber].end();
				stepNumber++;
				if (IsComplete) return;
				steps[stepNumber].start();
			}
			/// <summary>
			/// Handles a skip input. If the current step is still running, end() completes it, and
			/// its OnComplete handler then advances to and starts the next step. If the step has
			/// already finished, only the last step can be in that state, so RunNextStep returns
			/// without doing anything.
			/// </summary>
			public void CompleteCurrentStepOrStartNextStep(){
				if (stepNumber >= steps.Count) {
					return;
				}
				var step = steps[stepNumber];
				if (!step.isComplete)
					step.end();
				else {
					RunNextStep();
				}
			}
		}
		private class SequenceStep{
			public Action start;
			public Action end;
			public bool isComplete = false;
			public SequenceStep(Action start, Action end){
				this.start = start;
				this.end = end;
			}
		}

		/// <summary>
		/// Receives the skip input from Update. It is replaced by each new stage and is null until
		/// the first stage is built.
		/// </summary>
		SequenceManager currentSequence = null;

		/// <summary>
		/// The YouDiedImage and continue-button objects are each looked up twice: once for their
		/// Image or Button, and once for the CanvasGroup that their fades use.
		/// </summary>
		void Awake(){
			blackPanel = gameObject.GetChildByCustomTag<CanvasGroup>("BlackPanel");
			backgroundImage = gameObject.GetChildByCustomTag<Image>("BackgroundImage");
			youDiedImage = gameObject.GetChildByCustomTag<Image>("YouDiedImage");
			youDiedImageCanvasGroup = gameObject.GetChildByCustomTag<CanvasGroup>("YouDiedImage");
			processingText = gameObject.GetChildByCustomTag<TMP_Text>("ProcessingText");
			funeralTextContainer = gameObject.GetChildByCustomTag<Image>("TextBlockContainer");
			funeralTextLayout = gameObject.GetChildByCustomTag("TextBlockLayout");

			textBlocks = gameObject.GetChildrenByCustomTag<TMP_Text>("TextBlock");

			continueButtonDead = gameObject.GetChildByCustomTag<Button>("ContinueButtonDead");
			continueButtonFuneral = gameObject.GetChildByCustomTag<Button>("ContinueButtonFuneral");
			continueButtonDeadCanvasGroup = gameObject.GetChildByCustomTag<CanvasGroup>("ContinueButtonDead");
			continueButtonFuneralCanvasGroup = gameObject.GetChildByCustomTag<CanvasGroup>("ContinueButtonFuneral");
		}
		void OnEnable(){
			// Starts opaque so nothing shows before the death sequence fades the panel away.
			blackPanel.alpha = 1;
			continueButtonDead.onClick.AddListener(ClickContinueOnDeathScreen);
			continueButtonFuneral.onClick.AddListener(ClickContinueOnFuneralScreen);
		}
		void Start(){
			StartDeathScreen();
		}

		void Update(){
			if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)) {
				currentSequence?.CompleteCurrentStepOrStartNextStep();
			}
		}

		/// <summary>
		/// A single-step stage. The timeline runs as follows: the reset callback at 0s, the music
		/// fade at 3s, the black panel fading out from 6s to 8s, the stinger at 9s, the image
		/// fading in from 9s to 12s, the text shown from 13s to 17s and faded by 18s, and the
		/// continue button visible at 19s.
		/// </summary>
		public void StartDeathScreen(){
			currentSequence = null;
			DLogger.Log("Beginning the death background display.");
			SequenceManager sequenceManager = new SequenceManager(
				DOTween.Sequence()
					.Pause()
					.AppendCallback(() => {
						// Puts every element back to a known state so the stage looks the same
						// however the screen was left.
						blackPanel.alpha = 1;
						youDiedImageCanvasGroup.alpha = 0;
						foreach (var block in textBlocks)
							block.alpha = 0;
						funeralTextContainer.color = new Color(1, 1, 1, 0);
						continueButtonDeadCanvasGroup.alpha = 0;
						// Only the death button is active, so the funeral button cannot be clicked
						// during this stage.
						continueButtonDeadCanvasGroup.gameObject.SetActive(true);
						continueButtonFuneralCanvasGroup.gameObject.SetActive(false);
						backgroundImage.sprite = SpriteCache.GetImage("GameOver/Death_Default");
						processingText.text = "Inviting guests to your funeral...";
						processingText.alpha = 0;
						MasterAudioObjectController.PlaySoundDirect("AMB_DeathScreen");
					})
					.AppendInterval(3)
					.AppendCallback(() => {
						MasterAudioObjectController.FadeMusic(0, 3);
					})
					.AppendInterval(3)
					.Append(blackPanel.DOFade(0, 2))
					.AppendInterval(1)
					.AppendCallback(()=>{
						MasterAudioObjectController.PlaySoundDirect("MX_Stinger_DeathScreen");
					})
					.Append(youDiedImageCanvasGroup.DOFade(1, 3))
					.AppendInterval(1)
					.Append(processingText.DOFade(1, 1))
					.AppendInterval(3)
					.Append(processingText.DOFade(0, 1))
					.Append(continueButtonDeadCanvasGroup.DOFade(1, 1))
				);
			currentSequence = sequenceManager;
			currentSequence.Start();
		}
		
		/// <summary>
		/// The funeral stage replaces currentSequence, so later skip input goes to the funeral
		/// instead of the finished death sequence.
		/// </summary>
		private void ClickContinueOnDeathScreen(){
			StartFuneralScreen();
			// Disabling the Button component ignores further clicks, and clearing the selection
			// leaves it without keyboard focus.
			continueButtonDead.enabled = false;
			EventSystem.current.SetSelectedGameObject(null);
		}
		
		/// <summary>
		/// Builds three steps. The first fades to black, swaps in the funeral scene, and ends with
		/// the opening remark shown. The second and third each reveal one closing line, and the
		/// third also fades in the continue button. Each step's trailing interval lets it finish on
		/// its own, and a click skips ahead.
		/// </summary>
		public void StartFuneralScreen(){
			DLogger.Log("Beginning the funeral.");
			var sequenceManager = new SequenceManager();
			currentSequence = null;
			sequenceManager.AddDOTweenSequence(DOTween.Sequence()
				.Pause()
				.Append(blackPanel.DOFade(1, 2))
				.AppendCallback(()=>{
					youDiedImageCanvasGroup.alpha = 0;
					continueButtonDeadCanvasGroup.gameObject.SetActive(false);
					continueButtonFuneralCanvasGroup.alpha = 0;
					continueButtonFuneralCanvasGroup.gameObject.SetActive(true);
					processingText.alpha = 0;
						foreach (var block in textBlocks)
							block.alpha = 0;
					funeralTextContainer.color = new Color(1, 1, 1, 0);
					// Re-enables the button that the previous run of this stage disabled.
					continueButtonFuneral.enabled = true;
					MasterAudioObjectController.PlaySoundDirect("AMB_Funeral_Unmarked");
					backgroundImage.sprite = SpriteCache.GetImage("GameOver/Funeral_Unmarked");
					// Moves block 3 into the layout group so it is arranged with the others. The
					// exit sequence moves it back under this object.
					textBlocks[3].transform.SetParent(funeralTextLayout.transform);
				})
				.AppendCallback(()=>{
					MasterAudioObjectController.PlaySoundDirect("MX_Funeral_Unmarked");
				})
				.Append(blackPanel.DOFade(0, 2))
				.AppendInterval(2)
				.Append(funeralTextContainer.DOFade(1, 2))
				.AppendInterval(2)
				.Append(textBlocks[0].DOFade(1, 1))
				.AppendInterval(2)
			);
			// The opening text is set while the stage is being built. The closing pair is picked
			// only once here, so both halves that the later callbacks write come from the same
			// entry.
			textBlocks[0].text = LayoutText(GetOpeningRemarks());
			textBlocks[1].gameObject.SetActive(false);
			string[] closings = GetClosingRemarks();
			var sequenceA = DOTween.Sequence()
				.Pause()
				.AppendCallback(()=>{
					textBlocks[2].text = LayoutText(closings[0]);
				})
				.Append(textBlocks[2].DOFade(1, 1))
				.AppendInterval(2);
			sequenceManager.AddDOTweenSequence(sequenceA);
			var sequenceB = DOTween.Sequence()
				.Pause()
				.AppendCallback(()=>{
					textBlocks[3].text = LayoutText(closings[1]);
				})
				.Append(textBlocks[3].DOFade(1, 1))
				.AppendInterval(2)
				.AppendInterval(1)
				.Append(continueButtonFuneralCanvasGroup.DOFade(1, 1));
			sequenceManager.AddDOTweenSequence(sequenceB);

			currentSequence = sequenceManager;
			currentSequence.Start();
		}

		/// <summary>
		/// Only reachable once the funeral's final step has faded the button in.
		/// </summary>
		private void ClickContinueOnFuneralScreen(){
			continueButtonFuneral.enabled = false;
			EventSystem.current.SetSelectedGameObject(null);
			// Each call completes one step, and its handler starts the next. The loop stops once
			// the last step is complete, so all funeral text is fully shown before it fades.
			while (!currentSequence.IsComplete) {
				currentSequence.CompleteCurrentStepOrStartNextStep();
			}
			var sequenceManager = new SequenceManager();
			currentSequence = null;
			// The exit timeline: block 0 fades from 0s to 2s, block 2 from 4s to 6s, and block 3
			// from 6s to 11s, while black covers the screen over 10s. AppendCallback lands at the
			// end, so ReturnToMainMenu fires at 11s. Because this is a single step, a click
			// completes it and calls ReturnToMainMenu at once.
			sequenceManager.AddDOTweenSequence(DOTween.Sequence()
				.Pause()
				.AppendCallback(()=>{
					textBlocks[3].transform.SetParent(gameObject.transform);
				})
				.Append(blackPanel.DOFade(1, 10))
				.Insert(0, textBlocks[0].DOFade(0, 2))
				.Insert(4, textBlocks[2].DOFade(0, 2))
				.Insert(6, textBlocks[3].DOFade(0, 5))
				.AppendCallback(ReturnToMainMenu)
			);
			currentSequence = sequenceManager;
			currentSequence.Start();
		}

		/// <summary>
		/// Returns whichever of the five remarks ChooseOne picks. StartFuneralScreen passes it
		/// through LayoutText into block 0.
		/// </summary>
		private string GetOpeningRemarks()
			=> ExtensionMethodList.ChooseOne(new List<string> {
				"Your tattered grave flag flutters in the breeze as the laborers throw dirt on you and the other poor souls. A cripple. A thief. A drunk. The foreman clears his throat to say a few words for the dead.",
				"Your body thumps into the pit, its fall broken by a handful of corpses which have preceded you. The bailiff drones out a few dreary words of ceremony.",
				"The last corpse slides into the pit beside you. The clerk makes a half-hearted attempt to read the ritual words by the light of the gravediggers' flickering lantern.",
				"The last body has been dumped, the last shovelful of dirt has been thrown, the grave flag has been tied. The undertaker rattles off a list of names. Yours is near the end.",
				"The woods resound with hammer blows as the gravediggers pound the marker into place beside your eternal resting place. Their labor almost obscures the words of the priest.",
			});
		/// <summary>
		/// Fills player pronouns into five blessings and returns the one chosen by ChooseOne, with
		/// str and a space placed in front.
		/// </summary>
		private string GetQuestRemarks()
		{
			string str = "";
			var player = Game.Instance.player;
			var answers = new List<string> {
				$"May {player.his} soul be gathered into the sanctuaries of Edar-Ara-Lunin.",
				$"May {player.he} rest peacefully until the Green King walks among us at last.",
				$"Elhandarin judge {player.him} rightly.",
				$"May {player.he} receive {player.his} reward from Teotin's own hand.",
				$"Let {player.his} memory live on.",
			};
			return $"{str} " + answers.ChooseOne();
		}
		/// <summary>
		/// Each entry is a pair. Element 0 goes to textBlocks[2] and element 1 goes to
		/// textBlocks[3].
		/// </summary>
		private string[] GetClosingRemarks()
			=> ExtensionMethodList.ChooseOne(new List<string[]>(){
					new []{	"Like the others beside you, your time has come and gone and left only a fleeting impression on the world. Like them, you will be forgotten the moment the gravediggers turn their backs.",
							"Another life, come to nothing."},
					new []{	"More bodies follow, and soon the only evidence that you ever existed has disappeared beneath the crude bundles of rope and rough cloth.",
							"Before the first shovelful of dirt descends, you have already been forgotten."},
					new []{	"Shadows stretch through the woods, casting a shroud over you and the other nameless dead. Earth fills your grave. Darkness follows.",
							"The sun sets on another unremarkable life."},
					new []{	"Now the creak of the undertaker's wagon fades into distance. Soon, the only sound is the groan of the wind. All that you might have been has come to this: a few words muttered over a mass grave in the wilderness. Somewhere, an owl calls.",
							"And then the woods are as empty as your life."},
					new []{	"Before the men are even out of sight, the underbrush is already rustling with things come to tear your flesh. Your only consolation is that you are near the bottom of the mound of dead.",
							"Maybe your bedfellows will buy you a few weeks of peace before you are reduced to vermin fodder."},
				});
		/// <summary>
		/// Enlarges the first capitalizeNumberOfChars characters to 2.4 times block 0's font size,
		/// using TextMeshPro rich-text tags. Example: with fontSize 20, "Another" becomes
		/// "&lt;line-height=30&gt;&lt;size=48&gt;A&lt;/size&gt;nother&lt;/line-height&gt;".
		/// Substring throws if the text is shorter than capitalizeNumberOfChars.
		/// </summary>
		private string LayoutText(string text, int capitalizeNumberOfChars = 1){
			float fontSize = textBlocks[0].fontSize*2.4f;
			string start = text.Substring(0, capitalizeNumberOfChars);
			string end = text.Substring(capitalizeNumberOfChars);
			return $"<line-height={30}><size={fontSize}>{start}</size>{end}</line-height>";
		}
		private List<string> GetFuneralOfficiatorText(){
			Character player = Game.Instance?.player;
			// Without a running game it builds a placeholder player from gender, birth date and a
			// generated first name, so the pronoun and FullName lookups below still work.
			if (player == null) {
				DLogger.Error(50, "No player instance found. Are you just testing the Game Over screen? Creating a placeholder character instead.", ErrorSeverity.Medium, ProcessTag.UI);
				player = new Player();
				player.Set(Facts.gender, true);
				player.Set(Facts.birth, new WorldDate(0, 1, 1));
				player.Set(Facts.firstName, WorldGenerator.names.GenerateFirstName(utility.random, true));
			}
			// Each AddRandom call receives one group of alternatives. The groups run in speech
			// order: identifying the body, poverty, being unremarkable, career, blessing, and an
			// invitation to speak.
			var opening = new List<string>();
			opening.AddRandom($"Which one is this? They all look the same in their sacks. I think this is {player.FullName}.");
			opening.AddRandom($"{player.He} had so little coin to his name that we're actually losing money on {player.his} funeral.",
								$"{player.He} died with barely a penny to {player.his} name.",
								$"{player.FullName} was remarkably poor. It's actually quite extraordinary how poor {player.he} was.",
								$"{player.His} life may have been hard, but at least {player.he} never had to fight the constant battle of how to spend great wealth wisely. Or maybe {player.he} did and {player.he} lost. Anyway, this {(player.IsMale ? "guy" : "lady")} was broke.",
								$"Many have declared poverty to be a blessing in disguise. If that's so, then {player.FullName} was blessed beyond measure.",
								$"I would call {player.him} poor, but I don't want to exaggerate {player.his} wealth.",
								$"{player.He} was so poor that we had to sell {player.his} shoes and teeth to buy a burial shroud. And then it was too short."
			);
			opening.AddRandom($"{player.He} was neither loved nor hated.",
								$"{player.He} was neither good enough to be loved nor bad enough to be hated nor bold enough to be in the least bit interesting.");
			opening.AddRandom($"{player.His} magical career was just getting started.",
								$"{player.His} magical career was cut off before it had a chance to come to fruition.");
			opening.AddRandom($"May {player.his} soul be gathered into the sanctuaries of Edar-Ara-Lunin.");
			opening.AddRandom("Would anyone like to say a few words?",	
								"That's all I've got. Anyone else?",
								"I'm afraid that's all I know.",
								"Sorry, they didn't tell me much. Feel free to speak up if you'd like to add something."
			);
			return opening;
		}
		/// <summary>
		/// All five strings are built before ChooseOne runs, so Game.Instance.world is read on
		/// every call, whichever text is chosen.
		/// </summary>
		private string GetFuneralNarrationText()
			=> ExtensionMethodList.ChooseOne(new List<string> {
			"Your tattered grave flag flutters in the breeze as the laborers hastily throw dirt on you and the other poor souls. A cripple. A thief. A nameless stranger hauled from the mill pond. Like them, your time has come and gone and left little impression on the world. Like them, you will be forgotten the moment the gravediggers turn their backs. Another life, come to nothing.",
			"Your body thumps into the pit, its fall broken by a handful of corpses which have preceded you. The bailiff drones out a few dreary words of ceremony. More bodies follow, and soon the only evidence that you ever existed has disappeared beneath the crude bundles of rope and rough cloth. Before the first shovelful of dirt descends, you have already been forgotten.",
			"The last corpse slides into the open pit beside you. The clerk makes only a half-hearted attempt to read the ritual words by the light of the gravediggers' flickering lantern before abandoning them to their gloomy task. Shadows stretch through the woods, casting a shroud over you and the other nameless dead. Earth fills your grave. Darkness follows. The sun sets on another unremarkable life.",
			"The last body has been dumped, the last shovelful of dirt has been thrown, the grave flag has been tied. Now the creak of wooden wheels fades into the distance as the undertaker's wagon winds its way homeward. Soon, the only sound is the groan of the dull, implacable wind. All that you might been and might have done has come to this: a few badly pronounced words muttered over a mass grave in the wilderness. Somewhere, an owl calls. And then the woods are as empty as your life.",
			"The woods resound with hammer blows as the gravediggers pound the marker into place beside your eternal resting place.  Before they're even out of sight, the underbrush is already rustling with things come to tear your flesh and gnaw your bones. Your only consolation is that you are near the bottom of the mound of unwanted dead. Maybe your bedfellows will buy you a few weeks of peace before your legacy is reduced to vermin fodder and returned to the cold clay of " + Game.Instance.world.name + ".",
		});

		/// <summary>
		/// Runs as the exit sequence's last callback, or straight away when that sequence is
		/// skipped.
		/// </summary>
		public void ReturnToMainMenu(){
			MasterAudioObjectController.PlaySound("StopGameOverSounds");	//Without this, the music would continue playing even after the next level had been loaded.
			ApplicationMaster.Instance.ReturnToTitleScreen().DLogMultithreadedExceptions();
		}
	}
}
