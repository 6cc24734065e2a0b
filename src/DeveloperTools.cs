/*
 * Holds developer-only tooling for the running game: a key-to-action shortcut table polled by
 * CheckKeyPressed, a reflection helper that builds objects from type names in the Archmage
 * namespace, and many nested static classes whose methods the QFSW Quantum Console exposes through
 * [Command], grouped by [CommandPrefix]. IsDevToolTriggerable is the gate on dev mode and a held
 * Shift key; CheckKeyPressed does no gating of its own. Most commands read or change live state
 * through singletons such as Game.Instance, HUDController.Instance and
 * SystemConversation.Instance, so they need a loaded game. Several commands share the static
 * fields declared here: the shared random generator, the core-stat lock, the forced dice value and
 * the D20 override. Commands that return IEnumerator<ICommandAction> are interactive: the console
 * runs each yielded action, such as a Choice whose callback stores the user's pick, before the
 * method resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Archmage;
using Archmage.UI.SubjectPanel;
using Defiance;
using DarkTonic.MasterAudio;
using UnityEngine;
using QFSW.QC;
using QFSW.QC.Actions;

namespace Archmage
{
	//Use this class for accessing useful tools for testing and development of the game.
	public static class DeveloperTools
	{
        /// <summary>
        /// Shared generator used by most commands below that need randomness. It is created once,
        /// when the class is first touched. SpringTrap declares its own local generator, and
        /// GoToNearestDungeon passes utility.random, so neither of those draws from this one.
        /// </summary>
        public static System.Random random = Defiance.utility.NewRandom();
        /// <summary>
        /// Public and static, so any code can read it. Within this class it is only written, by
        /// DevPlayer.LockCoreStats.
        /// </summary>
        public static bool isLockingCorePlayerStats = false;
        
		/// <summary>
		/// Maps each key to the action CheckKeyPressed runs in the frame that key goes down. A
		/// Dictionary holds one action per key, and a repeated key in this initializer would make
		/// Add throw while the class is being initialised. Several entries forward to nested
		/// command classes: K goes to DevMap.ToggleKnowAllMap, which picks the dungeon map or the
		/// hex map itself, and N gives the current NPC +20 relationship.
		/// </summary>
		public static Dictionary<KeyCode, Action> shortcutKeys = new Dictionary<KeyCode, Action>
		{
            {KeyCode.G, () => DevPlayer.GetGold(10000)},
            {KeyCode.H, () => DevPlayer.RefillHP()},
            {KeyCode.K, () => DevMap.ToggleKnowAllMap()},
            {KeyCode.L, () => DevPlayer.LightAdd()},
            {KeyCode.N, () => DevNPC.Current.RelationshipAdjust(20)},
            {KeyCode.R, () => Game.Instance?.player?.Refresh()},
            {KeyCode.S, () => DevPlayer.RefillStamina()},
            {KeyCode.T, () => DevTutorial.ResetAll()},
            {KeyCode.U, () => DevTown.MeetEveryone()},
            {KeyCode.Semicolon, () => DevPlayer.LightRemove()},
            {KeyCode.PageUp, () => DevDungeon.GoUpALevel()},
            {KeyCode.PageDown, () => DevDungeon.GoDownALevel()},
            {KeyCode.F1, () => Game.Instance?.DumpState()},
            {KeyCode.Alpha5, () => DevPlayer.DevStat.AdjustAll(5)},
            {KeyCode.Alpha6, () => DevDungeon.Generate()},
            {KeyCode.E, () => DevMap.AddTestRainMoistureModifierToAllLandLocations()},
            {KeyCode.D, () => DevMap.AddTestDroughtMoistureModifierToAllLandLocations()}
		};

        public static int buffsAvailablePosition = 0;
        public static bool allowBlocking = true;
        public static string testLogFile = @"Assets\Resources\Data\CombatScenarios\Errors\log.txt";

		public static List<string> scenarios;
		public static int scenarioCurrent = -1;
		public static bool scenarioLoading = false;
        /// <summary>
        /// Written by DevGame.ForceDiceValue. The command's description treats 0 as off, which is
        /// also this field's starting value.
        /// </summary>
        public static int diceRollForced = 0;
		public static string scenarioPathLoad = @"Data\CombatScenarios\";

		/// <summary>
		/// Looks up a type named "Archmage." followed by text, then builds it with its
		/// parameterless constructor. Type.GetType is given no assembly name, so it only searches
		/// the calling assembly and the core library, and a nested type would need the '+'
		/// separator in text. It logs an error and returns default (null for reference types) when
		/// the type is missing or isn't a T. Activator.CreateInstance throws instead of returning
		/// when the type is abstract or has no public parameterless constructor. AddBuff,
		/// AddItemByTypeName, BuildBuildingHere and AddResource build their objects through this.
		/// </summary>
		public static T CreateInstanceByTypeName<T>(string text)
		{
			var type = Type.GetType("Archmage." + text);
			if (type == null)
			{
				DLogger.Error("Could not find type by name " + text + ".");
				return default;
			}

			// The object is constructed before the T check, so the constructor of a type that
			// turns out not to be a T still runs before the error is logged.
			var instance = Activator.CreateInstance(type);
			if (!(instance is T)) {
				DLogger.Error("Could not create an instance by name " + text + ".");
				return default;
			}

			return (T)instance;
		}

		/// <summary>
		/// Returns true only when dev mode is on (or ignoreDevMode is set) and either Shift key is
		/// held right now. Input.GetKey reports a held key on every frame, not just the frame it
		/// went down, so the result stays true for as long as Shift is down.
		/// </summary>
		public static bool IsDevToolTriggerable(bool ignoreDevMode = false)
		{
			if (!Constants.DevMode && !ignoreDevMode) //Cannot use developer commands if I am not a developer.
			{
				return false;
			}

			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks every shortcut and runs the action of each key whose GetKeyDown is true this
		/// frame. Two shortcut keys pressed in the same frame both fire, in the dictionary's
		/// enumeration order. Returns whether any action ran. Neither dev mode nor Shift is checked
		/// here.
		/// </summary>
		public static bool CheckKeyPressed()
		{
			bool pressedKey = false;

			foreach (var keyToActionPair in shortcutKeys)
			{
				if (Input.GetKeyDown(keyToActionPair.Key))
				{
					// An exception thrown by an action leaves this loop, so keys later in the
					// enumeration are not checked that frame.
					keyToActionPair.Value.Invoke();
					pressedKey = true;
				}
			}

			return pressedKey;
		}

		/// <summary>
		/// Returns the debug text of RegionalInfo.CurrentInfo as it stands when called.
		/// </summary>
		public static string CurrentRegionalInfo()
		{
			return RegionalInfo.CurrentInfo.ToDebug();
		}
        
        /// <summary>
        /// Runs two choices in sequence: first which character, then which query or action, and
        /// then types out the returned string. Each Choice stores the pick through its callback.
        /// The method relies on the console running that callback before it resumes, so target and
        /// callChoice are set by the time they are used.
        /// </summary>
        [Command]
        [CommandDescription("A layered call that lets you specify a character and get whatever information on them you want.")]
        public static IEnumerator<ICommandAction> DevCharacterActions() 
        {
            // Keys are the labels shown to the user. The "Player", "CurrentNPC" and numbered
            // "Sidebar" prefixes keep them distinct, which matters because Dictionary.Add throws
            // on a repeated key.
            Dictionary<string, Character> characterOptions = new Dictionary<string, Character>();

            if(Game.Instance?.player != null)
                characterOptions.Add("Player "+Game.Instance.player.FullName, Game.Instance.player);
            if(Game.Instance?.CurrentNPC != null)
                characterOptions.Add("CurrentNPC ("+Game.Instance.CurrentNPC.FullName+")", Game.Instance.CurrentNPC);
            // Only the conversation's character list is null-checked here;
            // SystemConversation.Instance itself is used directly.
            if(SystemConversation.Instance.characters != null)
                for(int i = 1; i < SystemConversation.Instance.characters.Count; ++i) //skip player
                    characterOptions.Add($"Sidebar {i} ({SystemConversation.Instance.characters[i].FullName})", SystemConversation.Instance.characters[i]);
                
            // With no candidates, the command types a message and stops, so the user never sees an
            // empty choice.
            if (characterOptions.Count == 0) {
                yield return new Typewriter("No characters found to choose from."); yield break;
            }
            
            Character target = null;
            string[] textOptions = characterOptions.Keys.ToArray();

            yield return new Value("Pick Character", true);
            yield return new Choice<string>(textOptions, o => target = characterOptions[o]);
            

            // Each entry maps a label to a function of the chosen character that returns display
            // text. The last two entries change the character and return a summary line instead of
            // reading data.
            Dictionary<string, Func<Character, string>> characterFunctions = new Dictionary<string, Func<Character, string>>();
            characterFunctions.Add("GetFullName", c => c.FullName);
            characterFunctions.Add("GetAge", c => c.GetAge().ToString());
            characterFunctions.Add("GetFirstName", c => c.FirstName);
            characterFunctions.Add("GetLastName", c => c.LastName);
            characterFunctions.Add("GetBirthday", c => c.BirthDate.ToString());
            characterFunctions.Add("MaxOutStats", MaxOutStats);
            characterFunctions.Add("AddManyFriends", AddManyFriends);

            var textOptionsB = characterFunctions.Keys.ToArray();

            yield return new Value("Get Data", true);
            Func<Character, string> callChoice = null;
            yield return new Choice<string>(textOptionsB, o => callChoice = characterFunctions[o]);
            // A null result is typed as an empty string.
            yield return new Typewriter(callChoice(target) ?? "");
        }
        
        //Stat Methods
        private static string MaxOutStats(Character c) {
            // Overwrites, rather than adds to, every stat in Constants.allLearnableSkills, setting
            // each to 100 on the given character.
            int newValue = 100;
            foreach (var stat in Constants.allLearnableSkills)
            {
                c.SetStat(stat, newValue);
            }
            return "Maxed out stats";
        }

        //NPC Methods
        private static string AddManyFriends(Character c) {
            // Creates 100 characters named with the loop index, IsAwesome0 through IsAwesome99,
            // using the shared random. Even indexes are male and odd ones are not. The target then
            // meets each new character in turn.
            int friendCount = 100;
            for (int i = 0; i < friendCount; i++) {
                var male = i%2==0;
                var friend = Character.NewCharacter(random, "Robin", $"IsAwesome{i}", male, 0);
                c.Meet(friend);
            }
            return $"Made {friendCount} New Friends.";
        }

        /// <summary>
        /// Generic form of the prompt-then-choose pattern: it shows the prompt, lets the user pick
        /// an action name, runs that action on input, and then yields one frame. The action's
        /// result is thrown away, so Out only shapes the dictionary's type. The choice lists only
        /// the dictionary's own keys, so the lookup always finds an entry.
        /// </summary>
        public static IEnumerator<ICommandAction> DevGetValue<In, Out>(string prompt, In input, Dictionary<string, Func<In, Out>> actions) 
        {
            yield return new Value(prompt, true);
            var actionNames = actions.Keys.ToArray();
            string selection = null;
            yield return new Choice<string>(actionNames, o => selection = o);
            actions[selection].Invoke(input);
            yield return new WaitFrame();
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        public static void BattleObjectToSpawnChange(int newPosition)
        {
        }
		
        /// <summary>
        /// Both commands search the loaded scene for the announcements window and log an error
        /// instead of throwing when none is found. FindObjectOfType skips inactive objects by
        /// default, so a window that is present but disabled also counts as missing.
        /// </summary>
        [CommandPrefix("Announcements.")]
		public static class DevAnnouncements
		{
            [Command]
            [CommandDescription("Uses files in the /DevTestAnnouncements folder to display announcements.")]
            public static void DisplayDevTestAnnouncements()
            {
                var mainWindow = UnityEngine.Object.FindObjectOfType<UIAnnouncementsWindow>();
				if(mainWindow == null) {
                    Debug.LogError("Could not run command. No UIAnnouncementsWindow could be found.");
					return;
				}

				mainWindow.InitWithDevTestFiles();
            }

            [Command]
            [CommandDescription("Uses files from the live server to display announcements.")]
            public static void DisplayLiveAnnouncements()
            {
                var mainWindow = UnityEngine.Object.FindObjectOfType<UIAnnouncementsWindow>();
				if(mainWindow == null) {
                    Debug.LogError("Could not run command. No UIAnnouncementsWindow could be found.");
					return;
				}

				mainWindow.InitWithLiveFiles();
            }
        }

		[CommandPrefix("Application.")]
		public static class DevApplication
		{
            /// <summary>
            /// Only forwards to ApplicationMaster. The description itself warns that a pass does
            /// not prove the state is valid.
            /// </summary>
            [Command]
            [CommandDescription("Runs a series of tests to validate the current game state. These tests may pass, and your game state still be invalid. This will not make the game state valid if it is currently invalid.")]
            public static void ValidateState()
            {
                ApplicationMaster.Instance.ValidateApplicationState();
            }

            [Command]
            public static void ShowPiracyMessage()
            {
                ApplicationMaster.Instance.OnDetectingPiratedCopy();
            }
            
            [Command]
            [CommandDescription("Returns all valid Archmage Rises types.")]
            public static void GetAllArchmageTypeNames() 
            {
                StringBuilder builder = new StringBuilder();
                var all = UtilityReflection.GetAllTypesInNamespace("Archmage", null);
                foreach(var type in all)
                {
                    if (type.IsClass || type.IsEnum)
                        builder.AppendLine(type.Name);
                }
                Debug.Log(builder.ToString());
            }

            [Command]
            [CommandDescription("Returns a list of all types which inherit from the passed-in type.")]
            public static void GetAllTypesInheritingFromType(string typeName) 
            {
                StringBuilder builder = new StringBuilder();

                var parentType = Type.GetType("Archmage." + typeName);
                if (parentType == null)
                {
                    Debug.Log($"No type named \"{typeName}\" was found.");
                    return;
                }
                
                var all = UtilityReflection.GetAllInheritingTypes(parentType);
                foreach(var type in all)
                {
                    builder.AppendLine(type.Name);
                }
                Debug.Log(builder.ToString());
            }

            [Command]
            [CommandDescription("Returns all valid values in an enum.")]
            public static void GetEnumValues(string enumName) 
            {
                StringBuilder builder = new StringBuilder();

                var enumType = Type.GetType("Archmage."+enumName);
                if (enumType == null || !enumType.IsEnum)
                {
                    Debug.Log($"No enum named \"{enumName}\" was found.");
                    return;
                }
                
                foreach(var listInfo in Enum.GetValues(enumType))
                {
                    builder.AppendLine(listInfo.ToString());
                }
                Debug.Log(builder.ToString());
            }

            [Command]
            [CommandDescription("Pass in a type name to see if it's a valid Archmage type, and get some additional info on it.")]
            public static void IsValidType(string typeName) 
            {
                var type = Type.GetType("Archmage."+typeName);
                if (type == null)
                {
                    Debug.Log($"No type named \"{typeName}\" was found.");
                    return;
                }

                Debug.Log($"{type.Name} (Class:{type.IsClass}) (Abstract:{type.IsAbstract}) (Enum:{type.IsEnum})");
            }
            
            [Command]
            public static void Quit()
            {
                ApplicationMaster.Instance.QuitGame();
            }
        }

        [CommandPrefix("Audio.")]
        public static class DevAudio
        {
            [Command]
            public static void PlaySound(string sfx)
            {
                MasterAudioObjectController.PlaySound(sfx, default(Vector3));
            }

            [Command]
            public static void LogSoundGroupsPlaying()
            {
                var groups = MasterAudio.Instance.gameObject.GetComponentsInChildren<MasterAudioGroup>().ToList();
                foreach (var group in groups)
                {
                    if (group.ActiveVoices > 0)
                        Debug.Log("Soundgroup " + group.name + " is playing.");
                }
            }
        }

        [CommandPrefix("Book.")]
        public static class DevBook
        {
            [Command]
            public static void AddRandomBook()
            {
                var possibilities = new List<BookType>
                {
                    BookType.School,
                    BookType.Biography,
                    BookType.Skill,
                    BookType.Recipe,
                    BookType.Personal
                };

                var book = Book.BookFactory(Defiance.utility.ChooseOne(random, possibilities));

                Game.Instance.player.inventory.Add(book, true);
            }

            [Command]
            public static void AddRandomBookOfType(BookType type)
            {
                var book = Book.BookFactory(type);
                Game.Instance.player.inventory.Add(book, true);
            }
            
            [Command]
            [CommandDescription("Generates a bunch of books so you can confirm no errors happen on mass generation.")]
            public static void TestBookGeneration(BookType type, int iterations = 100)
            {
                for(var i = 0; i < iterations; ++i) {
                    var book = Book.BookFactory(type);
                    Debug.Log($"Generated Book #{i}: {book} {book.GetDescription()}");
                }

                Debug.Log($"Finished generating {iterations} books of type {type}.");
            }
        }

        [CommandPrefix("Dungeon.")]
        public static class DevDungeon
        {
            [Command]
            [CommandDescription("Generates and enters a random dungeon")]
            public static void Generate()
            {
                Game.Instance.world.AddRandomAdventureLocation(random, Game.Instance.player.currentLocation, 5);
            }

            [Command]
            [CommandDescription("Generates and enters a dungeon for a race")]
            public static void Generate(RaceType raceType)
            {
                var race = Game.Instance.GetRace(raceType);
                Game.Instance.world.AddAdventureLocation(random, Game.Instance.player.currentLocation, race, 5);
            }

            /// <summary>
            /// Outside a dungeon scene, the 'as' cast gives null and the null-conditional call does
            /// nothing. GoUpALevel behaves the same way. Bound to PageDown and PageUp.
            /// </summary>
            [Command]
            public static void GoDownALevel()
            {
                (HUDController.Instance.currentScene as SceneDungeon)?.GoDownADungeonLevel();
            }

            [Command]
            public static void GoUpALevel()
            {
                (HUDController.Instance.currentScene as SceneDungeon)?.GoUpADungeonLevel();
            }

            [Command]
            [CommandDescription("Creates a dummy room feature and trap to test the Trap Encounters with.")]
            public static void SpringTrap(TrapState state = TrapState.Undetected, TrapType type = TrapType.Mechanical, string typeName = "BladeTrap")
            {
                var currentScene = HUDController.Instance.currentScene as SceneDungeon;
                if (currentScene == null)
                {
                    DLogger.Error("Could not Spring Trap, since we are not in a dungeon.");
                    return;
                }
                
                var roomFeature = new RoomFeatureDungeon();
                roomFeature.Trapped = true;
                
                // This local, time-seeded generator hides the class-level random for the rest of
                // the method, so trap rolls made here do not follow the shared seed.
                System.Random random = new System.Random();
                switch (typeName)
                {
                    case "BladeTrap": 
                        roomFeature.Trap = new BladeTrap(random);
                        break;
                    case "ColdTrap": 
                        roomFeature.Trap = new ColdTrap(random);
                        break;
                    case "DartTrap": 
                        roomFeature.Trap = new DartTrap(random);
                        break;
                    case "FlameTrap": 
                        roomFeature.Trap = new FlameTrap(random);
                        break; 
                    default: 
                        throw new NotImplementedException($"No trap of name \"{typeName}\" found.");
                }
                roomFeature.Trap.type = type;
                roomFeature.Trap.state = state;
                
                currentScene.SpringTrap(roomFeature);
            }

            [Command]
            public static void Leave()
            {
                (HUDController.Instance.currentScene as SceneDungeon)?.dungeon?.Leave();
            }

            [Command]
            public static void SetTrapStateOfAllContainers(bool trapState)
            {
                var sceneDungeon = HUDController.Instance.currentScene as SceneDungeon;

                var contents = sceneDungeon.dungeon.currentCard.dungeonRoomModel.GetAllRoomFeaturesWithItems();

                foreach(var content in contents) 
                    content.Trapped = trapState;
            }

            [Command]
            public static void ToggleKnowAllMap()
            {
                (HUDController.Instance.currentScene as SceneDungeon)?.ToggleAllMapVisibility();
            }

            [Command]
            [CommandDescription("Set yourself up for camping in a dungeon.")]
            public static void PrepareForCamp()
            {
                Archmage.Game.Instance.player.inventory.Add(new ItemCamp(), true);
                Archmage.Game.Instance.player.inventory.Add(new ItemCamp(), true);
                Archmage.Game.Instance.player.inventory.Add(new ItemCamp(), true);

                if (Game.Instance.player.IsInDungeon()) return;

                Generate();
            }

            [Command]
            public static Lair FindNearest()
            {
                var lair = Game.Instance.world.GetClosestLair(Game.Instance.player.currentLocation);
                Debug.Log($"Closest Lair: {lair.NameAsDescription()} - ({lair.x}, {lair.y})");
                return lair;
            }

            [Command]
            public static void GoToNearestDungeon()
            {
                var lair = FindNearest();
                lair.Discover();
                lair.dungeon.Discover();
                Game.Instance.TravelTo(lair, false, false);
                lair.dungeon.OnPlayerVisitInternal(utility.random);
            }
        }

        /// <summary>
        /// Has no CommandPrefix, so its commands go by their bare method names. The three Fade
        /// overloads differ only in argument count: out only; out then in; or out, hold, then in.
        /// Each passes null for both trailing arguments.
        /// </summary>
        public static class DevFade
        {
            [Command]
            public static void Fade(float fadeTime)
            {
                Game.Instance.screenFadeManager.Fade(fadeTime, null, null);
            }

            [Command]
            public static void Fade(float fadeOutTime, float fadeInTime)
            {
                Game.Instance.screenFadeManager.Fade(fadeOutTime, fadeInTime, null, null);
            }

            [Command]
            public static void Fade(float fadeOutTime, float fadeHoldTime, float fadeInTime)
            {
                Game.Instance.screenFadeManager.Fade(fadeOutTime, fadeHoldTime, fadeInTime, null, null);
            }

            [Command]
            public static void FadeIn()
            {
                Game.Instance.screenFadeManager.FadeIn();
            }
        }

        [CommandPrefix("Moon.")]
        public static class DevMoon
        {
            [Command]
            public static void Add(School school, float orbitDuration)
            {
                Game.Instance.world.moons.Add(new Moon(random, school, orbitDuration));
            }

            [Command]
            public static void GetAllInfo()
            {
                Debug.Log(utility.ListToString(Game.Instance.world.moons));
            }
        }

        [CommandPrefix("Game.")]
        public static class DevGame
        {
            [Command]
            [CommandDescription("Same as the Continue functionality from the Title Screen. will load the previous save.")]
            public static void LoadLastSave()
            {
                Defiance.DLoggerExts.DLogMultithreadedExceptions(ApplicationMaster.Instance.LoadMostRecentGameFile());
            }

            [Command]
            public static void ChangeSceneSetup(SceneSetup sceneSetup)
            {
                HUDController.Instance.ChangeSceneSetup(sceneSetup);
            }

            [Command]
            public static string LogText()
            {
                // Returns the game's log copy as text so the console prints it.
                return Game.Instance.logCopy.ToString();
            }

            [Command]
            public static void AddToPlayerLog(string text)
            {
                LoggerEx.Log(text);
            }

            [Command]
            public static Stat GetStatFromSchool(School school)
            {
                return Game.GetStatFromSchool(school);
            }

            [Command]
            [CommandDescription("Sees if the player is in an encounter, if a card is up, the menu open, etc- things that should block other, general activities (like NPC conversations).")]
            public static bool IsWorldBlocked()
            {
                return Game.Instance.IsWorldBlocked();
            }

            [Command]
            public static string GetFileName()
            {
                return Game.Instance.folderName;
            }

            [Command]
            public static bool Exists()
            {
                return Game.Exists;
            }

            [Command]
            [CommandDescription("Pass a given number of minutes in the game world.")]
            public static void PassMinutes(ulong minutes)
            {
                Game.Instance.PassMinutes(minutes);
            }

            [Command]
            [CommandDescription("Pass a given number of hours in the game world. Can use decimal values.")]
            public static void PassHours(float hours)
            {
                Game.Instance.PassHours(hours);
            }

            [Command]
            [CommandDescription("Pass a given number of days in the game world. Can use decimal values.")]
            public static void PassDays(float days)
            {
                Game.Instance.PassDays(days);
            }

            [Command]
            [CommandDescription("Pass a given number of weeks in the game world. Can use decimal values.")]
            public static void PassWeeks(float weeks)
            {
                Game.Instance.PassWeeks(weeks);
            }

            [Command]
            [CommandDescription("Pass a given number of months in the game world. Can use decimal values.")]
            public static void PassMonths(float months)
            {
                Game.Instance.PassMonths(months);
            }

            [Command]
            [CommandDescription("Pass a given number of years in the game world. Can use decimal values.")]
            public static void PassYears(float years)
            {
                Game.Instance.PassYears(years);
            }

            [Command]
            public static CastingContext GetCurrentCastingContext()
            {
                return Game.Instance.GetCurrentCastingContext();
            }

            [Command]
            [CommandDescription("Run a Game Over on the current game instance with a set reason.")]
            public static void CurrentGameOver(GameOverReason gameOverReason = GameOverReason.None)
            {
                Game.Instance.GameOver(gameOverReason);
            }

            [Command]
            [CommandDescription("Creates a fake game and tests the Game Over screen with it.")]
            public static void FakeGameOver(GameOverReason gameOverReason = GameOverReason.None, SceneSetup sceneSetup = SceneSetup.HexMap)
            {
                Game.SetGameInstance(new Game());
                Game.Instance.UpdateSceneSetup(sceneSetup);
                Game.Instance.GameOver(gameOverReason);
            }

            [Command]
            [CommandDescription("Set to 0 to disable. Will not display 3D dice.")]
            public static void ForceDiceValue(int value)
            {
                diceRollForced = value;
            }

            [Command]
            [CommandDescription("Runs ForceDiceValue(0). Will not display 3D dice.")]
            public static void DisableForcedDiceValue()
            {
                ForceDiceValue(0);
            }

            [Command]
            [CommandDescription("Saves the current state of the game immediately.")]
            public static void Save()
            {
                ApplicationMaster.Instance.SaveGame();
            }

            [Command]
            public static void LogCastingContext()
            {
                Debug.Log($"Casting Context: {Game.Instance.GetCurrentCastingContext()}");
            }

            [Command]
            public static void DumpState()
            {
                Game.Instance.DumpState();
            }
        }

        [CommandPrefix("EventCard.")]
        public static class DevEventCard
        {
            [Command]
            [CommandDescription("Generate a sample card with sample data.")]
            public static void Show(string title = "Lorem ipsum", string description = "Lorem ipsum", string image = "strength")
            {
                EventCardManager.QueueEventCard(new EventCardData(title, image, description, EventCardAction.None, null, "", false, null, null, null, null, null));
            }
        }

        [CommandPrefix("Knowledge.")]
        public static class DevKnowledge
        {
            [Command]
            public static void FabricateBirthday()
            {
                Memory memory = new Memory(MemoryType.question_birthday, Game.Instance.player, Game.Instance.player.currentLocation, Character.NewCharacter(random, "Corin", "Vale", true, 23), "", null, 0f);
                Game.Instance.player.brain.Remember(memory);
                WorldDate birthday = Game.Instance.Now.AddDays(7);
                var notification = new KnowledgeNotificationData((memory.whoBy as Character).FullName + "'s birthday is coming up on " + birthday?.ToString(), birthday, 5, true);
                Knowledge knowledge = new KnowledgePersonal(memory, (memory.whoBy as Character).FullName + " Birthday", (memory.whoBy as Character).FullName + " has a birthday on " + birthday?.ToString(), "success", notification, false, null);
                Game.Instance.knowledgeManager.Add(knowledge);
            }

            [Command]
            public static void ShowKnowledgeSelector()
            {
                Messenger<Action<Knowledge>>.Broadcast(Events.ShowKnowledgeSelector, knowledge => Debug.Log("Knowledge Selected: " + knowledge.title));
            }
        }

        [CommandPrefix("MageTower.")]
        public static class DevMageTower
        {
            [Command]
            public static void GoTo()
            {
                Game.Instance.GoToMageTower(null);
            }
        }

        [CommandPrefix("Map.")]
        public static class DevMap
        {
            [Command]
            public static void ToggleDebugText()
            {
                Constants.SeeHexMapDebugText = !Constants.SeeHexMapDebugText;
                HUDController.QueueUpdates(new[] { UIUpdate.HexMap });
            }

            [Command]
            [CommandDescription("Toggles the Dungeon Map or the Hex Map display, whichever is currently up.")]
            public static void ToggleKnowAllMap()
            {
                if (HUDController.Instance.currentScene is SceneDungeon)
                {
                    DevDungeon.ToggleKnowAllMap();
                    return;
                }

                Constants.ForceLocationTooltipsViewable = !Constants.ForceLocationTooltipsViewable;
                RevealAll();
            }

            [Command]
            [CommandDescription("Get info on the player's distance to a target.")]
            public static string GetPlayerPathToTown(string target)
            {
                // Town names must match exactly, including case. With no match, town is null and
                // is still passed on to GetPathBetweenLocations.
                var town = Game.Instance.world.towns.Where(x => x.name == target).FirstOrDefault();
                return GetPathBetweenLocations(Game.Instance.player.currentLocation, town);
            }

            [Command]
            [CommandDescription("Return info on a recommend travel path.")]
            public static string GetPathBetweenHexes(int x1, int y1, int x2, int y2)
            {
                // Resolves both hexes by coordinate through the world and then reuses the same
                // path report.
                Location start = Game.Instance.world.GetLocationAtCoordinates(x1, y1);
                Location end = Game.Instance.world.GetLocationAtCoordinates(x2, y2);
                return GetPathBetweenLocations(start, end);
            }

            /// <summary>
            /// Compares two travel times. estimatedMinutes comes from a single start-to-end call.
            /// realMinutes is the sum of GetTravelMinutesCommon over each pair of neighbouring
            /// locations on the path FindPath returns. Both totals are printed through
            /// TimeUIText.GetDescriptiveTime.
            /// </summary>
            private static string GetPathBetweenLocations(Location start, Location end)
            {
                ulong estimatedMinutes = Game.Instance.GetTravelMinutesCommon(start, end);
                ulong realMinutes = 0ul;
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("TRAVEL PATH STARTS AT: " + start.NameAndPosition);
                List<Location> path = Game.Instance.world.FindPath(start, end);
                for (int i = 0; i < path.Count; i++)
                {
                    Location step = path[i];
                    builder.AppendLine(step.NameAndPosition);
                    // Each step's time is written after its location's line without a newline, so
                    // it prefixes the next location. A path A, B, C prints "A", then "(t1) B",
                    // then "(t2) C", where t1 is A to B and t2 is B to C; the last location has no
                    // following step.
                    if (i < path.Count - 1)
                    {
                        ulong stepMinutes = Game.Instance.GetTravelMinutesCommon(path[i], path[i + 1]);
                        realMinutes += stepMinutes;
                        builder.AppendFormat("({0}) ", TimeUIText.GetDescriptiveTime(stepMinutes));
                    }
                }
                builder.AppendLine("TRAVEL PATH ENDS AT: " + end.NameAndPosition);
                builder.AppendLine("TOTAL TRAVEL TIME ESTIMATE: " + TimeUIText.GetDescriptiveTime(estimatedMinutes));
                builder.AppendLine("TOTAL TRAVEL TIME REAL (minimum 30 minutes per travel): " + TimeUIText.GetDescriptiveTime(realMinutes));
                return builder.ToString();
            }

            [Command]
            public static void RevealAll()
            {
                foreach (Location location in Game.Instance.world.locations)
                {
                    location.SetKnown(true);
                    location.visited = true;
                    location.visibleToPlayer = true;
                    foreach (Resource resource in location.resources)
                    {
                        resource.known = true;
                    }
                }

                foreach (Lair lair in Game.Instance.world.lairs)
                {
                    lair.SetKnown(true);
                    lair.visited = true;
                    lair.Discover();
                    lair.dungeon.Discover();
                }

                Constants.SeeAllMap = true;
                HUDController.QueueUpdates(new[] { UIUpdate.HexMap });
                Messenger.Broadcast(Events.UncoverMap);
            }

            [Command]
            public static void AddTestRainMoistureModifierToAllLandLocations()
            {
                foreach (Location location in Game.Instance.world.locations)
                {
                    location.rollingMoistureModifiers.Add($"test: {Game.Instance.GetNextId()}", new LocationRollingModifier(25f, 1f, 24f));
                    location.isRaining = true;
                }
            }

            [Command]
            public static void AddTestDroughtMoistureModifierToAllLandLocations()
            {
                foreach (Location location in Game.Instance.world.locations)
                {
                    location.rollingMoistureModifiers.Add($"test: {Game.Instance.GetNextId()}", new LocationRollingModifier(-25f, 1f, 24f));
                    location.isRaining = false;
                }
            }

            [Command]
            [CommandDescription("Teleport to given location on the hex map")]
            public static void TeleportTo(int x, int y)
            {
                Location location = Game.Instance.world.locations.Where(loc => loc.x == x && loc.y == y).FirstOrDefault();
                if (location == null)
                {
                    Debug.Log($"Location ({x},{y}) doesn't exist. Cancelling Teleport.");
                    return;
                }

                location.SetKnown(true);
                Game.Instance.TravelTo(location, true, false);
                Debug.Log($"Teleported to ({x},{y}).");
            }

            [Command]
            [CommandDescription("Teleport to given town on the hex map")]
            public static void TeleportTo(string townName)
            {
                Town town = Game.Instance.world.towns.Find(x => x.name.ToLower() == townName.ToLower().Trim());
                Location location = town?.ParentLocation;
                if (location == null)
                {
                    Debug.Log("Town " + townName + " doesn't exist. Cancelling Teleport.");
                    return;
                }

                location.SetKnown(true);
                Game.Instance.TravelTo(location, true, false);
                Debug.Log("Teleported to " + town.NameAndPosition + ".");
            }

            [Command]
            [CommandDescription("Output a debug log of various stats of the player's hex")]
            public static void LogHexStats()
            {
                // Logs three values of the player's current location as three separate log
                // entries.
                Location location = Game.Instance.player.currentLocation;
                Debug.Log($"Moisture level: {location.GetAdjustedMoisture()}");
                Debug.Log($"Temperature: {location.GetAdjustedTemperature()}");
                Debug.Log($"Base Environment: {location.Environment}");
            }

            [Command]
            public static void LogStorms()
            {
                foreach (Storm storm in Game.Instance.world.storms)
                {
                    Debug.Log($"Storm at: {storm.location.Position}");
                }
            }

            [Command]
            public static void AddStaticMoisture(float adjustment)
            {
                Location location = Game.Instance.player.currentLocation;
                location.staticMoistureModifiers["DevTest"] = new LocationStaticModifier(adjustment, float.PositiveInfinity);
                location.UpdateBaseEnvironment(random);
            }

            [Command]
            public static void AddRollingMoisture(float adjustment, float interval, float duration)
            {
                Location location = Game.Instance.player.currentLocation;
                LocationRollingModifier modifier = new LocationRollingModifier(adjustment, interval, duration);
                location.rollingMoistureModifiers["DevTest"] = modifier;
            }

            [Command]
            public static void AdjustMapTemperature(float adjustment)
            {
                foreach (Location location in Game.Instance.world.locations)
                {
                    location.staticTemperatureModifiers["DevTest"] = new LocationStaticModifier(adjustment, float.PositiveInfinity);
                }
            }

            [Command]
            public static void CountWorldResources()
            {
                List<Resource> resources = new List<Resource>();
                foreach (Location location in Game.Instance.world.locations)
                {
                    resources.AddRange(location.resources);
                }

                foreach (var group in resources.GroupBy(x => x.name, (y, z) => new { Name = y, Count = z.Count() }))
                {
                    Debug.Log($"Name: {group.Name}, Count: {group.Count}");
                }
            }
        }

        [CommandPrefix("Messenger.")]
        public static class DevMessenger
        {
            [Command]
            public static void Broadcast(Events eventName)
            {
                Messenger.Broadcast(eventName);
            }
        }

        [CommandPrefix("Notification.")]
        public static class DevNotification
        {
            [Command]
            public static void Display(string text)
            {
                WorldDate date = new WorldDate(Game.Instance.Now);
                date.AddDays(13);
                Game.Instance.AddNotification(text, NotificationCategory.WorldEvent, date, () => Game.Instance.Notice("notification clicked", false));
            }

            [Command]
            public static void RemoveAll()
            {
                Game.Instance.RemoveAllNotifications();
            }
        }

        [CommandPrefix("NPC.")]
        public static class DevNPC
        {
            [Command]
            public static void FindByFullName(string name)
            {
                List<Character> characters = Archmage.NPCs.Characters.GetByFullName(name);
                for (int i = 0; i < characters.Count; i++)
                {
                    Character character = characters[i];
                    Debug.Log("Name: " + character.FullName + "\nJob: " + character.Job.Name + $"\nCurrent Location: {character.currentLocation}" + "\nCurrent Town: " + Game.Instance.world.GetTown(character.currentLocation.Position).name + "\nHometown: " + character.Hometown.name);
                }

                if (characters.Count == 0)
                {
                    Debug.LogError("No NPC named " + name + " found.");
                }
            }

            [Command]
            public static void MakeAllHomeless()
            {
                foreach (Town town in Game.Instance.world.towns)
                {
                    foreach (Household household in town.HouseholdsNonEmpty)
                    {
                        household.home.MoveOut(household);
                        town.GetBuildingByType<Street>().MoveIn(random, household);
                    }
                }
            }

            /// <summary>
            /// Every command here works on Game.Instance.CurrentNPC. Some return early when it is
            /// null; others use it directly and so need an NPC selected.
            /// </summary>
            [CommandPrefix("Current.")]
            public static class Current
            {
                [Command]
                public static void SendPlayerGift()
                {
                    Game.Instance.player.GetLetterGiftFrom(Game.Instance.CurrentNPC);
                }

                [Command]
                public static void RaiseCharacterToJobStatRequirement()
                {
                    Character npc = Game.Instance.CurrentNPC;
                    npc.Job.RaiseCharacterStatToRequirement(random, npc);
                }

                [Command]
                public static void SetJobLevel(int level)
                {
                    Character npc = Game.Instance.CurrentNPC;
                    Job job = npc.Job;
                    if (job == null)
                    {
                        Debug.LogError("NPC doesn't have a job!");
                        return;
                    }

                    JobSkillTierDesignData tierData = job.GetSkillTierData(level);
                    if (tierData == null)
                    {
                        Debug.LogError("NPC doesn't skill data for that level!");
                        return;
                    }

                    int requiredExp = tierData.requiredExp;
                    npc.SetStat(job.KeySkill, requiredExp);
                }

                [Command]
                public static int GetAge()
                {
                    Character npc = Game.Instance.CurrentNPC;
                    if (npc != null)
                    {
                        return npc.GetAge();
                    }
                    return 0;
                }

                [Command]
                public static void SetAge(int years)
                {
                    Character npc = Game.Instance.CurrentNPC;
                    if (npc != null)
                    {
                        WorldDate birth = new WorldDate();
                        birth.pureMinutes = Game.Instance.Now.pureMinutes - (ulong)years * WorldDate.minutesPerYear;
                        npc.Set<WorldDate>(Facts.birth, birth);
                        npc.SetPortraitOverride(null);
                    }
                }

                [Command]
                [CommandDescription("Make an NPC like you (defaults to +20).")]
                public static void RelationshipAdjust(int adjustment = 20)
                {
                    if (Game.Instance.CurrentNPC != null)
                    {
                        Game.Instance.CurrentNPC.Set<int>(Facts.timeForPlayer, Character.availableTimeToChat);
                        Game.Instance.CurrentNPC.Interact(MemoryType.Social, "Mystical forces", Game.Instance.player, adjustment, true, 0, null);
                        Game.Instance.player.Interact(MemoryType.Social, "test dev mode", Game.Instance.CurrentNPC, adjustment, true, 0, null);
                        InteractionTalkMenu.TalkMenu(null);
                    }
                }

                [Command]
                [CommandDescription("Make an NPC dislike you (defaults to -20).")]
                public static void DislikeMe(int adjustment = -20)
                {
                    if (Game.Instance.CurrentNPC != null)
                    {
                        Game.Instance.CurrentNPC.Set<int>(Facts.timeForPlayer, Character.availableTimeToChat);
                        Game.Instance.CurrentNPC.Interact(MemoryType.Social, "Mystical forces", Game.Instance.player, adjustment, true, 0, null);
                        Game.Instance.player.Interact(MemoryType.Social, "test dev mode", Game.Instance.CurrentNPC, adjustment, true, 0, null);
                        InteractionTalkMenu.TalkMenu(null);
                    }
                }

                [Command]
                [CommandDescription("Update emotional levels.")]
                public static void UpdateEmotion(Archmage.Bard.Shared.Emotion emotion, float amount)
                {
                    Game.Instance.CurrentNPC.Personality.emotionalState.Adjust(emotion, amount);
                }

                [Command]
                [CommandDescription("Make this NPC be married to you.")]
                public static void Marry()
                {
                    if (Game.Instance.CurrentNPC != null)
                    {
                        Game.Instance.CurrentNPC.GetRelationship(Game.Instance.player).type = RelationshipType.Spouse;
                        Game.Instance.player.GetRelationship(Game.Instance.CurrentNPC).type = RelationshipType.Spouse;
                    }
                }

                [Command]
                [CommandDescription("Output this NPC's current wealth level to the Unity console.")]
                public static void LogWealth()
                {
                    Character npc = Game.Instance.CurrentNPC;
                    if (npc != null)
                    {
                        Debug.Log("Wealth Level: " + npc.Wealth.Level.ToString());
                        Debug.Log("Income Level: " + npc.Job.IncomeLevel.ToString());
                    }
                }

                [Command]
                [CommandDescription("Set the current NPC's wealth level")]
                public static void UpdateWealth(WealthLevel level)
                {
                    Character npc = Game.Instance.CurrentNPC;
                    if (npc != null)
                    {
                        npc.Wealth.SetLevel(level);
                    }
                }

                [Command]
                public static void LogTimeForPlayer()
                {
                    Character npc = Game.Instance.CurrentNPC;
                    if (npc == null)
                    {
                        Debug.Log("CurrentNPC is null");
                        return;
                    }

                    Debug.Log($"Time left on {npc.name}: {npc.Get<int>(Facts.timeForPlayer)}");
                }

                /// <summary>
                /// Set overwrites the NPC's wellbeing and Adjust adds to it. Both return quietly
                /// when no NPC is selected and reopen the talk menu afterwards.
                /// </summary>
                [CommandPrefix("Wellbeing.")]
                public static class Wellbeing
                {
                    [Command]
                    public static void Set(int amount)
                    {
                        if (Game.Instance.CurrentNPC == null) return;

                        Game.Instance.CurrentNPC.Wellbeing = amount;
                        InteractionTalkMenu.TalkMenu(null);
                    }

                    [Command]
                    public static void Adjust(int amount)
                    {
                        if (Game.Instance.CurrentNPC == null) return;

                        Game.Instance.CurrentNPC.Wellbeing += amount;
                        InteractionTalkMenu.TalkMenu(null);
                    }
                }

                [CommandPrefix("EmotionalState.")]
                public static class EmotionalState
                {
                    [Command]
                    public static void Adjust(Archmage.Bard.Shared.Emotion emotion, float amount)
                    {
                        Character npc = Game.Instance.CurrentNPC;
                        if (npc != null)
                        {
                            npc.Personality.emotionalState.Adjust(emotion, amount);
                        }
                    }

                    [Command]
                    [CommandDescription("Resets all emotions to 0.")]
                    public static void Reset()
                    {
                        Character npc = Game.Instance.CurrentNPC;
                        if (npc != null)
                        {
                            npc.Personality.emotionalState.Reset();
                        }
                    }

                    [Command]
                    [CommandDescription("Sets this emotion to 100 and resets all the others to 0.")]
                    public static void SetHard(Archmage.Bard.Shared.Emotion emotion)
                    {
                        Character npc = Game.Instance.CurrentNPC;
                        if (npc != null)
                        {
                            npc.Personality.emotionalState.SetEmotionState(emotion);
                        }
                    }
                }
            }
        }

        [CommandPrefix("Player.")]
        public static class DevPlayer
        {
            [Command]
            [CommandDescription("HP, Stamina, AP, and Ara can no longer be adjusted. Useful for testing combat and such.")]
            public static bool LockCoreStats(bool value)
            {
                isLockingCorePlayerStats = value;
                return isLockingCorePlayerStats;
            }

            [Command]
            public static void GetDrunk()
            {
                Game.Instance.player.AddBuff(new Drunk(Game.Instance.player, ""), false);
            }

            [Command]
            public static void AddNewCreature(int level, string templateId = null)
            {
                Archmage.Creatures.Creature creature = Archmage.Creatures.Creatures.CreateNewCreature(level, templateId);
                Game.Instance.player.AddCreature(creature);
            }

            [Command]
            public static void RemoveCreature(int index)
            {
                Archmage.Creatures.Creature creature = Game.Instance.player.GetCreatures()[index];
                Game.Instance.player.RemoveCreature(creature);
            }

            [Command]
            public static void UnmountCreature()
            {
                Archmage.Creatures.Creature creature = Game.Instance.player.GetMountedCreature();
                Game.Instance.player.UnmountCreature(creature);
            }

            [Command]
            public static void SetPersuadeChecks(int newCount)
            {
                Game.Instance.player.persuadeChecks = newCount;
            }

            [Command]
            public static int GetMaxVisibility()
            {
                return Game.Instance.MaxPlayerVisibility;
            }

            [Command]
            public static void TravelToParentLocation()
            {
                Game.Instance.TravelToParentLocation();
            }

            [Command]
            public static int TotalGold()
            {
                return Game.Instance.TotalGold();
            }

            [Command]
            public static void AddBuff(string buffName)
            {
                Buff buff = Buff.CreateFromTemplateId(buffName);
                if (buff.template == null)
                {
                    buff = CreateInstanceByTypeName<Buff>(buffName);
                }

                if (buff == null)
                {
                    DLogger.Error("Could not create buff instance by name " + buffName);
                    return;
                }

                Game.Instance.player.AddBuff(buff, false);
            }

            [Command]
            public static void AddBuffOfCategory(string category)
            {
                Buff buff = Archmage.BuffSystem.Buffs.GetRandomOfCategory(category);
                Game.Instance.player.AddBuff(buff, false);
            }

            [Command]
            public static void HealBuffN(int i)
            {
                Buff buff = Game.Instance.player.buffs.buffs[i];
                Game.Instance.player.buffs.HealBuff(buff);
            }

            [Command]
            public static void ExpireBuffN(int i)
            {
                Game.Instance.player.buffs.buffs[i].Expire();
            }

            [Command]
            public static void AddBuffByTemplateId(string templateId)
            {
                Buff buff = Buff.CreateFromTemplateId(templateId);
                Game.Instance.player.AddBuff(buff, false);
            }

            [Command]
            public static void AddStatExp(Stat stat, float amount)
            {
                Game.Instance.player.statExp.Add(stat, amount, false);
            }

            [Command]
            public static void AddStatExpDelayed(Stat stat, float amount)
            {
                Game.Instance.player.statExp.AddDelay(stat, amount);
            }

            [Command]
            public static void SpendStatExp(Stat stat, float amount)
            {
                Game.Instance.player.statExp.Spend(stat, amount);
            }

            [Command]
            [CommandDescription("Get gold. Default is 10000")]
            public static void GetGold(int amount = 10000)
            {
                Game.Instance.player.inventory.AddGold(amount, true);
            }

            [Command]
            [CommandDescription("Resets health to full")]
            public static void RefillHP()
            {
                if (!Game.IsInCombat)
                {
                    Game.Instance.player.HP = Game.Instance.player.MaxHP;
                    return;
                }

                var health = Archmage.Combat.SceneCombat.battle.Player.Get<Archmage.Combat.HealthComponent>();
                health.hp = health.GetMaxHP();
                health.FireEventsHealed(health.hp);
            }

            [Command]
            [CommandDescription("Adjusts health by amount")]
            public static void AdjustHP(int amount)
            {
                if (!Game.IsInCombat)
                {
                    Game.Instance.player.HP += amount;
                    return;
                }

                var health = Archmage.Combat.SceneCombat.battle.Player.Get<Archmage.Combat.HealthComponent>();
                health.hp = health.hp + amount;
                health.FireEventsHealed(health.hp);
            }

            [Command]
            [CommandDescription("Resets protection to full")]
            public static void RefillProtection()
            {
                if (!Game.IsInCombat) return;

                var health = Archmage.Combat.SceneCombat.battle.Player.Get<Archmage.Combat.HealthComponent>();
                health.RestoreProtection(null, health.maxProtection);
            }

            [Command]
            [CommandDescription("Adjusts health by amount")]
            public static void AdjustProtection(int amount)
            {
                if (!Game.IsInCombat)
                {
                    Game.Instance.player.HP += amount;
                    return;
                }

                Archmage.Combat.SceneCombat.battle.Player.Get<Archmage.Combat.HealthComponent>().RestoreProtection(null, amount);
            }

            [Command]
            [CommandDescription("Resets stamina to full")]
            public static void RefillStamina()
            {
                Game.Instance.player.Stamina = Game.Instance.player.maxStamina;
            }

            [Command]
            [CommandDescription("Adjusts stamina by amount")]
            public static void AdjustStamina(float amount)
            {
                Game.Instance.player.Stamina += amount;
            }

            [Command]
            [CommandDescription("Hoover up all the bodies into inventory")]
            public static void MoveLocalInventoryIntoPlayerInventory()
            {
                Game.Instance.LocalInventory.MoveAllItemsAndGold(Game.Instance.player.inventory);
            }

            [Command]
            [CommandDescription("Adjust the CurrentNPC's Rival School. NOTE: Cant be Arcane")]
            public static void AdjustNPCSchoolAffinity(School school)
            {
                Game.Instance.CurrentNPC.FactRivalSchool = school;
            }

            [Command]
            public static void LearnNewJoke(int count = 1)
            {
                for (int i = 0; i < count; i++)
                {
                    Game.Instance.player.KnownJokes.Add(Joke.NewJoke(random));
                }
            }

            [Command]
            public static void StressDecrease()
            {
                Game.Instance.player.DecreaseStress(20);
                LoggerEx.Log("Stress {0}%", Game.Instance.player.GetTotalStatValue(Stat.Stress));
            }

            [Command]
            public static void StressIncrease()
            {
                Game.Instance.player.IncreaseStress(20);
                LoggerEx.Log("Stress {0}%", Game.Instance.player.GetTotalStatValue(Stat.Stress));
            }

            [Command]
            public static void LightAdd()
            {
                Torch torch = new Torch();
                torch.Use();
                Messenger.Broadcast(Events.RefreshDarkenedBackground);
            }

            [Command]
            public static void LightRemove()
            {
                Messenger.Broadcast(Events.TurnOffDungeonRoomLights);
                Messenger.Broadcast(Events.RefreshDarkenedBackground);
            }

            [Command]
            public static void Injure()
            {
                Game.Instance.player.GenerateInjury("Test");
            }

            [Command]
            public static void Kill()
            {
                Game.Instance.player.TakeDamage(new Damage(Game.Instance.player.HP + 1f, new List<DamageType> { DamageType.Physical }), "", MemoryType.Local, false);
            }

            [Command]
            public static void DevSetup()
            {
                Player player = Game.Instance.player;
                player.GetStats().SetStat(Stat.MaxHP, 999);
                player.HP = player.GetTotalStatValue(Stat.MaxHP);

                List<Gem> gems = Game.gemList.Values.ToList();

                // Five rounds of four consumables give five of each.
                for (int i = 0; i < 5; i++)
                {
                    player.inventory.Add(new MeatElk(), true);
                    player.inventory.Add(new MeatCrock(), true);
                    player.inventory.Add(new LiquidFire(), true);
                    player.inventory.Add(new Acid(), true);
                }

                player.inventory.Add(new Antidote(), true);
                player.inventory.Add(new SleepDart(), true);
                player.inventory.Add(new Sunstone(), true);
                player.inventory.Add(new Thunderstone(), true);
                player.inventory.Add(new Bandage(), true);
                player.inventory.Add(new Smokesticks(), true);

                // This loop runs from 1 to 5 inclusive, so it adds five lockpicks, the same count
                // as the zero-based loops.
                for (int i = 1; i <= 5; i++)
                {
                    player.inventory.Add(new Lockpick(), true);
                }

                player.inventory.Add(new Crowbar(), true);
                player.inventory.Add(new Torch(), true);
                player.inventory.Add(new EngravedThievesTools(), true);

                int equipmentCount = 5;
                for (int i = 0; i < equipmentCount; i++)
                {
                    Armor armor = Armor.CreateArmorRandom(random, 1);
                    player.inventory.Add(armor, true);
                    Weapon weapon = Weapon.CreateWeaponRandom(random, 1, false);
                    player.inventory.Add(weapon, true);
                    Amulet amulet = new Amulet();
                    player.inventory.Add(amulet, true);
                    Ring ring = new Ring();
                    player.inventory.Add(ring, true);
                }

                for (int i = 0; i < 10; i++)
                {
                    // The filtered pool is rebuilt on each pass, and each pick is independent, so
                    // the same gem can be chosen more than once. This batch only takes gems with a
                    // baseValue of at most 0.
                    player.inventory.Add(new GemItem(gems.Where(x => x.baseValue <= 0).ToList().ChooseOne(random)), true);
                }

                for (int i = 0; i < 10; i++)
                {
                    // The pool here is gems with a baseValue of at most 100, so it also contains
                    // every gem the first batch could draw.
                    player.inventory.Add(new GemItem(gems.Where(x => x.baseValue <= 100).ToList().ChooseOne(random)), true);
                }

                player.inventory.Add(new Wood(), 2, true);
                player.inventory.Add(new FishingPole(), true);
                player.inventory.Add(new Pickaxe(), true);
                player.inventory.Add(new Rope(), true);

                for (int i = 0; i < 5; i++)
                {
                    // Unlike the other weapons added here, each of these five gets a fresh id from
                    // Game.Instance.GetNextId.
                    Weapon weapon = Weapon.CreateWeaponRandom(random, 10, false);
                    weapon.id = Game.Instance.GetNextId().ToString();
                    player.inventory.Add(weapon, true);
                }

                for (int i = 0; i < 5; i++)
                {
                    player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Sword1H, utility.RandomRange(random, 0, 100), false, true, null), true);
                }

                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Axe, utility.RandomRange(random, 0, 100), false, true, null), true);
                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Dagger, utility.RandomRange(random, 0, 100), false, true, null), true);

                for (int i = 0; i < 5; i++)
                {
                    player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Sword1H, utility.RandomRange(random, 0, 100), false, true, null), true);
                }

                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Mace, utility.RandomRange(random, 0, 100), false, true, null), true);
                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Polearm, utility.RandomRange(random, 0, 100), false, true, null), true);
                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Staff, utility.RandomRange(random, 0, 100), false, true, null), true);
                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Sword2H, utility.RandomRange(random, 0, 100), false, true, null), true);
                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Bow, utility.RandomRange(random, 0, 100), false, true, null), true);
                player.inventory.Add(Weapon.CreateWeapon(random, WeaponType.Crossbow, utility.RandomRange(random, 0, 100), false, true, null), true);

                // Three body armours, one each of cloth, leather and plate, all created with 50 as
                // the last argument.
                player.inventory.Add(Armor.CreateArmor(random, Material.Cloth, Slot.Body, 50), true);
                player.inventory.Add(Armor.CreateArmor(random, Material.Leather, Slot.Body, 50), true);
                player.inventory.Add(Armor.CreateArmor(random, Material.Plate, Slot.Body, 50), true);

                // Uses the quantity overload of Add, four of each item.
                player.inventory.Add(new Net(), 4, true);
                player.inventory.Add(new Oil(), 4, true);
                player.inventory.Add(new DispelGem(), 4, true);

                player.inventory.UpdateInventoryUI();
            }

            [CommandPrefix("Spells.")]
            public static class Spells
            {
                /// <summary>
                /// Sets five spell-school stats and three weapon stats to 100. Other stats are left
                /// unchanged.
                /// </summary>
                [Command]
                public static void MasterAllSpellSchools()
                {
                    Game.Instance.player.SetStat(Stat.Arcane, 100f);
                    Game.Instance.player.SetStat(Stat.Fire, 100f);
                    Game.Instance.player.SetStat(Stat.Storm, 100f);
                    Game.Instance.player.SetStat(Stat.Earth, 100f);
                    Game.Instance.player.SetStat(Stat.Ice, 100f);
                    Game.Instance.player.SetStat(Stat.BladedWeapon, 100f);
                    Game.Instance.player.SetStat(Stat.BluntWeapon, 100f);
                    Game.Instance.player.SetStat(Stat.RangedWeapon, 100f);
                }

                [Command]
                public static void CastSpellInWorldByTemplateId(string id)
                {
                    Archmage.Spells.GetSpellByTemplateId(id).CastInWorld(Game.Instance.player).Wait();
                }
            }

            [CommandPrefix("Followers.")]
            public static class Followers
            {
                [Command]
                public static void KillAll()
                {
                    for (int i = Game.Instance.player.followers.Count - 1; i >= 0; i--)
                    {
                        // Each death is dated Now, names the player as the killer, and takes place
                        // at the player's current location.
                        Game.Instance.player.followers[i].Die(Game.Instance.Now, "Killed by " + Game.Instance.player.FullName, Game.Instance.player.currentLocation, MemoryType.Local);
                    }
                }
            }

            [CommandPrefix("Inventory.")]
            public static class Inventory
            {
                [Command]
                public static void EquipBestEquipment()
                {
                    Game.Instance.player.EquipBestEquipment();
                }

                [Command]
                public static void AddItemByTypeName(string type, int number = 1)
                {
                    for (int i = 0; i < number; i++)
                    {
                        Item item = CreateInstanceByTypeName<Item>(type);
                        // A failed lookup returns from the whole command, so the remaining copies
                        // are not attempted.
                        if (item == null) return;

                        if (item is Weapon)
                        {
                            item = Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 100), false);
                        }
                        else if (item is Armor)
                        {
                            item = Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 100));
                        }

                        Game.Instance.player.inventory.Add(item, true);
                    }
                }

                [Command]
                public static void AddItemByTemplateId(string templateId, int number = 1)
                {
                    for (int i = 0; i < number; i++)
                    {
                        Item item = Item.CreateByTemplateId(templateId);
                        Game.Instance.player.inventory.Add(item, true);
                    }
                }

                [Command]
                public static void AddItemByNewTemplateId(string templateId, int number = 1)
                {
                    for (int i = 0; i < number; i++)
                    {
                        Item item = Item.CreateByNewTemplateId(templateId, null);
                        Game.Instance.player.inventory.Add(item, true);
                    }
                }

                [Command]
                public static void AddImbuedGem(int count = 1)
                {
                    List<Gem> gems = Game.gemList.Values.ToList();
                    for (int i = 0; i < count; i++)
                    {
                        GemItem gemItem = new GemItem(gems.ChooseOne(random));
                        gemItem.gem.imbued = true;
                        Game.Instance.player.inventory.Add(gemItem, true);
                    }
                }

                [Command]
                public static void AddRandomArmor(int count = 1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        Game.Instance.player.inventory.Add(Armor.CreateArmorRandom(random, 1), true);
                    }
                }

                [Command]
                public static void AddRandomWeapon(int count = 1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        Game.Instance.player.inventory.Add(Weapon.CreateWeaponRandom(random, 1, false), true);
                    }
                }

                [Command]
                public static void TestInventoryGet(bool ignoreAvailability = false)
                {
                    var inventory = Game.Instance.player.inventory;
                    inventory.GetItemOfType(typeof(Torch), ignoreAvailability);
                    inventory.GetItemWithId("ITEMTORCH", ignoreAvailability);
                    inventory.GetItemsOfType(typeof(Torch), ignoreAvailability);
                    inventory.GetItemsWithID("ITEMTORCH", ignoreAvailability);
                    inventory.GetItemsWithTag(ItemTag.Gear, ignoreAvailability);
                    inventory.GetAllItemReferences(ignoreAvailability);
                    inventory.GetItemAggregateWithId("ITEMTORCH", ignoreAvailability);
                    inventory.GetAllItemsAsAggregates(ignoreAvailability);
                    inventory.GetItemAggregatesOfType(typeof(Torch), ignoreAvailability);
                    inventory.GetItemAggregatesWithTag(ItemTag.Gear, ignoreAvailability);
                }

                [Command]
                public static void TestInventoryCounts(bool ignoreAvailability = false)
                {
                    var inventory = Game.Instance.player.inventory;
                    inventory.GetQuantity(ItemTag.Gear, ignoreAvailability);
                    inventory.GetQuantity("ITEMTORCH", ignoreAvailability);
                    inventory.GetQuantity(typeof(Torch), ignoreAvailability);
                    inventory.GetItemsCountsById(ItemTag.Equipment, ignoreAvailability);
                    inventory.GetMaxItemsCouldBeAdded(new Torch(), ignoreAvailability);
                    inventory.GetPartialStackCapacity(new Torch(), ignoreAvailability);
                }
            }

            [CommandPrefix("Wellbeing.")]
            public static class Wellbeing
            {
                [Command]
                public static void Adjust(int amount)
                {
                    Game.Instance.player.Wellbeing += amount;
                }

                [Command]
                public static void Set(int amount)
                {
                    Game.Instance.player.Wellbeing = amount;
                }
            }

            [CommandPrefix("Stat.")]
            public static class DevStat
            {
                [Command]
                public static void AdjustAll(int amount)
                {
                    foreach (Stat stat in Constants.allLearnableSkills)
                    {
                        Game.Instance.player.AdjustStat(stat, amount);
                    }
                }

                [Command]
                public static void SetAll(int amount)
                {
                    foreach (Stat stat in Constants.allLearnableSkills)
                    {
                        Game.Instance.player.SetStat(stat, amount);
                    }
                }

                [Command]
                public static void Adjust(Stat stat, int amount)
                {
                    Game.Instance.player.AdjustStat(stat, amount);
                }

                [Command]
                public static void Set(Stat stat, int amount)
                {
                    Game.Instance.player.SetStat(stat, amount);
                }

                [Command]
                public static void Reset()
                {
                    SetAll(0);
                }

                [Command]
                public static bool GetBool(string name)
                {
                    return Game.Instance.player.GetStats().GetBool(name);
                }

                [Command]
                public static bool GetRawBool(string name)
                {
                    return Game.Instance.player.GetStats().GetRawBool(name);
                }

                [Command]
                public static void SetRawBool(string name, bool value)
                {
                    Game.Instance.player.GetStats().SetBool(name, value);
                }

                [Command]
                public static void AddStatEXP(Stat stat, int value = 1)
                {
                    Game.Instance.player.GetStats().AddStatExp(stat, value);
                }
            }

            [CommandPrefix("D20.")]
            public static class D20
            {
                /// <summary>
                /// isOverridingSkillChecks marks that a forced roll is in effect. butOnlyOnce makes
                /// the next read of D20Value consume the override.
                /// </summary>
                public static bool isOverridingSkillChecks;
                public static bool butOnlyOnce;
                /// <summary>
                /// Backing value for the forced roll; null means nothing is forced.
                /// </summary>
                private static int? d20Value;

                public static int? D20Value
                {
                    // Reading is not side-effect free when butOnlyOnce is set. After
                    // ForceNext(17), the first read returns 17 and clears all three fields, and
                    // later reads return null with the override off. After Force(17), reads keep
                    // returning 17.
                    get
                    {
                        int? value = d20Value;
                        if (butOnlyOnce)
                        {
                            butOnlyOnce = false;
                            isOverridingSkillChecks = false;
                            d20Value = null;
                        }
                        return value;
                    }
                    set
                    {
                        d20Value = value;
                    }
                }

                [Command]
                public static void Force(int value)
                {
                    isOverridingSkillChecks = true;
                    D20Value = value;
                }

                [Command]
                public static void ForceNext(int value)
                {
                    isOverridingSkillChecks = true;
                    butOnlyOnce = true;
                    D20Value = value;
                }
            }
        }

        [CommandPrefix("Quest.")]
        public static class DevQuest
        {
            [Command]
            public static IEnumerator<ICommandAction> SpawnTestQuest()
            {
                List<string> titles = QuestSystem.GetQuestTemplatesFromJSON(false).Select(x => x.title).ToList();
                if (titles.Any())
                {
                    yield return new MultilineChoice<string>(titles, title => SpawnTestQuest(title, false));
                }
                else
                {
                    Debug.Log("No quests available. Check the Resources/" + QuestSystem.questsFolder + " folder.");
                }
            }

            [Command]
            public static void SpawnTestQuest(string title, bool fullReload = false)
            {
                if (fullReload)
                {
                    RefreshQuests();
                }

                Quest quest = QuestSystem.GetQuestTemplatesFromJSON(false).FirstOrDefault(x => x.title.ToLower() == title.ToLower());
                if (quest != null)
                {
                    QuestSystem.Instance.hasTestQuest = true;
                    QuestSystem.Instance.testQuestGUID = quest.guid;
                    QuestSystem.Instance.ResetQuestProgress(quest.guid);
                    Debug.Log("The quest (" + title + ") should be available from the next NPC you talk to.");
                }
            }

            [Command]
            public static void CompleteQuest(string title)
            {
                Quest quest = QuestSystem.GetQuestTemplatesFromJSON(false).FirstOrDefault(x => x.title.ToLower() == title.ToLower());
                if (quest != null)
                {
                    QuestSystem.Instance.CompleteQuest(quest);
                    Debug.Log("Completed: " + title + " " + quest.guid);
                    return;
                }

                Debug.Log("Not found: " + title);
            }

            [Command]
            public static void RefreshQuests()
            {
                QuestSystem.GetQuestTemplatesFromJSON(true);
                QuestSystem.ResetQuests();

                if (Game.Instance != null && Game.Instance.world != null)
                {
                    foreach (Town town in Game.Instance.world.towns)
                    {
                        town.InitializeQuestStateSources();
                        town.townQuestSources = new QuestSourceList();
                        foreach (Character npc in town.npcs)
                        {
                            npc.dateCanGiveQuest = null;
                        }
                    }

                    QuestSource starterSource = QuestSource.Create(QuestSourceType.StarterQuests);
                    Game.Instance.player.Hometown.townQuestSources.ProposeSource(starterSource);
                }
            }

            [Command]
            public static IEnumerator<ICommandAction> MoveToPhase()
            {
                Quest quest = null;
                List<Quest> activeQuests = QuestSystem.Instance.activeQuests;
                if (activeQuests.Count == 0)
                {
                    yield break;
                }

                if (activeQuests.Count == 1)
                {
                    quest = activeQuests.First();
                }
                else
                {
                    List<string> titles = activeQuests.Select(x => x.title).ToList();
                    // If two active quests share a title, the first one in the list is taken.
                    yield return new MultilineChoice<string>(titles, title => quest = activeQuests.Where(x => x.title == title).First());
                }

                string phaseID = "";
                List<string> phaseNames = quest.phases.Select(x => x.name).ToList();
                yield return new MultilineChoice<string>(phaseNames, name => phaseID = name);

                // phaseID holds the chosen phase's name, which GetPhase looks up.
                QuestPhase phase = quest.GetPhase(phaseID);
                quest.MoveToPhase(phase);
                Debug.Log("Moved to phase " + phase.name + ".");
            }
        }

        [CommandPrefix("Scene.")]
        public static class DevScene
        {
            [Command]
            public static void UpdateGUI()
            {
                HUDController.Instance.currentScene.UpdateGUI();
            }
        }

        [CommandPrefix("System.")]
        public static class DevSystem
        {
            [Command]
            public static void RunDataLoader()
            {
                LoadActionQueue queue = new LoadActionQueue();
                Archmage.GameSaveSystems.DataLoader.Load(queue);
                queue.TryRunLoadActions();
            }

            [Command]
            public static System.Random SetRandomSeed(string seed)
            {
                return utility.SetRandomSeed(seed);
            }

            [Command]
            public static void LogMessengerListeners()
            {
                Messenger.LogListeners();
            }

            [Command]
            public static void TestLogError()
            {
                Debug.LogError("Test Error");
            }
        }

        [CommandPrefix("SystemConversation.")]
        public static class DevSystemConversation
        {
            [Command]
            public static void AddRandomPersonToConversation()
            {
                Character npc = Character.GenerateRandomNPC(random);
                npc.Visit(Game.Instance.player.currentLocation, false);
                npc.Visit(npc.currentLocation, false);
                SystemConversation.Instance.AddCharacters(new Character[] { npc });
            }

            [Command]
            public static void Leave()
            {
                SystemConversation.Leave();
            }
        }

        [CommandPrefix("ExperimentationPanel.")]
        public static class DevExperimentation
        {
            [Command]
            public static void Show()
            {
                ExperimentationUI.Create();
            }

            [Command]
            public static void ShowSummaryScreen(bool successful = true, School school = School.Arcane, string successMessage = "Test Success Message", float libraryBonus = 50f, float schoolBonus = 50f)
            {
                ExperimentationSummaryUI.Create(new ExperimentationResultData
                {
                    successful = successful,
                    school = SchoolSelection.SchoolSelectionFactory(school),
                    successMessage = successMessage,
                    libraryBonus = libraryBonus,
                    schoolBonus = schoolBonus
                });
            }
        }

        [CommandPrefix("CurrentLocation.")]
        public static class DevLocation
        {
            [Command]
            [CommandDescription("Pass in the type name of a building to build it at this location. Note that if you are directly outside of a town, you will want to enter it to build this building within it.")]
            public static void BuildBuildingHere(string type)
            {
                Building building = CreateInstanceByTypeName<Building>(type);
                if (building == null) return;

                Town town = Game.Instance.player.currentLocation as Town;
                Game.Instance.player.currentLocation.ForceBuildBuilding(building, town);
                Menu.Refresh();
            }

            [Command]
            public static void SetPlayerOwnership(bool isOwned)
            {
                Game.Instance.player.currentLocation.SetPlayerOwnership(isOwned);
                Menu.Refresh();
            }

            [Command]
            [CommandDescription("Clears and regenerates the inventory at this location.")]
            public static void RegenerateInventory()
            {
                Location location = Game.Instance.player.currentLocation;
                if (Facts.locationInventory.Has(location))
                {
                    Facts.locationInventory.Expire(location);
                }

                if (location is Building building)
                {
                    building.RegenerateInventory();
                }

                _ = location.inventory;
            }

            [Command]
            public static void AddResource(string resourceName)
            {
                Resource resource = CreateInstanceByTypeName<Resource>(resourceName);
                Game.Instance.player.currentLocation.AddResource(resource);
            }
        }

        [CommandPrefix("Town.")]
        public static class DevTown
        {
            [Command]
            public static void MeetEveryone()
            {
                Town town = Game.Instance.player.currentLocation.GetTownAtLocation();
                if (town != null)
                {
                    foreach (Household household in town.HouseholdsNonEmpty)
                    {
                        foreach (Character member in household.members)
                        {
                            Game.Instance.player.Meet(member);
                        }
                    }
                }
            }

            [Command]
            public static void Destroy()
            {
                Game.Instance.player.currentLocation.GetTownAtLocation().DestroyTown();
            }

            [Command]
            public static void NextTown()
            {
                Location location = Game.Instance.player.currentLocation;
                Town town = Game.Instance.world.GetClosest<Town>(location, Game.Instance.world.towns);
                if (town.IsSameHex(location))
                {
                    int index = Game.Instance.world.towns.IndexOf(town) + 1;
                    if (index >= Game.Instance.world.towns.Count)
                    {
                        index = 0;
                    }
                    town = Game.Instance.world.towns[index];
                }

                town.SetKnown(true);
                Game.Instance.TravelTo(town, false, false);
            }

            [Command]
            public static void GoToTown(string name)
            {
                Town town = Game.Instance.world.towns.Where(x => x.name.ToLower() == name.ToLower().Trim()).FirstOrDefault();
                if (town == null) return;

                town.SetKnown(true);
                Game.Instance.TravelTo(town, false, false);
            }

            [Command]
            public static void GoToNearestTown()
            {
                GoToTown(Game.Instance.world.GetClosestTown(Game.Instance.player.currentLocation).name);
            }

            [Command]
            public static void PreviousTown()
            {
                Location location = Game.Instance.player.currentLocation;
                Town town = Game.Instance.world.GetClosest<Town>(location, Game.Instance.world.towns);
                if (town.IsSameHex(location))
                {
                    int index = Game.Instance.world.towns.IndexOf(town) - 1;
                    if (index < 0)
                    {
                        index = Game.Instance.world.towns.Count - 1;
                    }
                    town = Game.Instance.world.towns[index];
                }

                town.SetKnown(true);
                Game.Instance.TravelTo(town, false, false);
            }

            [Command]
            public static void TownAStar()
            {
                Town startingTown = Game.Instance.world.towns.FirstOrDefault();
                Town endingTown = utility.ChooseOne(random, Game.Instance.world.towns.Where(t => t != startingTown).ToList());
                TownAStar(startingTown.name, endingTown.name);
            }

            [Command]
            public static void TownAStar(string startTown, string endTown)
            {
                Town start = Game.Instance.world.towns.FirstOrDefault(t => t.name.ToLower() == startTown.ToLower());
                Town end = Game.Instance.world.towns.FirstOrDefault(t => t.name.ToLower() == endTown.ToLower());

                AStar aStar = new AStar();
                List<AStarNodeTown> solution = new List<AStarNodeTown>();
                AStarNodeTown goalNode = new AStarNodeTown(null, null, 0f, end);
                AStarNodeTown startNode = new AStarNodeTown(null, goalNode, 0f, start);
                aStar.FindPath(startNode, goalNode, 1000);

                Debug.Log("start: " + start.name + "\n end: " + end.name);
                if (aStar.Solution.Count > 0)
                {
                    Debug.Log("there is a solution!");
                    for (int i = 0; i < aStar.Solution.Count; i++)
                    {
                        AStarNodeTown node = (AStarNodeTown)aStar.Solution[i];
                        solution.Add(node);
                    }
                    Debug.Log(AStarNodeTown.PrintSolution(aStar.Solution));
                    return;
                }

                Debug.Log("no solution found");
            }

            [Command]
            public static void LogTheme()
            {
                Town town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
                if (town == null) return;

                Debug.Log("Town theme: " + town.theme.ToSpacedString(' '));
            }

            [Command]
            public static void LogBuildings()
            {
                Town town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
                if (town == null) return;

                foreach (Building building in town.GetExisting<Building>(Facts.buildings))
                {
                    Debug.Log("Building: " + building.name);
                }
            }

            [Command]
            public static void FindTownsWithBuildingType(BuildingType type)
            {
                List<Town> towns = Game.Instance.world.towns.Where(x => x.buildingTypes.Contains(type)).ToList();
                Debug.Log($"Found {towns.Count.ToString()} out of {Game.Instance.world.towns.Count.ToString()} towns with {type.ToSpacedString(' ')}");
                foreach (Town town in towns)
                {
                    Debug.Log(town.name);
                }
            }

            [Command]
            public static void LogImportsExports()
            {
                Town town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
                if (town == null) return;

                foreach (ItemTag tag in town.imports)
                {
                    Debug.Log("Imports " + tag.ToSpacedString(' '));
                }

                foreach (ItemTag tag in town.exports)
                {
                    Debug.Log("Exports " + tag.ToSpacedString(' '));
                }
            }

            [Command]
            public static void LogWorldImportsExports()
            {
                List<Town> towns = Game.Instance.world.towns;
                Dictionary<ItemTag, int> importCounts = new Dictionary<ItemTag, int>();
                Dictionary<ItemTag, int> exportCounts = new Dictionary<ItemTag, int>();

                foreach (Town town in towns)
                {
                    foreach (ItemTag tag in town.imports)
                    {
                        if (importCounts.ContainsKey(tag))
                            importCounts[tag]++;
                        else
                            importCounts.Add(tag, 1);
                    }

                    foreach (ItemTag tag in town.exports)
                    {
                        if (exportCounts.ContainsKey(tag))
                            exportCounts[tag]++;
                        else
                            exportCounts.Add(tag, 1);
                    }
                }

                foreach (ItemTag tag in Enum.GetValues(typeof(ItemTag)).Cast<ItemTag>().ToList())
                {
                    int imports = 0;
                    int exports = 0;
                    if (importCounts.ContainsKey(tag))
                        imports = importCounts[tag];
                    if (exportCounts.ContainsKey(tag))
                        exports = exportCounts[tag];

                    Debug.Log($"Tag {tag.ToSpacedString(' ')}: Imports {imports}, Exports {exports}");
                }
            }

            [Command]
            public static void LogTradeSources()
            {
                Town town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
                if (town == null) return;

                foreach (TradeSource tradeSource in town.tradeSources)
                {
                    string source = tradeSource.isLocal ? "Local" : $"{tradeSource.town.name}, Distance: {tradeSource.distance}";
                    Debug.Log($"Trade Source for {tradeSource.tag}: {source}, {tradeSource.buildingType}");
                }
            }

            [Command]
            public static void LogItemsPurchased()
            {
                Town town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
                if (town == null) return;

                foreach (ItemTag tag in town.itemsPurchased.Keys.ToList())
                {
                    Debug.Log($"Tag {tag}: {town.itemsPurchased[tag]}");
                }
            }

            [Command]
            public static void LogTownPurchaseLimit()
            {
                Town town = Game.Instance.world.GetTown(Game.Instance.player.currentLocation.Position);
                if (town == null) return;

                Debug.Log($"This town will be a maximum of {town.purchaseLimits[town.size]} for each commodity");
            }

            [Command]
            public static void SetEconomy(int value)
            {
                Town town = Game.Instance.player.currentLocation as Town;
                if (town != null)
                {
                    town.SetEconomy(value);
                }
            }
        }

        [CommandPrefix("Tutorial.")]
        public static class DevTutorial
        {
            [Command]
            [CommandDescription("Resets all the tutorials. Let the reading commence once more.")]
            public static void ResetAll()
            {
                Game.Instance.Notice("Tutorial Completion Reset", false);
                Game.Instance.ResetTutorials();
            }

            [Command]
            [CommandDescription("Runs the given tutorial. Tutorials may not work properly outside of their expected contexts.")]
            public static void RunTutorial(Tutorial tutorialType)
            {
                Game.Instance.CheckTutorial(tutorialType, true);
            }
        }

        [CommandPrefix("WorldDate.")]
        public static class DevWorldDate
        {
            [Command]
            public static void SkipHours(float hours)
            {
                Game.Instance.PassHours(hours);
            }

            [Command]
            public static void SkipDays(int days)
            {
                Game.Instance.PassHours(days * WorldDate.hoursPerDay);
            }

            [Command]
            public static void SkipYears(int years)
            {
                Game.Instance.PassHours(years * WorldDate.hoursPerYear);
            }
        }

        [CommandPrefix("WorldGenerator.")]
        public static class DevWorldGenerator
        {
            [Command]
            public static void RegenerateSpells()
            {
                WorldGenerator generator = WorldGenerator.GetBasicForTesting();
                generator.settings.spellSettings = new SpellSettings();
                generator.GenerateSpells(Game.Instance.world);
                Messenger.Broadcast(Events.OnAnyWorldSettingsRegenerated);
            }

            [Command]
            public static void RegenerateMoons()
            {
                WorldGenerator.GetBasicForTesting().GenerateMoons(Game.Instance.world);
                Messenger.Broadcast(Events.OnAnyWorldSettingsRegenerated);
            }
        }

        [CommandPrefix("Combat.")]
        public static class DevCombat
        {
            [Command]
            [CommandDescription("Launch a battle using the provided parameters")]
            public static void SpawnBattle(RaceType race = RaceType.Human, string difficulty = null, string terrain = null)
            {
                Defiance.DLoggerExts.DLogMultithreadedExceptions(SpawnBattleAsync(race,difficulty,terrain));
            }

            [Command]
            public static async Task SpawnBattleAsync(RaceType race, string difficulty, string terrain)
            {
                // Builds a battle family, difficulty and terrain, filling in whatever the caller
                // left out, then awaits Game.SpawnBattle.
                BattleFamily family = null;

                if(race != RaceType.Human) {
                    var raceObj = Race.GenerateByType(race);
                    family = BattleFamily.Create(raceObj?.GetBasicBattleFamilyGuid());
                }
                
                if (family == null)
                    family = Enum.GetValues(typeof(RaceType)).Cast<RaceType>().Select(t => Race.GenerateByType(t)).Select(r => r==null?null:BattleFamilies.GetTemplate(r.GetBasicBattleFamilyGuid())).Where(t => t!=null).Select(t => BattleFamily.Create(t)).ChooseOne();

                // With no usable family at all, no battle starts and nothing is logged.
                if (family == null)
                    return;

                // An empty or missing difficulty becomes a random pick of easy, medium, hard or
                // boss.
                if(difficulty.IsEmpty())
                {
                    difficulty=Defiance.utility.Choose("easy", "medium", "hard", "boss");
                }

                // Terrain comes from the current dungeon's lair when one exists; otherwise it
                // comes from the player's current location.
                Lair lair = Dungeons.CurrentDungeon?.lair;
                if(terrain.IsEmpty()) {
                    terrain = lair == null ? Game.Instance.player.currentLocation.GetBattleTerrainGuid() : lair.GetBattleTerrainGuid();
                }
                
                await Game.Instance.SpawnBattle(family, BattleDifficulties.GetTemplate(difficulty), BattleTerrain.Create(terrain), null).DLogMultithreadedExceptions();
            }
        }

        [CommandPrefix("Encounter.")]
        public static class DevEncounter
        {
            [Command]
            public static void End()
            {
                HUDController.Instance.encounterManagerUI.CurrentEncounter.EndEncounter();
            }

            [Command]
            public static void HideImage()
            {
                HUDController.Instance.encounterManagerUI.HideImage();
            }

            [Command]
            public static void ShowImage(string imageName)
            {
                HUDController.Instance.encounterManagerUI.ShowImage(imageName);
            }

            [Command]
            [CommandDescription("Spawns a random battle encounter based on the closest lair.")]
            public static void GenerateFromRandomLair()
            {
                if(Game.Instance.world.lairs.Any()) {
                    var lair = Game.Instance.world.lairs.ChooseOne(random);
                    var location = Game.Instance.player.currentLocation;

                    var patrol = new Patrol(lair, location);
                    Game.Instance.AddPatrol(patrol);

                    Defiance.DLoggerExts.DLogMultithreadedExceptions(
                        Game.Instance.SpawnBattle(patrol.GenerateBattlePlan(utility.Choose("easy","medium","hard","boss"), location.GetBattleTerrainGuid()))
                    );
                } else {
                    DLogger.Error("Cannot spawn a random combat encounter without a lair in the world.");
                }
            }

            [Command]
            [CommandDescription("Spawns a random patrol encounter. Doesn't just jump into combat.")]
            public static void GenerateEncounter()
            {
                if(Game.Instance.world.lairs.Any()) {
                    var lair = Game.Instance.world.lairs.ChooseOne(random);
                    var location = Game.Instance.player.currentLocation;

                    var patrol = new Patrol(lair, location);
                    Game.Instance.AddPatrol(patrol);

                    Game.Instance.RunEncounter(new EncounterPatrol(patrol));
                }
            }

            [Command]
            [CommandDescription("Tests a given encounter in Bard.")]
            public static void SpawnEncounter(string title)
            {
                EncounterCustom customEncounter = RandomEncounters.encounters.Values.FirstOrDefault(x => x.titleText == title);

                if (customEncounter == null)
                {
                    DLogger.Error("Could not find an encounter by that name. Will not run.");
                    return;
                }


                // A throwaway quest is attached before the encounter runs; TestAllRandomEncounters
                // does the same on each pass.
                Quest quest = new Quest();
                quest.title = "Dummy Quest";
                customEncounter.quest = quest;

                Game.Instance.RunEncounter(customEncounter);
            }

            [Command]
            public static void TestAllRandomEncounters()
            {
                foreach (EncounterCustom customEncounter in RandomEncounters.encounters.Values) 
                {
                    bool noMorePathsToTest = false;

                    DLogger.Log($"Attempting to process {customEncounter}.");
                    List<int> eventCardSelectionsBuffer = new List<int>();
                    
                    int eventCardStackIndex = -1;
                    while (!noMorePathsToTest) 
                    {
                        eventCardStackIndex = -1;
                        Quest quest = new Quest();
                        quest.title = "Dummy Quest";
                        customEncounter.quest = quest;

                        Game.Instance.RunEncounter(customEncounter);

                        // Keeps submitting options until CurrentEncounter becomes null. This needs
                        // each Submit to advance or end the encounter synchronously; otherwise the
                        // loop never exits.
                        while (HUDController.Instance.encounterManagerUI.CurrentEncounter != null)
                        {
                            MenuManagerEncounter menu = HUDController.Instance.encounterManagerUI.encounterMenu;
                            eventCardStackIndex++;

                            // A depth reached for the first time starts at the menu's last option,
                            // and later runs count down from there.
                            if (eventCardSelectionsBuffer.Count <= eventCardStackIndex) 
                            {
                                //Add all other as the default start selection
                                eventCardSelectionsBuffer.Add(menu.selectionList.Count - 1);
                            }

                            int selectionPosition = eventCardSelectionsBuffer[eventCardStackIndex];
                            menu.selectionList[selectionPosition].Submit();
                        }

                        // Drops depths whose options are used up, so the next run goes back to the
                        // deepest card that still has a lower option left.
                        while (eventCardSelectionsBuffer.Count > 0 && eventCardSelectionsBuffer.Last() <= 0)
                        {
                            eventCardSelectionsBuffer.RemoveAt(eventCardSelectionsBuffer.Count - 1);
                        }

                        if (eventCardSelectionsBuffer.Count == 0)
                        {
                            noMorePathsToTest = true;
                            DLogger.Log($"Successfully processed all paths in {customEncounter}.");
                        }
                        else
                        {
                            // Lowers the deepest remaining index by one. Deeper cards are rebuilt
                            // from their last option on the next run, because their entries were
                            // removed.
                            eventCardSelectionsBuffer[eventCardSelectionsBuffer.Count - 1] = eventCardSelectionsBuffer.Last() - 1;
                        }
                    }
                }
            }
        }
        
        [CommandPrefix("Window.")]
        public static class DevWindow
        {
            [Command]
            public static void TestSystemConversation()
            {
                UIWindow windowTestSystemConversation = (UIWindow) HUDController.Instance.GetComponentInChildren(typeof(WindowTestSystemConversation), true);
                windowTestSystemConversation.gameObject.SetActive(!windowTestSystemConversation.gameObject.activeSelf);
            }

            [Command]
            public static void SubjectPanel()
            {
                WindowSubjectPanel.Create(new List<SubjectNoun>{
                    new SubjectNoun() {
                        subjectCategory = SubjectCategory.Interests,
                        subjectName = "Interest 1"
                    },
                    new SubjectNoun() {
                        subjectCategory = SubjectCategory.Person,
                        subjectName = "Person 1"
                    },
                    new SubjectNoun() {
                        subjectCategory = SubjectCategory.Calendar,
                        subjectName = "Calendar 1"
                    }
                });
            }
            
            [Command]
            public static void SetToggleByString(string componentName)
            {
                DLogger.Error("Does not work, but I'd like it to!",sideEffect.debugLog);
                Type typeEx;

                typeEx = Type.GetType(componentName);
                if (typeEx == null)
                {
                    DLogger.Log("Type not found!",sideEffect.debugLog);
                    return;
                }

                UIWindow windowTypeElement;

                windowTypeElement = (UIWindow) HUDController.Instance.GetComponentInChildren(typeEx, true);   
                if(windowTypeElement == null) {
                    DLogger.Log("Element not found!!",sideEffect.debugLog);
                    return;
                }

                windowTypeElement.gameObject.SetActive(!windowTypeElement.gameObject.activeSelf);
            }

            [Command]
            public static void StudyBox()
            {
                // StudyBox, EnchantBox and InfuseBox each only broadcast their show event; the
                // listeners do the rest.
                Messenger.Broadcast(Events.ShowStudyBox);
            }

            [Command]
            public static void EnchantBox()
            {
                Messenger.Broadcast(Events.ShowEnchantBox);
            }

            [Command]
            public static void InfuseBox()
            {
                Messenger.Broadcast(Events.ShowInfuseBox);
            }
        }

        [CommandPrefix("World.")]
        public static class DevWorld
        {
            [Command]
            public static bool IsMoonSchoolFull(School school)
            {
                return Game.Instance.IsMoonSchoolFull(school);
            }

            [Command]
            public static void SpawnPatrols(int count)
            {
                Game.Instance.SpawnPatrols(count);
            }

            [Command]
            public static void PrintPatrols()
            {
                string text = $"Patrols {Game.Instance.patrols.Count}:\n{string.Join("\n", Game.Instance.patrols.Select(x => x.ToString() + ", " + x.traveler.CurrentLocation))}";
                Player.Log(text);
                DLogger.Log(text);
            }

            [Command]
            public static List<School> GetSpellSchools()
            {
                return Game.Instance.GetSpellSchools();
            }

            [Command]
            public static void UpdateFogBuff()
            {
                Game.Instance.UpdateFogBuff();
            }
        }
        
        [CommandPrefix("Subject.")]
        public static class DevSubjectKnowledgeManager
        {
            [Command]
            public static List<string> GetTextAnswersForPersonFromCurrentNPC(string fullName, SubjectNounOptions.Question question)
            {
                return Archmage.NPCs.Characters.GetByFullName(fullName).SelectMany(c => Game.Instance?.subjectKnowledgeManager?.GetTextAnswersForSubject(new SubjectNoun() {subjectName=c.FullName, subjectId= c.characterId, subjectCategory = SubjectCategory.Person}, question)??new List<string> {} ).ToList();
            }
            [Command]
            public static List<string> GetTextAnswersForResourceFromCurrentNPC(Bard.Shared.ResourceType resource, SubjectNounOptions.Question question)
            {
                // Builds an Items subject named after the resource value and returns its answers,
                // or an empty list when Game or the knowledge manager is missing.
                return Game.Instance?.subjectKnowledgeManager?.GetTextAnswersForSubject(new SubjectNoun() {subjectName=resource.ToString(), subjectCategory = SubjectCategory.Items}, question)??new List<string> {};
            }
        }

        [CommandPrefix("TextGen.")]
        public static class DevTextGen {
            /// <summary>
            /// Test text context whose npc1, npc2 and hand slots can be set to specific characters.
            /// Any slot left null is filled with a random NPC each time sources are requested.
            /// </summary>
            private class TestContext : ITextGenContext {
                public Character npc1 = null;
                public Character npc2 = null;
                public Character hand = null;
                public Dictionary<string, object> GetAvailableSources() {
                    // Draws from every NPC of every town in the world.
                    Character FindRandomNPC() => Game.Instance.world.towns.SelectMany(t => t.npcs).ChooseOne();

                    // Starts from the interface's default sources and adds the three character
                    // slots on top.
                    var sources = ((ITextGenContext)this).GetDefaultSources();
                    void AddNpcToSources(string name, Character c) {
                        var npc = c ?? FindRandomNPC();
                        // When no NPC can be found, the slot is left out instead of being added as
                        // null.
                        if (npc is Character ch) sources.Add(name, ch);
                    }

                    AddNpcToSources("npc1", npc1);
                    AddNpcToSources("npc2", npc2);
                    AddNpcToSources("hand", hand);

                    return sources;
                }

                /// <summary>
                /// Templates for RunSomeTests, mixing bracketed tokens, backtick keywords, nested
                /// or unbalanced markers, and line breaks.
                /// </summary>
                public string[] textCases = new[] {
                	"Ha! So there's still black sand out there after all. The npc1.LastName family is back in business. Who cares about Conclaves and Renegades and their made-up controversies? I'm going to make a fortune. And some of that gold goes to you, of course. Here you go.",
                	"Note that whitespace between tokens should be preserved. For example, [npc1.FullName] [npc1.He] is two tokens in a row.",
                	"[npc1.FullName] is a token at the beginning.",
                	"The token at the end is [npc2.FullName]",
                	"`Black sand` is a keyword at the beginning.",
                	"A keyword at the end is `black sand`",
                	"We have some weird `tokens here.",
                	"We [have some] [[nested tokens] here].",
                	"We have some `nested tokens` here`.",
                    "Ha! So there's still `black sand` out there after all. The `[npc1.LastName]` family is back in business. Who cares about Conclaves and Renegades and their made-up controversies? I'm going to make a fortune.\r\n\r\nAnd some of that gold goes to you, of course. Here you go.",
                    "We match things sophisticatedly. So, `The Renegade` matches The Renegades, `Renegades` matches The Renegades, `Renegade` matches The Renegades. `Alric's` matches Alric. But `renegade's` does not match The Renegades for now.",
                    "Now for that information I promised you. It seems that Archmage Mabren required so much black sand that he bought out my ancestors' stock and went out into the hills for more. Afterward, he had it sent by cart to a place called [hand.Hometown.name]. I recommend you go visit [hand.FullName], an innkeeper over there. With all the adventurers that come through an inn, they'll often know if there are any sites of historical significance nearby."
                };
            }
                
            [Command]
            public static string Replace(string template) => TextGen.Instance.ReplaceAndTagKeywords(template, "???", new TestContext());
            [Command]
            public static string Replace(string template, params ITextGenContext[] contexts) => TextGen.Instance.ReplaceAndTagKeywords(template, "???", contexts);
            
            [Command]
            public static void RunSomeTests()
            {
            	var context = new TestContext();
                foreach (var text in context.textCases) {
                	var replacement = Replace(text, context);
                    Debug.Log(text + " => " + replacement);
                }
            }
            
            [Command]
            public static void TestByConversingWithCurrentNPC() 
            {
                TestByConversingWithGivenNPC(Game.Instance.CurrentNPC);
            }
            [Command]
            public static void TestByConversingWithRandomNPC() 
            {
            	// Picks any character that has a current location. If there is none, it generates
            	// a random NPC and places it the same way AddRandomPersonToConversation does.
            	var npc = Archmage.NPCs.Characters.GetAllCharacters().Where(x => x.currentLocation != null).ChooseOne();
                if (npc is null) {
                    npc = Character.GenerateRandomNPC(random);
                    if (npc != null) {
                        npc.Visit(Game.Instance.player.currentLocation, false);
                        npc.Visit(npc.currentLocation, false);
                    }
                }
                TestByConversingWithGivenNPC(npc);
            }
            [Command]
            public static void TestByConversingWithGivenNPC(Character npc) 
            {
                // Opens a conversation with the NPC and lists test templates as buttons; pressing
                // one renders that template with the NPC as npc1 and shows the result. If the NPC
                // is elsewhere, the player travels there first and the list appears when travel
                // finishes.
                if (npc == null) return;
                
                // Only asserts; the command carries on even when the NPC has no location.
                Defiance.DLogger.Assert(npc.currentLocation != null, () => $"Npc {npc} of hometown {npc.Hometown} has no present location?");

                void ShowTestCases() {
                    // Unsubscribes itself first, so one subscription shows the list only once, on
                    // the first travel that finishes.
                    Game.OnTravelFinished -= ShowTestCases;

                    // Makes the NPC the current NPC only if it isn't already.
                    if (Game.Instance.CurrentNPC != npc) {
                        Game.Instance.SetCurrentNPC(npc);
                	}
                    SystemConversation.SetPrimaryConversationText("Select one of the following test cases to see the text rendered here.\n\nHover over the option to see the template string in the tooltip.", true);
                    
                    var wc = WindowConversation.instance;
                    // Without a conversation window there is nowhere to add buttons, so it stops
                    // after setting the conversation text.
                    if (wc == null) return;
                    var context = new TestContext {
                        npc1 = npc
                    };
                    
                    var textCases = new [] {
                        "We match things sophisticatedly. The subject `Stone` matches with its plural, `Stones`.",
                        "Obviously, if you're looking for `art`, you shouldn't have to type `Art` (case insensitive). You can also type `aRt`, see?",
                        "So, `The Renegade` matches `The Renegades`. This is a case of the subject name being in the plural form whereas the text has it in the singular form.",
                        "And `Renegades`, without the definitive article, still matches `The Renegades`.",
                        "Impressively, `Renegade` matches `The Renegades` despite lacking the definitive article and not being in the same quantitative form as the subject.",
                        "Possessively, `Alric's` matches `Alric`.",
                        "But you see, `renegade's` does not match `The Renegades` for now.",
                        "Please introduce me, `[npc1.FullName]`, to `Mabren`, the might of `Narcedon:The Narcedonian Empire`, will you?",
                        "As a fan of `the renegades`, the great `[npc1.FullName]` has lots of information for you, being a `renegade` `[npc1.him]self`.",
                    };
                    
                    // Clears the options and adds one button per test case plus a Leave button.
                    // Each case button calls UpdateOptions again after rendering, because the list
                    // is rebuilt from scratch each time.
                    void UpdateOptions() {
                        wc.ClearPlayerOptions();
                        for(var i = 0; i < textCases.Length; ++i) {
                        	// Copying the case into a local declared inside the loop gives each
                        	// button's lambda its own text. A lambda that captured i instead would
                        	// see its final value, textCases.Length.
                        	var text = textCases[i];
                            wc.AppendConversationButton(
                                $"Test Case {i + 1}.",
                                () => {
                                    var replacement = TextGen.Instance.ReplaceAndTagKeywords(text, "", context);
                                    // The rendered text goes both to the debug log and to the game
                                    // message log before it replaces the conversation text.
                                    Defiance.DLogger.Log("Template: "+text+"\n\nReplacement: "+replacement, sideEffect.debugLog | sideEffect.gameMessage);
                                    SystemConversation.SetPrimaryConversationText(replacement, true);
                                	UpdateOptions();
                                }, text);
                        }
                        wc.AppendConversationButton(
                            "Leave.",
                            () => SystemConversation.Leave()
                        );
                	}
                    UpdateOptions();
                }

                // Subscribes before calling TravelTo, so the list still appears if travel finishes
                // during that call.
                if (npc.currentLocation != Game.Instance.player.currentLocation) {
                    Game.OnTravelFinished += ShowTestCases;
                    Game.Instance.TravelTo(npc.currentLocation, false, false);
                    return;
            	}

                ShowTestCases();
            }
        }
    }
}
