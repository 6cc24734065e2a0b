using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Archmage.Combat;
using QFSW.QC;
using QFSW.QC.Actions;
using Defiance;
using Newtonsoft.Json;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


namespace Archmage
{
	[CommandPrefix("ApplicationMaster.")]
	public class ApplicationMaster : MonoBehaviour
	{
		private static ApplicationMaster instance;

		public static ApplicationMaster Instance
		{
			get
			{
				if (instance == null)
				{
					Debug.LogError("ApplicationMaster was created using new() rather than on game start. This might be because we were using tooling outside of gameplay.");

					instance = new ApplicationMaster();
				}

				return instance;
			}
		}

		public static bool HasInstance => instance != null;

		public const int UnityErrorCode = 1;

		public SettingsFile Settings { get; private set; }

		public List<Resolution> SupportedResolutions {
			get {
				List<Resolution> resolutions = Screen.resolutions.Where(r => utility.IsGivenRatio(16, 9, r.width, r.height)).ToList();
				if (resolutions.Count == 0)
				{
					resolutions.Add(new Resolution {width = 3840, height = 2160});
					resolutions.Add(new Resolution {width = 2560, height = 1440});
					resolutions.Add(new Resolution {width = 1920, height = 1080});
					resolutions.Add(new Resolution {width = 1600, height = 900});
					resolutions.Add(new Resolution {width = 1280, height = 720});
				}

				// This displays resolutions given the display they're currently using
				List<Resolution> displayRes = resolutions
												.Where(r => r.width <= Screen.mainWindowDisplayInfo.width && r.height <= Screen.mainWindowDisplayInfo.height).ToList()
												.Distinct().OrderByDescending(s => s.width).ToList();

				if (displayRes.Count == 0)
				{
					DLogger.Error(
						831,
						"No 16:9 resolutions supported on this display. Every display should support at least one, even at lower resolutions. Game may be unplayable on this device.",
						ErrorSeverity.Critical,
						Tags.Display);
				}

				return displayRes;
			}
		}

		public static string ResolutionToString(Resolution r)
		{
			return $"{r.width}x{r.height}";
		}

		public void InitializeSettings()
		{
			bool isSaveRequired = false;

			if (Settings.textScalingPercentage < 100) {
				Settings.textScalingPercentage = SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck() ? 130 : 100;
				UIBlocks.UpdateTextScaling(TextScaling);
				isSaveRequired = true;
			}
			
			if (Settings.resolution == "")
			{
				Resolution ideal = Screen.currentResolution;
				var res = SupportedResolutions;
				Resolution initialRes = res.Find(r => r.width == ideal.width && r.height == ideal.height);

				if (initialRes.width == 0)
					initialRes = res.First();

				Settings.resolution = ResolutionToString(initialRes);

				isSaveRequired = true;
			}
			if (Settings.qualityLevel == "")
			{
				Settings.qualityLevel = QualitySettings.names[QualitySettings.names.Length - 1];
				isSaveRequired = true;
			}

			if (isSaveRequired)
				Settings.Save();


			UIBlocks.UpdateTextScaling(TextScaling);
		}

		private static string IniFile => Application.persistentDataPath + "/ini.json";

		public string persistentPath;
		public string persistentSavePath;

		public static bool isInitialized = false;

		private static UnityEngine.SceneManagement.Scene baseScene;

		private static readonly List<string> GameplaySceneNames = new() { "Intro", "Birth", "Location", "Dungeon", "MageTower", "CombatTestScene", "!MageTower" }; // "Main" isn't considered a gameplay scene because it's a  collection of gameplay related sub-scenes.

		public string sceneLoadedOnTop;

		public const string SCENE_NAME_BASE = "Base";
		public const string SCENE_NAME_GAMEPLAY_BASE = "Main";
		public const string SCENE_NAME_START = "TitleScreen";
		public const string AUTO_SAVE_FOLDER_NAME = "Archmage";
		public const string AutosaveFile = "Autosave";

		public AmbientOcclusionController ambientOcclusion;

		private WorldGenScreen worldGenScreen;
		public WorldGenScreen WorldGenScreen {
			get
			{
				if (worldGenScreen is null)
				{
					worldGenScreen = FindObjectOfType<WorldGenScreen>(true);
					
					if(worldGenScreen is null)
					{
						DLogger.Error(3, "WorldGenerationScreen couldn't be found.", Tags.Research);
						return null;
					}

					worldGenScreen.data = new WorldGenData();
				}

				return worldGenScreen;
			}
		}

		private static ErrorNotificationUI errorNotificationUI;

		private static readonly Thread mainThread = Thread.CurrentThread;

