// The start: the scenes' contents and the screen. Scenes are not shipped, so when the game loads a scene the host puts
// in it the game's own components that the code expects there, one GameObject each, filled with placeholders before
// they wake together, as a loaded scene's objects do. The text on screen is printed whenever it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage.Host
{
	internal static class Scenes
	{
		// The floating numbers' templates, one per guid the code asks for (the HUD's and the battle's), alike in their looks.
		private const string FloatingTextLooks = "\"horizontalSpeedRanges\":[{\"min\":-60,\"max\":60}],\"verticalSpeedRanges\":[{\"min\":150,\"max\":250}],"
			+ "\"horizontalSpeedStep\":10,\"verticalSpeedStep\":10,\"xSpeedDecay\":30,\"gravity\":-800,\"lifetime\":1.5,\"fadeOutTime\":0.5,"
			+ "\"yOffsetGround\":-40,\"bounciness\":0.4,\"friction\":0.8,\"maxBounces\":2,\"pulseScaleIncrease\":0.3,\"pulseDuration\":0.2";
		private const string FloatingTextTemplates = "[{\"guid\":\"floatingtext-player\"," + FloatingTextLooks + "},{\"guid\":\"floatingtext-enemy\"," + FloatingTextLooks + "}]";

		// Which of the game's components each scene holds, as the code finds them.
		// "Type" is an object of its own ("Type+Type" one with both); "Owner/Type" a child of the object holding Owner
		// (found with GetComponentInChildren); "Owner.field/Type" such a child set into Owner's field (a GameObject, or a
		// component found through it); a leading "~" leaves the object inactive (a window the game opens later); "@path" is
		// an object of the scene made from the prefab under src/Resources (its name and parts as the prefab has them); a
		// trailing "#Tag" tags the object (Camera.main finds the camera tagged MainCamera), a trailing "$Tag" gives it that
		// custom tag (the game's CustomTag: one of several children that the code finds by the tag).
		// "Owner.field=value" (or "Owner.field.field=value"; a property where no field has the name) is a value the scene sets
		// (a number or true/false, or JSON of the field's type when it begins with '[' or '{', its "$type" naming a kind of
		// it), or else the path of the prefab under src/Resources that the field refers to.
		// "control>Type.Method" (or "control>Type.Method(argument)") wires the control's click or value change (a Button's
		// onClick, a Toggle's, Slider's or dropdown's onValueChanged) to the method of the scene object holding Type, as a
		// persistent call; the control is the object that the entry before '>' makes, or the one set in "Owner.field".
		private static readonly Dictionary<string, string[]> Contents = new()
		{
			["Base"] = new[] { "Archmage.LoadingScreenManager", "Archmage.ErrorNotificationUI", "~Archmage.ErrorNotificationUI/Archmage.ErrorNotificationPanel$Mild Notification",
				"~Archmage.ErrorNotificationUI/Archmage.ErrorNotificationPanel$Bad Notification", "~Archmage.ErrorNotificationUI/Archmage.ErrorNotificationPanel$Worst Notification",
				"Archmage.WorldGenScreen", "Archmage.UI.WindowContainer",
				"Archmage.UI.WindowContainerOverlay", "QFSW.QC.QuantumConsole", "Archmage.WorldGenScreen.floatingTextPrefab=Prefabs/WorldGenScreen/FloatingText",
				"Archmage.WorldGenScreen/Archmage.WorldGenDetailsPanel+UnityEngine.CanvasGroup$DetailsPanel", "Archmage.WorldGenDetailsPanel.rowPrefab=Prefabs/WorldGenScreen/DetailsRow" },
			["TitleScreen"] = new[] { "Archmage.TitleScreen", "Archmage.WindowWorldGeneration", "Archmage.UIAnnouncementsWindow", "~Archmage.TitleScreen/Archmage.ContinueGameWindow",
				"Archmage.TitleScreen.buttonLoadGame>Archmage.ContinueGameWindow.ShowWindow",
				"Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Steam", "Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Facebook", "Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Wishlist",
				"Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Forum", "Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Youtube", "Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Website",
				"Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.Mail", "Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.OpenDiscordServer", "Archmage.TitleScreen/UnityEngine.UI.Button>Archmage.TitleScreen.OpenWiki" },
			["AudioInstances"] = new[] { "DarkTonic.MasterAudio.MasterAudio", "Archmage.MasterAudioObjectController", "@MasterAudio/SFX_Action_OpenDoor" },
			["Main"] = new[] { "Archmage.HUDController", "Archmage.HUDController/Archmage.StudyBox",
				"Archmage.MenuManagerEncounter.prefabMenuSelection=UI/Menu/MenuSelection",
				"Archmage.WindowArchopedia", "Archmage.WindowArchopedia/UnityEngine.CanvasGroup",
				"Archmage.HUDController/Archmage.WindowCommissionSlider", "Archmage.HUDController/Archmage.WindowDescription",
				"~Archmage.HUDController.CalendarParentGo/Archmage.CalendarUI", "Archmage.CalendarUI.timeBarLength=120",
				"Archmage.HUDController.hexMapUI/Archmage.HexMapUI+Archmage.HoverToolTip", "Archmage.HexMapUI/UnityEngine.Camera", "Archmage.HexMapUI/Archmage.CameraMovement",
				"Archmage.HexMapUI/Archmage.HexMapIconManager", "Archmage.HexMapUI.featureTiles=[{\"validBaseEnvironments\":[],\"tiles\":[null]}]",
				"Archmage.HexMapUI.roadSegments=[{\"roadTiles\":[null]}]",
				"Archmage.HexMapIconManager.iconPrefab=Prefabs/HexMap/MapIcon",
				"Archmage.HUDController.menuManager.defaultMenuSelectionPrefab=UI/Menu/MenuSelection",
				"Archmage.HUDController.menuManager.defaultMenuDividerPrefab=UI/Menu/MenuDivider", "Archmage.EventCardManager",
				"Archmage.NotificationSystem", "Archmage.WindowNotificationPanel", "Archmage.SoundManager", "Archmage.TutorialManager",
				"Archmage.HUDController.PassTimeGo/Archmage.PassTimeHelper", "Archmage.HUDController/Archmage.EncounterManagerUI",
				"Archmage.EncounterManagerUI/TMPro.TMP_InputField$TextInput", "TMPro.TMP_InputField/UnityEngine.UI.Button$Randomize",
				"Archmage.EncounterManagerUI/TMPro.TMP_InputField+UnityEngine.UI.LayoutElement$TextInput", "UnityEngine.UI.LayoutElement/UnityEngine.UI.Button$Randomize",
				"Archmage.UI.UIFloatingTextPool", "Archmage.ScreenFadeCanvasController",
				"Archmage.HUDController/Archmage.ScreenFadeCanvasController", "Archmage.ScreenFadeCanvasController.primaryController=false",
				"Archmage.UI.UIFloatingTextPool.templates=" + FloatingTextTemplates, "Archmage.UI.UIFloatingTextPool.pool.prefab=UI/FloatingText",
				"UnityEngine.Camera#MainCamera", "Archmage.HUDController/Archmage.CurrentlyReadingUI", "Archmage.CurrentlyReadingUI.readingRowPrefab=UI/PassiveReadingRow",
				"Archmage.CitizenListPanel", "Archmage.MarketPanel",
				"Archmage.UITownStats", "Archmage.NewTownUI", "Archmage.TownLootSummaryUI", "~Archmage.TownLootSummaryUI/UnityEngine.UI.VerticalLayoutGroup$Town Loot Summary Panel",
				"UnityEngine.UI.VerticalLayoutGroup/TMPro.TextMeshProUGUI$Search Time Text", "UnityEngine.UI.VerticalLayoutGroup/UnityEngine.UI.Image$Gold Panel", "UnityEngine.UI.Image/TMPro.TextMeshProUGUI$Gold Text",
				"UnityEngine.UI.VerticalLayoutGroup/UnityEngine.UI.GridLayoutGroup$Items Panel", "UnityEngine.UI.GridLayoutGroup/TMPro.TextMeshProUGUI$Items Text",
				"UnityEngine.UI.VerticalLayoutGroup/UnityEngine.RectTransform$Loot Chance Panel", "UnityEngine.UI.VerticalLayoutGroup/TMPro.TextMeshProUGUI$Loot Chance Text",
				"UnityEngine.UI.VerticalLayoutGroup/UnityEngine.RectTransform$Found Nothing Panel", "UnityEngine.UI.VerticalLayoutGroup/UnityEngine.RectTransform$Bandit Attack Panel",
				"UnityEngine.UI.VerticalLayoutGroup/UnityEngine.UI.Button$Continue Button", "~Archmage.NewTownUI/UnityEngine.UI.Image$New Town UI", "UnityEngine.UI.Image/TMPro.TMP_InputField$Name Input",
				"UnityEngine.UI.Image/TMPro.TMP_Dropdown$Affiliation Dropdown", "TMPro.TMP_Dropdown.m_Options=[{\"text\":\"Independent\"},{\"text\":\"The Crown\"}]",
				"UnityEngine.UI.Image/UnityEngine.UI.Button$Submit Button", "UnityEngine.UI.Image/UnityEngine.UI.Button$Close Button",
				"Archmage.WorldCastSummaryUI", "Archmage.HexMapUI/Archmage.HexRightClickMenu",
				"Archmage.HexMapUI/Archmage.LocationNotesWindowController", "~Archmage.LocationNotesWindowController/UnityEngine.CanvasGroup$LocationNotesWindow",
				"UnityEngine.CanvasGroup/TMPro.TMP_InputField$TextInput", "UnityEngine.CanvasGroup/UnityEngine.UI.Button$ButtonPrimary",
				"Archmage.LocationNotesWindowController/UnityEngine.UI.Button+UnityEngine.UI.Image$IconDisplayButton",
				"Archmage.LocationNotesWindowController/UnityEngine.UI.ScrollRect$IconSelectionWindow", "UnityEngine.UI.ScrollRect/UnityEngine.UI.VerticalLayoutGroup$ButtonLayout",
				"Archmage.EventLogBox", "Archmage.UI.DamageOverlay", "Archmage.EffectsManager", "Archmage.WeatherSystem",
				"Archmage.EventCardManager.cardGameObject/UnityEngine.UI.Button>Archmage.EventCardManager.CardClicked",
				"Archmage.TutorialManager.cardGameObject/UnityEngine.UI.Button>Archmage.TutorialManager.CardClicked",
				"UnityEngine.UI.CanvasScaler", "UnityEngine.UI.CanvasScaler/Archmage.ToolTip+UnityEngine.RectTransform",
				"Archmage.TradeManager", "~Archmage.TradeManager.tradeManagerTransform/Archmage.InventoryUIControler", "Archmage.InventoryUIControler/UnityEngine.UI.Button$ButtonSellAll>Archmage.TradeManager.SellAll",
				"Archmage.HUDController/DigitalRuby.RainMaker.RainScript2D$Rain Location", "Archmage.HUDController/DigitalRuby.RainMaker.RainScript2D$Rain Battle",
				"Archmage.HUDController/UnityEngine.UI.Button$ButtonGameMenu>Archmage.HUDController.ToggleGameMenu",
				"Archmage.HUDController/UnityEngine.UI.Button$ButtonCharacterSheet>Archmage.HUDController.ToggleCharacterSheet",
				"Archmage.HUDController/UnityEngine.UI.Button$ButtonInventory>Archmage.HUDController.ToggleInventory",
				"Archmage.HUDController/UnityEngine.UI.Button$ButtonQuit>Archmage.HUDController.QuitGameClicked",
				"Archmage.HUDController/UnityEngine.UI.Button$ButtonPassTime>Archmage.HUDController.TogglePassTimeButton",
				"Archmage.HUDController/UnityEngine.UI.Button$ButtonCalendar>Archmage.HUDController.ToggleCalendarWindow", "Archmage.CalendarUI/UnityEngine.UI.Button$ButtonClose>Archmage.CalendarUI.Close",
				"Archmage.CalendarUI/Archmage.CalendarFilterIU",
				"Archmage.PassTimeHelper/UnityEngine.UI.Button>Archmage.PassTimeHelper.WaitTillMorning",
				"Archmage.StudyBox/UnityEngine.UI.Button$ButtonStudy>Archmage.StudyBox.OnClickedStudy", "Archmage.StudyBox/UnityEngine.UI.Button$ButtonClose>Archmage.StudyBox.OnClickedCloseStudyBox",
				"Archmage.WindowCommissionSlider/UnityEngine.UI.Button$ButtonConfirm>Archmage.WindowCommissionSlider.ConfirmCommissionButtonPushed",
				"Archmage.WindowCommissionSlider/UnityEngine.UI.Button$ButtonCancel>Archmage.WindowCommissionSlider.CancelButtonClicked",
				"Archmage.HUDController/Archmage.IntensiveStudyUI$Intensive Study UI",
				"Archmage.IntensiveStudyUI/UnityEngine.UI.Slider$Completion Slider>Archmage.IntensiveStudyUI.HandleSliderValueChanged",
				"Archmage.HUDController/Archmage.AccompanyUI",
				"Archmage.RealDieRollManager", "Archmage.RealDieRollManager/UnityEngine.BoxCollider#Table", "UnityEngine.BoxCollider.center={\"x\":0,\"y\":-1,\"z\":0}",
				"Archmage.RealDieRollManager.transform.position={\"x\":1000,\"y\":0,\"z\":0}" },
			["Location"] = new[] { "Archmage.SceneSwitcher", "Archmage.SceneSwitcher/Archmage.SceneLocation", "Archmage.SceneSwitcher/Archmage.SceneTown",
				"Archmage.BirdsEyeView+UnityEngine.RectTransform" },
			["Dungeon"] = new[] { "@Dungeon/Entrance", "Archmage.SceneDungeon.minimap.DungeonMapElement=Dungeon/DungeonMapElement",
				"Archmage.SceneDungeon.dungeonMap.DungeonMapElement=Dungeon/DungeonMapElement",
				"UnityEngine.Rendering.Volume.profile.components=[{\"$type\":\"HorizonBasedAmbientOcclusion.Universal.HBAO, Stubs\"}]" },
			["!MageTower"] = new[] { "Archmage.SceneChunkyMageTower", "Archmage.SceneChunkyMageTower.EditLayerPrefab=ChunkyTower/ChunkEditLayer",
				"Archmage.SceneChunkyMageTower.WallInner=ChunkyTower/TowerBorder", "Archmage.SceneChunkyMageTower.WallOuter=ChunkyTower/TowerBorder",
				"Archmage.SceneChunkyMageTower.CornerInner=ChunkyTower/TowerBorder", "Archmage.SceneChunkyMageTower.CornerOuter=ChunkyTower/TowerBorder",
				"Archmage.SceneChunkyMageTower.FloorInner=ChunkyTower/TowerBorder", "Archmage.SceneChunkyMageTower.FloorOuter=ChunkyTower/TowerBorder" },
			["Combat"] = new[] { "Archmage.Combat.SceneCombat", "Archmage.Combat.UI.SpellSidebar", "Archmage.WeaponButton", "Archmage.UIButtonRun", "Archmage.UIButtonPassTurn",
				"Archmage.UIButtonMeditation", "Archmage.UI.UIFloatingTextPool", "Archmage.UI.UIFloatingTextPool.templates=" + FloatingTextTemplates,
				"Archmage.EventCardManager", "Archmage.EventCardManager.cardGameObject/UnityEngine.UI.Button>Archmage.EventCardManager.CardClicked",
				"Archmage.UI.UIFloatingTextPool.pool.prefab=UI/FloatingText", "UnityEngine.Camera#MainCamera", "Archmage.WindowNotificationPanel", "Archmage.UI.DamageOverlay",
				"Archmage.RealDieRollManager", "Archmage.RealDieRollManager/UnityEngine.BoxCollider#Table", "UnityEngine.BoxCollider.center={\"x\":0,\"y\":-1,\"z\":0}",
				"Archmage.RealDieRollManager.transform.position={\"x\":1000,\"y\":0,\"z\":0}" },
			["SceneGameOver"] = new[] { "Archmage.GameOverController", "Archmage.GameOverController/TMPro.TextMeshProUGUI$TextBlock",
				"Archmage.GameOverController/TMPro.TextMeshProUGUI$TextBlock", "Archmage.GameOverController/TMPro.TextMeshProUGUI$TextBlock",
				"Archmage.GameOverController/TMPro.TextMeshProUGUI$TextBlock" },
		};

		private static readonly Dictionary<TMP_Text, string> shown = new();

		internal static void Build(UnityEngine.SceneManagement.Scene scene)
		{
			string[] entries = Contents.GetValueOrDefault(scene.name, Array.Empty<string>());
			var objects = new List<GameObject>();
			foreach (string entry in entries.Where(e => e.StartsWith('@')))
			{
				var go = Object.Instantiate(Resources.Load<GameObject>(entry[1..]));
				go.name = go.name.Replace("(Clone)", "");
				go.SetActive(false);
				objects.Add(go);
			}

			var controls = new Dictionary<string, GameObject>();
			foreach (string line in entries.Where(e => !e.Contains('=') && !e.StartsWith('@') && !(e.Contains('>') && !e.Contains('/') && Find(e.Split('>')[0]) == null)))
			{
				string entry = line.Split('>')[0];
				string[] parts = entry.TrimStart('~').Split('#', '$')[0].Split('/');
				Type[] types = parts[^1].Split('+').Select(Find).ToArray();
				if (types.Contains(null))
				{
					Debug.LogError($"Scene {scene.name}: the build holds no {parts[^1]}");
					continue;
				}

				var go = new GameObject(types[0].Name);
				go.SetActive(false);
				if (entry.Contains('#')) go.tag = entry.Split('#')[1];
				if (entry.Contains('$')) go.AddComponent<Defiance.CustomTag>().tags.Add(entry.Split('$')[1]);
				foreach (Type type in types) go.AddComponent(type);
				controls[line] = go;
				if (parts.Length == 1) objects.Add(go);
				else PlaceUnder(go, parts[0], objects, !entry.StartsWith('~'));
			}

			foreach (GameObject go in objects) Placeholders.Fill(go);
			foreach (string[] setting in entries.Where(e => e.Contains('=')).Select(e => e.Split('=')))
				SetField(objects, setting[0], double.TryParse(setting[1], out _) || bool.TryParse(setting[1], out _) || setting[1][0] is '[' or '{' ? setting[1] : Resources.Load<GameObject>(setting[1]));

			foreach (string line in entries.Where(e => e.Contains('>')))
				Wire(objects, controls.GetValueOrDefault(line) ?? FieldObject(objects, line.Split('>')[0]), line.Split('>')[1]);

			Console.WriteLine($"Host: scene {scene.name} loaded{(entries.Length > 0 ? ": " + string.Join(", ", objects.Select(o => o.name)) : "")}");
			foreach (GameObject go in objects) go.SetActive(true);
		}

		// Puts the object below the scene object that holds the owner's type, into the owner's field when one is named.
		private static void PlaceUnder(GameObject go, string owner, List<GameObject> objects, bool active)
		{
			if (Find(owner) is Type type) go.transform.SetParent(Holder(objects, type).transform, false);
			else go.transform.SetParent(SetField(objects, owner, go).transform, false);
			go.SetActive(active);
		}

		// Sets "Type.field" (or "Type.field.field...", through the objects those fields hold) of the scene object holding
		// the type to the object (or its component of the field's type), or to the value written out.
		private static Component SetField(List<GameObject> objects, string ownerField, object value)
		{
			string[] names = ownerField.Split('.');
			int typeLength = Enumerable.Range(1, names.Length - 1).Last(n => Find(string.Join('.', names[..n])) != null);
			Type type = Find(string.Join('.', names[..typeLength]));
			object holder = Holder(objects, type);
			FieldInfo f = null;
			PropertyInfo p = null;
			foreach (string name in names[typeLength..])
			{
				if (f != null || p != null) holder = f != null ? f.GetValue(holder) : p.GetValue(holder);
				f = holder.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				p = f == null ? holder.GetType().GetProperty(name) : null;
			}

			Type fieldType = f?.FieldType ?? p.PropertyType;
			object set = value is string text ? text[0] is '[' or '{' ? JsonConvert.DeserializeObject(text, fieldType, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }) : Convert.ChangeType(text, fieldType, System.Globalization.CultureInfo.InvariantCulture)
				: fieldType == typeof(GameObject) ? value : ((GameObject)value).GetComponent(fieldType);
			if (f != null) f.SetValue(holder, set);
			else p.SetValue(holder, set);
			return holder as Component;
		}

		// The control's click or value change calls "Type.Method" or "Type.Method(argument)" of the scene object holding Type.
		private static void Wire(List<GameObject> objects, GameObject control, string call)
		{
			string[] target = call.TrimEnd(')').Split('(')[0].Split('.');
			var unityEvent = control.GetComponents<Component>().Select(c => c.GetType().GetProperty("onClick")?.GetValue(c) ?? c.GetType().GetProperty("onValueChanged")?.GetValue(c)
				?? c.GetType().GetField("onValueChanged")?.GetValue(c)).OfType<UnityEngine.Events.UnityEventBase>().First();
			unityEvent.AddPersistentListener(Holder(objects, Find(string.Join('.', target[..^1]))), target[^1], call.Contains('(') ? call.TrimEnd(')').Split('(')[1] : null);
		}

		// The object that "Type.field" (or "Type.field.field...") of the scene object holding the type refers to.
		private static GameObject FieldObject(List<GameObject> objects, string ownerField)
		{
			string[] names = ownerField.Split('.');
			int typeLength = Enumerable.Range(1, names.Length - 1).Last(n => Find(string.Join('.', names[..n])) != null);
			object value = Holder(objects, Find(string.Join('.', names[..typeLength])));
			foreach (string name in names[typeLength..])
				value = value.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(value);
			return (value as Component)?.gameObject ?? (GameObject)value;
		}

		private static Component Holder(List<GameObject> objects, Type type) => objects.Select(o => o.GetComponentInChildren(type, true)).First(c => c != null);

		private static Type Find(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

		// Prints the texts on screen (active, not empty) that changed since the last frame.
		internal static void PrintScreen()
		{
			foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>())
			{
				if (string.IsNullOrEmpty(text.text) || shown.GetValueOrDefault(text) == text.text) continue;
				shown[text] = text.text;
				Console.WriteLine($"Screen: [{text.name}] {text.text}");
			}
		}
	}
}
