// The start: the scenes' contents and the screen. Scenes are not shipped, so when the game loads a scene the host puts
// in it the game's own components that the code expects there, one GameObject each, filled with placeholders before
// they wake together, as a loaded scene's objects do. The text on screen is printed whenever it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage.Host
{
	internal static class Scenes
	{
		// Which of the game's components each scene holds, as the code finds them (boot chain: shared/gaps/boot-and-jobs.md).
		private static readonly Dictionary<string, string[]> Contents = new()
		{
			["Base"] = new[] { "Archmage.LoadingScreenManager", "Archmage.ErrorNotificationUI", "Archmage.WorldGenScreen", "Archmage.UI.WindowContainer",
				"Archmage.UI.WindowContainerOverlay", "QFSW.QC.QuantumConsole" },
			["TitleScreen"] = new[] { "Archmage.TitleScreen", "Archmage.WindowWorldGeneration" },
		};

		private static readonly Dictionary<TMP_Text, string> shown = new();

		internal static void Build(UnityEngine.SceneManagement.Scene scene)
		{
			string[] names = Contents.GetValueOrDefault(scene.name, Array.Empty<string>());
			var objects = new List<GameObject>();
			foreach (string name in names)
			{
				Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
				if (type == null)
				{
					Debug.LogError($"Scene {scene.name}: the build holds no {name}");
					continue;
				}

				var go = new GameObject(type.Name);
				go.SetActive(false);
				go.AddComponent(type);
				Placeholders.Fill(go);
				objects.Add(go);
			}

			Console.WriteLine($"Host: scene {scene.name} loaded{(names.Length > 0 ? ": " + string.Join(", ", objects.Select(o => o.name)) : "")}");
			foreach (GameObject go in objects) go.SetActive(true);
		}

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