		public static Thread MainThread => mainThread;

		private static bool isTestingScene = false;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)] // BeforeSplashScreen is unreliable for building GameObjects on start because it can yield to other scripts.
		private static void OnGameStart()
		{
			var scene = SceneManager.GetSceneAt(0);
			if (SceneManager.sceneCount > 0 && scene.name.Length > 0 && scene.name[0] == IgnoreOnChar) 
			{
				isTestingScene = true;
			}
			else
			{
				isTestingScene = false;

				SceneManager.LoadScene(SCENE_NAME_BASE);
				baseScene = SceneManager.GetSceneAt(0);
			}
			
			UnityUtility.InstantiatePermanentInstanceOf<ApplicationMaster>();

			Application.logMessageReceivedThreaded += OnUnityErrorLogged;
		}

		private void Awake()
		{
			instance = this;

			persistentPath = Application.persistentDataPath;
			persistentSavePath = persistentPath + "/" + Files.Games;

			#if !UNITY_EDITOR
			// Log static debug data to Unity output log for easy reporting.
			Debug.Log(RegionalInfo.CurrentInfo.ToDebug());
			#endif

			Settings = SettingsFile.Load();

			// Game saves of the old format may exist from earlier versions, which the game will choke up on when it tries to read them.
			GameSaveSystem.CheckForIncompatibleSaveFiles();

			// For static initialization, which must be done on the UnityThread (so basically at any point for extensions we might use).
			DLogger.TryCatchHelper(DLogger.SetUpStaticSettings, () => "initializing DLogger", Tags.General);

			audioMixer = Resources.Load<AudioMixer>("MasterAudio/Mixer");
		}

		private void Start()
		{
			if (isTestingScene)
			{
				DLogger.Log($"Not running full startup logic for {nameof(ApplicationMaster)} because we are in a testing scene (a scene starting with \"{IgnoreOnChar}\").", Tags.Loading);
				return;
			}

			var startupQueue = new LoadActionQueue();
			startupQueue.Add(StartInitialization, "Beginning initialization");
			GameSaveSystems.DataLoader.Load(startupQueue);
			startupQueue.Add(() => SceneManager.LoadSceneAsync("AudioInstances", LoadSceneMode.Additive).ToAsync(), "Loading audio data");
			startupQueue.Add(FinishInitialization, "Finishing startup");
			startupQueue.Add(RunStartupSettings, "Loading initial scene");

			LoadingScreenManager.SetInitialLoadingQueue(startupQueue);
		}

		private void StartInitialization()
		{
			isInitialized = false;

			SetMixerBusValue("MasterVolume", MasterVolume);
			SetMixerBusValue("MusicVolume", MusicVolume);
			SetMixerBusValue("SFXVolume", FXVolume);
			SetMixerBusValue("NPCVoiceVolume", NPCVoiceVolume);
			SetMixerBusValue("NarratorVolume", NarratorVolume);

			SetFramerate();
			SetVSync();
			SetGameSpeed();

			Defiance.SaveSystem.SaveDataPackResources.SetUpStaticData();
		}

		private void FinishInitialization()
		{
			MasterAudio.MasterVolumeLevel = 100f;
			MasterAudio.PlaylistMasterVolume = 100f;

			isInitialized = true;
			DLogger.Log("Initialized ApplicationMaster properly.", Tags.Loading);
		}

		public float HowLongToRead(string text)
		{
			return Constants.baseFadeTime + utility.CountWord(text) * Constants.timePerWord;
		}

		private AudioMixer audioMixer;

		private void SetMixerBusValue(string bus, float soundLevel)
		{
			if (soundLevel > 1) {
				DLogger.Error(7, "Attempted to set a MixerBusValue over 1. This would be deafening. Setting to 1.", ErrorSeverity.Development, Tags.Music);
				soundLevel = 1;
			}

			float percentBetweenMinAndMax = utility.PercentBetweenTwoNumbers(soundLevel, 0.005f, 1.0f); // Slider Values can never go below 0.005f
			
			// Clamp minimum sound to prevent vanishing (DB imperceptibility below a certain threshold, need a minimum value)
			if(percentBetweenMinAndMax <= 0) percentBetweenMinAndMax = 0.005f;

			// Convert the sound value to DB
			float soundDB = Mathf.Log(percentBetweenMinAndMax) * 20f;


			audioMixer.SetFloat(bus, soundDB);
		}

		public float MusicVolume
		{
			get => Settings.musicVolume;
			set
			{
				Settings.musicVolume = value;
				Settings.Save();
				if (MasterAudio.Instance != null)
					SetMixerBusValue("MusicVolume", value);
				else
					DLogger.Error(5,"Tried to change music volume, but no MasterAudio instance was found.", Tags.Music);
			}
		}

		public float FXVolume
		{
			get => Settings.fxVolume;
			set
			{
				Settings.fxVolume = value;
				Settings.Save();
				if (MasterAudio.Instance != null)
					SetMixerBusValue("SFXVolume", value);
				else
					DLogger.Error(6,"Tried to change music volume, but no MasterAudio instance was found.", Tags.Music);
			}
		}

		public float MasterVolume
		{
			get => Settings.masterVolume;
			set
			{
				Settings.masterVolume = value;
				Settings.Save();
				SetMixerBusValue("MasterVolume", value);
			}
		}

		public float NPCVoiceVolume
		{
			get => Settings.npcVoiceVolume;
			set
			{
				Settings.npcVoiceVolume = value;
				Settings.Save();
				SetMixerBusValue("NPCVoiceVolume", value);
			}
		}

		public float NarratorVolume
		{
			get => Settings.narratorVolume;
			set
			{
				Settings.narratorVolume = value;
				Settings.Save();
				SetMixerBusValue("NarratorVolume", value);
			}
		}

		public int TextScaling
		{
			get => Settings.textScalingPercentage;
			set
			{
				Settings.textScalingPercentage = value;
				Settings.Save();

				UIBlocks.UpdateTextScaling(value);
			}
		}

		public int GameSpeed
		{
			get => Settings.gameSpeedPercentage;
			set
			{
				Settings.gameSpeedPercentage = value;
				Settings.Save();

				SetGameSpeed();
			}
		}

		public bool IsUserTyping
		{
			get
			{
				GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
				if (selectedObj == null) return false;
				UnityEngine.UI.InputField inputField = selectedObj.GetComponent<UnityEngine.UI.InputField>();
				TMP_InputField tmpInputField = selectedObj.GetComponent<TMP_InputField>();
				if (inputField == null && tmpInputField == null) return false;

				return inputField?.isFocused ?? tmpInputField.isFocused;
			}
		}

		public bool IsQuantumConsoleActive => QuantumConsole.Instance != null && QuantumConsole.Instance.IsActive;

		public bool IsUserTypingOrIsConsoleActive => IsQuantumConsoleActive || IsUserTyping;

		public static void RegisterErrorNotificationUI(ErrorNotificationUI ui)
		{
			errorNotificationUI = ui;
		}

		private static void OnUnityErrorLogged(string condition, string stackTrace, LogType type)
		{
			ErrorData unityData = new()
				{
					message = condition,
					stackTrace = stackTrace,
					code = UnityErrorCode
				};

			switch (type)
			{
				default: unityData.severity = ErrorSeverity.Critical; break;
				case LogType.Warning: unityData.severity = ErrorSeverity.Information; break;
				case LogType.Log: unityData.severity = ErrorSeverity.Information; break;
				case LogType.Exception: unityData.severity = ErrorSeverity.Critical; break;
			}

			Instance.ProcessLoggedErrors(unityData);
		}

		
		public static void OnDLoggerErrorLogged(LogData logData)
		{
			if (!HasInstance)
				return;

			if (instance.Settings == null)
				return;

			// Convert logData into more easily serialized ErrorData object; better for historical saving purposes too.
			ErrorData errorData = new()
				{
					message = $"{logData.GetLogCode(true)}{logData.GetLogId(true)}{logData.GetTags(true)}[ThreadId:{logData.threadId}] {logData.GetMessage(true)}",
					stackTrace = logData.GetStackTrace(true),
					severity = logData.severityLevel,
					code = logData.code
				};

			instance.ProcessLoggedErrors(errorData);
		}

		public ErrorPostData errorPostData = new ErrorPostData();

		private void ProcessLoggedErrors(ErrorData errorData)
		{
			errorPostData.OnLogData(errorData);

			if (!Constants.DevMode)
				return;

			if (errorNotificationUI == null)
				return;

			errorNotificationUI.errorQueue.Enqueue(errorData);
		}

		public event Action OnCloseSession;

		public void CloseSession() => OnCloseSession?.Invoke();

		private void Update()
		{
			InputHandler();
		}

		public void OnDetectingPiratedCopy()
		{
			if (QuantumConsole.Instance != null) {
				QuantumConsole.Instance.Deactivate();

				if(QuantumConsole.Instance.gameObject is not null)
					Destroy(QuantumConsole.Instance.gameObject);
			}

			var scene = SceneManager.GetSceneByName(sceneLoadedOnTop);
			foreach (var obj in scene.GetRootGameObjects())
				Destroy(obj);

			var dialog = WindowConfirmDialog.Create(new WindowConfirmDialogData
			{
				title = "Uh oh.",
				description = "We had trouble validating your game license with Steam.\n"
							+ "Please try reinstalling through Steam, which should correct the issue.",
				confirmText = "Quit Game",
				displayDeny = false,
				displayButtons = true
			});
			dialog.OnConfirm += Application.Quit;
		}

		public static IEnumerator RunAsyncTaskWithCallback(Action asyncTask, Action callback)
		{
			var t = Task.Run(
				async () => await ThreadManager.Instance.RunOnNewThread(asyncTask)
								.DLogMultithreadedExceptions()
			).DLogMultithreadedExceptions();

			while (!t.IsCompleted)
				yield return null;

			if (!t.IsCompletedSuccessfully)
			{
				Debug.LogError("Task failed or canceled!");
				yield break;
			}
			callback();
		}

		private void OnApplicationQuit()
		{
			AlienFXController.Instance.Disable();
			Application.logMessageReceivedThreaded -= OnUnityErrorLogged;
		}
		
		#region Settings Adjustments

		public static bool isSaving
		{
			get {
				return Defiance.SaveSystem.SaveSystem.IsUsingSaveThread || GameSaveSystems.GameSaver.isSaveSystemRunning;
			}
		}
		public static bool isLoading
		{
			get {
				return GameSaveSystem.isLoadSystemRunning;
			}
		}

		private void InputHandler()
		{
			if (isTestingScene)
				return;

			HandleMouseInput();

			if (IsUserTypingOrIsConsoleActive)
				return;

			if(Input.GetKeyDown(Keys.TurnOnDevMode))
			{
				if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
				{
					Constants.DevMode = !Constants.DevMode;
					
					if (Constants.DevMode is true)
						Game.Instance?.Notice("Dev Mode Enabled! Your power surpasses Raistlin!");
					else
						Game.Instance?.Notice("Dev Mode Disabled! Your power wanes.");
				}
			}

			CheckGlobalKeyBindings();

			if (DeveloperTools.IsDevToolTriggerable() && DeveloperTools.CheckKeyPressed())
				return;

			if (HUDController.Instance && HUDController.Instance.currentScene) {
				HUDController.Instance.currentScene.KeyHandler();
				return;
			}

			if (SceneCombat.instance) {
				SceneCombat.instance.KeyHandler();
			}
		}

		private Vector3 startClickLocation;
		public bool registerLeftClicks;
		private const float MaxClickMoveDistance = 15f;
		private const char IgnoreOnChar = '!';

		public void HandleMouseInput()
		{
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				startClickLocation = Input.mousePosition;
				registerLeftClicks = true;
			}

			if (registerLeftClicks && Vector3.Distance(Input.mousePosition, startClickLocation) > MaxClickMoveDistance)
			{
				registerLeftClicks = false;
			}
		}

		private void CheckGlobalKeyBindings()
		{
			if (Constants.DevMode && Input.GetKeyDown(Keys.DieRoll))
			{
				Messenger<Action<int>>.Broadcast(Events.ThrowDie, null);
			}

			if (Input.GetKeyDown(Keys.Screenshot))
			{
				TakeScreenshot();
			}
		}

		public void TakeScreenshot()
		{
			string prefix = "Archmage Rises";
			string filename = $"{prefix} {DateTime.Now.Year}-{DateTime.Now.Month.ToString().PadLeft(2, '0')}-{DateTime.Now.Day.ToString().PadLeft(2, '0')} {DateTime.Now.Hour.ToString().PadLeft(2, '0')}-{DateTime.Now.Minute.ToString().PadLeft(2, '0')}-{DateTime.Now.Millisecond.ToString()}.png";

			ScreenCapture.CaptureScreenshot(filename);

			LoggerEx.Log("Screenshot " + filename + " saved.");
		}

		#endregion

		#region Settings Functions

		public static void ChangeStartupSettings(StartupSettings settings)
		{
			if (settings is null)
			{
				File.Delete(IniFile);
				return;
			}
			
			using FileStream fs = File.Create(IniFile);
			using StreamWriter streamWriter = new StreamWriter(fs, Encoding.UTF8, 4096, true);
			using JsonWriter writer = GetJsonTextWriter(streamWriter); // Don't need using on the underlying object because serializer already controls the stream. Just need when reading since that Stream wasn't previously ordered.

			var serializer = GetSerializer();
			serializer.Serialize(writer, settings, typeof(StartupSettings));
		}

		public StartupSettings GetStartupSettings()
		{
			if (!File.Exists(IniFile)) return null;

			var serializer = GetSerializer();
			StartupSettings startupSettings;
			try
			{
				using FileStream fs = File.OpenRead(IniFile);
				using StreamReader stream = new StreamReader(fs);
                using MultiJsonTextReader reader = new MultiJsonTextReader(stream, serializer);
				startupSettings = serializer.Deserialize<StartupSettings>(reader);
			} catch (Exception e) {

                DLogger.Error(332, e.Message, Tags.General);

				return null;
			}

			return startupSettings;
		}

		public void RunStartupSettings()
		{
			StartupSettings settings = GetStartupSettings();
			if (settings is null)
				settings = new StartupSettings { setup = SCENE_NAME_START, devMode = false, demoMode = false };


			Constants.DevMode = settings.devMode;

			var argsStr = settings.setup.Split('^');
			var args = argsStr;

			string argsType = args?[0] ?? string.Empty;
			switch (argsType)
			{
				default:
					StartCoroutine(LoadSceneOnTop(settings.setup));
				break;

				case SCENE_NAME_START:
					_ = ReturnToTitleScreen().DLogMultithreadedExceptions(); // Explicitly calling this b/c restarting from the title screen might end up having a different state than just directly starting at the appropriate part of the scene.
				break;

				case "NewGameSimple":
					int demoSize = 20;
					WorldGeneratorSettings newGrid = new() { worldName = AutosaveFile, isGeneratingHistory = false };
					newGrid.hexMapGeneratorSettings.SetWidthHeightDirectly(new Range(demoSize, demoSize), new Range(demoSize, demoSize));

					_ = CompleteStartNewGame(newGrid).DLogMultithreadedExceptions();
				break;

				case "NewGameFull":

					_ = CompleteStartNewGame().DLogMultithreadedExceptions();
				break;

				case "ContinueGame":
					_ = LoadMostRecentGameFile().DLogMultithreadedExceptions();
				break;

				case "QuestNew":

					if (args is not null && args.Length > 1)
						_ = StartNewGameWithQuest(args[1]).DLogMultithreadedExceptions();
					else
						_ = CompleteStartNewGame().DLogMultithreadedExceptions();
				break;

				case "QuestContinue":

					if (args is not null && args.Length > 1)
						_ = ContinueWithQuest(args[1]).DLogMultithreadedExceptions();
					else
						_ = LoadMostRecentGameFile().DLogMultithreadedExceptions();
				break;
			}

			ChangeStartupSettings(null); // wipe the startup settings
		}

		#region JSON Serialization Helpers
		private static JsonTextWriter GetJsonTextWriter(StreamWriter stream)
		{
			return new JsonTextWriter(stream)
			{
				IndentChar = '\t',
				Indentation = 1,

				Formatting = Formatting.Indented,
				CloseOutput = false, // Underlying stream is disposed by serializer if CloseOutput is true. Our code will handle this: see above.
				AutoCompleteOnClose = true // In case someone improperly uses this reader in the future.
			};
		}


		private static JsonSerializer GetSerializer()
		{
			return new JsonSerializer
			{
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				TypeNameHandling = TypeNameHandling.All,
				Formatting = Formatting.Indented
			};
		}
		#endregion JSON Serialization Helpers

		#endregion Settings Functions

		#region New Game Functions

		private async Task CompleteStartNewGame(WorldGeneratorSettings settings = null)
		{
			Game.ClearOldDataAndCaches();
			if (settings is null)
			{
				// Create settings if none are passed in.
				settings = new WorldGeneratorSettings();
				settings.worldName = AutosaveFile;
			}

            Game gameFromInstance = await settings.GenerateWorld(false).DLogMultithreadedExceptions();
			await StartGameFromInstance(gameFromInstance).DLogMultithreadedExceptions();
		}

		private async Task StartNewGameWithQuest(string quest)
		{
			EncounterCharacterCreation.skip = true;

			await CompleteStartNewGame();

			Game.Instance.RunNowOrOnceGameHasLoaded(() => {
				HUDController.Instance.worldGenSummaryScreen.OnSummaryContinue();
				WorldGenScreen.OnDetailsContinue();

				// create quest
				DeveloperTools.DevQuest.SpawnTestQuest(quest, false);
	
				// move party to quest
				QuestSystem.MovePlayerToTestQuestLocation();
			});
		}

		private async Task ContinueWithQuest(string quest)
		{

			await LoadMostRecentGameFile();

			GameSaveSystem.OnAfterLoading += () => {
				
				Game.Instance.RunNowOrOnceGameHasLoaded(() => {

					// create quest
					DeveloperTools.DevQuest.SpawnTestQuest(quest, false);
		
					// move party to quest
					QuestSystem.MovePlayerToTestQuestLocation();
				});
			};
		}

		#endregion

		#region Scene Loading

		public IEnumerator LoadSceneOnTop(string sceneName, bool canReload = true)
		{
			if (!canReload && sceneLoadedOnTop == sceneName)
				yield break;

			bool isGameplayScene = GameplaySceneNames.Contains(sceneName);
			bool isComingFromGameplayScene = GameplaySceneNames.Contains(this.sceneLoadedOnTop);
			bool isSceneGameplayBaseLoaded = SceneManager.GetSceneByName(SCENE_NAME_GAMEPLAY_BASE).IsValid();

			// loads gameplay base only when loading gameplay sub-scenes for the first time, and only when base hasn't already been loaded.
			if (isGameplayScene && !isComingFromGameplayScene && !isSceneGameplayBaseLoaded && sceneName != SCENE_NAME_GAMEPLAY_BASE)
				yield return SceneManager.LoadSceneAsync(SCENE_NAME_GAMEPLAY_BASE, LoadSceneMode.Additive);
			
			// unloads gameplay base only when loading non-gameplay scenes, when coming from gameplay scenes and base has already been loaded.
			if (!isGameplayScene && isComingFromGameplayScene && isSceneGameplayBaseLoaded)
				yield return SceneManager.UnloadSceneAsync(SCENE_NAME_GAMEPLAY_BASE);

			// Avoid unloading base just because we were already in it. (We don't want to do unnecessary work.)
			if (this.sceneLoadedOnTop != null && this.sceneLoadedOnTop != SCENE_NAME_GAMEPLAY_BASE)
			{
				yield return SceneManager.UnloadSceneAsync(this.sceneLoadedOnTop);
			}

			this.sceneLoadedOnTop = sceneName;
			yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

			ResetResolution();
		}

		public IEnumerator UnloadGameplayScenes()
		{
			if (SceneManager.GetSceneByName(SCENE_NAME_GAMEPLAY_BASE).IsValid())
			{
				yield return SceneManager.UnloadSceneAsync(SCENE_NAME_GAMEPLAY_BASE);
			}
			if (this.sceneLoadedOnTop != null && this.sceneLoadedOnTop != SCENE_NAME_GAMEPLAY_BASE)
			{
				yield return SceneManager.UnloadSceneAsync(this.sceneLoadedOnTop);
			}
			this.sceneLoadedOnTop = null;
		}

		public async Task ReturnToTitleScreen()
        {
			Player.Log("Return to title screen");
			LoadActionQueue returnAction;
			returnAction = new LoadActionQueue();

			returnAction.Add(async () => await StartCoroutine(UnloadGameplayScenes()).ToAsync().DLogMultithreadedExceptions(), "Closing the gameplay scenes");

			returnAction.Add(CloseSession, "Sending session close event");

			returnAction.Add(() => {
					Messenger<TownVicinity>.Broadcast(Events.TownVicinityChanged, TownVicinity.AwayFromTowns);
				}, "Turning off town music");

			returnAction.Add(MasterAudio.StopMixer, "Stopping sounds");
			returnAction.Add(() => errorNotificationUI.Clear(), "Resetting error notifications");

			returnAction.Add(Messenger.Clear, "Clearing messages");
			returnAction.Add(Sequencer.Clear, "Clearing sequences");
			returnAction.Add(() => { DOTween.Clear(true); }, "Clearing animations");

			returnAction.Add(SceneCombat.Dispose, "Clearing combat data");
			returnAction.Add(Game.ClearOldDataAndCaches, "Closing game session");

			returnAction.Add(async () => await StartCoroutine(LoadSceneOnTop(SCENE_NAME_START)).ToAsync().DLogMultithreadedExceptions(), "Loading Start Scene");

			await DoLoadingScreen(returnAction, LoadingType.RandomImages).DLogMultithreadedExceptions();

        }


		public async Task LoadMostRecentGameFile()
		{
			Player.Log("Load most recent game file.");
			string currentModName = Settings.lastGamePlayedFileName;
			string worldPath = string.Empty;
			string savedGamePath = instance.persistentSavePath + currentModName;
			string legacyGamePath = instance.persistentPath + "/" + currentModName;


			// Check to see if player has a save file from the old build date.
			DateTime lastBuildTime = default;
			if (File.Exists(savedGamePath))
				lastBuildTime = File.GetLastWriteTime(savedGamePath);

			DateTime currentBuildTime = default;
			if (File.Exists(legacyGamePath))
				currentBuildTime = File.GetLastWriteTime(legacyGamePath);

			// Use explicit Saves folder path.
			if(currentBuildTime > lastBuildTime)
				worldPath = instance.persistentPath + "/";

			// Use standard Saves folder path.
			else
				worldPath = instance.persistentSavePath ?? "";


			LoadActionQueue loadActions;

			if (!Directory.Exists(worldPath + currentModName))
			{
				var files = GameSaveSystem.GetAllSaveFileInfoAtPath(Files.Games);

				// Nothing to load: abort
				if (files.Count is 0)
					return;

				currentModName = files[0].Name;
			}

			
			loadActions = new LoadActionQueue();
			GameSaveSystems.GameLoader.Load(loadActions, worldPath, currentModName);
			await StartGameFromInstance(null, isFromSaveFile: true, loadActions).DLogMultithreadedExceptions();
		}

		public async Task ExitAndReloadMostRecentGameFile()
		{
			await ReturnToTitleScreen();
			await LoadMostRecentGameFile();
		}

		public async Task<bool> DoLoadingScreen(LoadActionQueue loadingScreenActions, LoadingType loadingType = LoadingType.RandomImages)
		{
			return await LoadingScreenManager.Instance.StartLoadingScreen(loadingScreenActions, loadingType).DLogMultithreadedExceptions();
		}

		


		public IEnumerator LoadSceneUsingCoroutine(string name)
		{
			yield return StartCoroutine(Instance.LoadSceneOnTop(name));
        }

		#endregion Scene Loading

        #region Save Loading
        public async void SaveGame()
		{
			// Either allows for passthrough async, or relies on fire and forget logic
			await SaveGameInternal().DLogMultithreadedExceptions();
		}

        private async Task SaveGameInternal()
		{
			if (Game.Instance == null)
			{
				DLogger.Error(8, "Attempted to save when we weren't in a game.", ErrorSeverity.Development, Tags.Save);
				return;
			}

			Player.Log("Saving game");
			OnSaving();

			using (DLogger.Track("Saving game data.", Tags.Save))
			{
                var actions = new LoadActionQueue();
                GameSaveSystems.GameSaver.Save(actions, Game.Instance, Instance.persistentSavePath, Game.Instance.AutoSaveFolderName);
				await actions.TryRunLoadActions();
			}
		}

		private void OnSaving()
		{
			Game.Instance.measureCumulativePlayTime.Save();

			Facts.RemoveExpiredFacts();
		}

        #endregion Save Loading

        public async Task StartGameFromInstance(Game game, bool isFromSaveFile = false, LoadActionQueue passAlongQueue = null)
		{
			var queue = passAlongQueue == null ? new LoadActionQueue() : passAlongQueue;

            DLogger.Log(RegionalInfo.CurrentInfo.ToDebug(), Tags.General);

			queue.Add(
				() => {
					if (game == null)
					    game = Game.Instance;

					if (game is null) DLogger.Error(9, "Could not find a valid Game instance to load.", Tags.General);
				}, "Locating the game assets", LoadActionFlag.Nonblocking);

			queue.Add(
				() => {
					// Seed the game world
					string seed = DateTime.Now.Ticks.GetHashSQN5().ToString();
					DLogger.Log("Starting Game with seed " + seed, Tags.General);
					Player.Log("Starting Game with seed " + seed);

					// random needs to be seeded before anything is generated.
					System.Random random = utility.NewRandom(seed);
					utility.SetRandom(random);
					Game.InitializeGlobalRNGs(random);
				}, "Setting new random seed"
			);

			queue.Add(
				() => { game.FinalNewGameSetup(isFromSaveFile); }, "Finishing setup"
			);

			queue.Add(
				() => errorNotificationUI.Clear(), "Resetting error notifications"
			);

			queue.Add(
				async () => await StartCoroutine(LoadSceneOnTop(SCENE_NAME_GAMEPLAY_BASE)).ToAsync().DLogMultithreadedExceptions(), "Loading scene"
			);

			queue.Add(
				() => game.OnFinishLoading(), "Completing game loading"
			);

			queue.Add(
				async () => await HUDController.Instance.ChangeSceneSetup(game.sceneSetup).ToAsync().DLogMultithreadedExceptions(), "Dropping you into the world..."
			);

			await DoLoadingScreen(queue).DLogMultithreadedExceptions();
		}

		public WindowConfirmDialog ShowWarningMessage(string message, Action onConfirm = null, Action onDeny = null, bool displayButtons = true)
		{
			var dialog = WindowConfirmDialog.Create(new WindowConfirmDialogData
			{
				title = message,
				displayButtons = displayButtons,
			});
			if (onConfirm != null) dialog.OnConfirm += onConfirm;
			if (onDeny != null) dialog.OnCancel += onDeny;
			return dialog;
		}

		#region Setter Logic

		public void ResetResolution()
		{
			SetResolution(Settings.resolution);
		}

		public void SetResolution(string resolution)
		{
			string[] xAndY = resolution.Split('x');

			if (xAndY.Length < 2)
				return;

			int.TryParse(xAndY[0], out var xAsInt);
			int.TryParse(xAndY[1], out var yAsInt);

			var fullscreenMode = Settings.isFullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;

			if (Settings.resolution != "")
			{
				if (Screen.currentResolution.width == xAsInt)
				{
					if (Screen.currentResolution.height == yAsInt && Screen.fullScreenMode is var s &&
						s == fullscreenMode)
					{
						DLogger.Log(
							"Tried to change the current resolution and screen size to the same value. Ignoring change request.",
							Tags.Screen);
						return;
					}
				}
			}

			Screen.SetResolution(xAsInt, yAsInt, fullscreenMode);

			if (Settings.resolution != resolution)
			{
				Settings.resolution = $"{xAsInt}x{yAsInt}";
				Settings.Save();
			}
		}

		private Game GetGameFromList(List<object> objs)
		{
			foreach (var obj in objs)
				if (obj is Game game)
					return game;
			return null;
		}

        public void SetFramerate()
        {
            Application.targetFrameRate = Settings.capFramerate ? Math.Max(Constants.MinFramerate, Settings.capFramerateMax) : -1;
        }

		public float GetFramerate()
		{
            return Settings.capFramerate ? Settings.capFramerateMax : -1;
        }

		public string GetFramerateDescription(float value)
		{
			return value >= Constants.MinFramerate ? Mathf.Floor(value).ToString() : "Unlimited";
		}

		
        public void SetFramerateSetting(float value)
		{
			int prev = Settings.capFramerateMax;

			bool capFramerate = true;
			if (value < Constants.MinFramerate)
			{
				if (value > Constants.MinFramerate / 2.0f) {
					value = Constants.MinFramerate;
					capFramerate = true;
				}
				else
				{
					value = -1;
					capFramerate = false;
				}
			}


			Settings.capFramerateMax = (int)value;
			Settings.capFramerate = capFramerate;

			
			if (prev != Settings.capFramerateMax)
			{
				Settings.Save();
				SetFramerate();
			}
		}

		public void DeleteSaveFiles()
		{
			string modPath = Application.persistentDataPath + "/" + Files.Worlds;
			string savePath = Application.persistentDataPath + "/" + Files.Games;

			// Have to recreate these folders, as modded saves will be deleted distinctly from world files
			Directory.Delete(modPath, true);
			Directory.CreateDirectory(modPath);

			Directory.Delete(savePath, true);
			Directory.CreateDirectory(savePath);
		}

		public void SetVSync()
		{
			QualitySettings.vSyncCount = Settings.vsync ? 1 : 0;
		}

		public void SetGameSpeed()
		{
			Time.timeScale = Settings.gameSpeedPercentage.ToPercent();
		}

		#endregion

		public void QuitGame()
		{
			Application.Quit();
		}

		public void ValidateApplicationState()
		{
			var textPros = FindObjectsOfType<TextMeshPro>(true);
			var textUIs = FindObjectsOfType<TextMeshProUGUI>(true);
			var materials = new List<UnityEngine.Material>();

			// Compile list of materials detected from UI elements (can't set via bitfield as per Unity API for TMPro)
			for (int i = 0; i < textUIs.Length; i++)
			{
				var element = textUIs[i];
				materials.AddIfDistinct(element.fontSharedMaterial);
			}

			// Iterate across world elements and warn dev if material is shared between UI
			for (int i = 0; i < textPros.Length; i++)
			{
				var element = textPros[i];

				if (materials.Contains(element.fontSharedMaterial))
				{
					DLogger.Error(333,
						$"TextMeshPro element {element.GetHierarchyAsString()} uses same Material Preset ({(element.fontSharedMaterial == null ? "NULL" : element.fontSharedMaterial.name)}) as at least one TextMeshProUGUI element in the scene. Change the element to use a separate Material Preset, or text display may break on screen, resulting in disappearing text.", ErrorSeverity.Development, Tags.TMPro);
				}
			}

			DLogger.Log($"Completed test of {nameof(TextMeshPro)} elements' ({textPros.Length}) material presets against {nameof(TextMeshProUGUI)} elements' ({textUIs.Length}) material presets.", Tags.Loading);
		}
	}
}
