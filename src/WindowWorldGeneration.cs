/*
 * Window for naming and seeding a new world, then generating and saving it. Create instantiates
 * the prefab and calls Initialize, which makes fresh settings and fills both fields with random
 * values; the button handlers wired in Awake all read those settings. Edits typed into the fields
 * reach the settings only when generation is clicked.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WindowWorldGeneration : MonoBehaviour
    {
        [GetByTag("WorldName"), SerializeField]
        TMP_InputField worldName;

        [GetByTag("WorldSeed"), SerializeField]
        TMP_InputField worldSeed;

        [GetByTag("RandomizeSeed"), SerializeField]
        Button buttonRandomizeSeed;

        [GetByTag("RandomizeName"), SerializeField]
        Button buttonRandomizeName;

        [GetByTag("Close"), SerializeField]
        Button buttonClose;

        [GetByTag("GenerateWorld"), SerializeField]
        Button buttonGenerateWorld;

        private WorldGeneratorSettings settings;

        private void Awake()
        {
            buttonClose.onClick.AddListener(Close);
            buttonRandomizeName.onClick.AddListener(RandomizeName);
            buttonRandomizeSeed.onClick.AddListener(RandomizeSeed);
            buttonGenerateWorld.onClick.AddListener(OnClickGenerateWorld);
        }

        private void Initialize()
        {
            settings = new WorldGeneratorSettings();
            RandomizeName();
            RandomizeSeed();
        }

        private void RandomizeName()
        {
            settings.GenerateRandomName();
            // SetTextWithoutNotify updates the field without raising its change events.
            worldName.SetTextWithoutNotify(settings.worldName);
        }

        private void RandomizeSeed()
        {
            settings.GenerateRandomSeed();
            worldSeed.SetTextWithoutNotify(settings.Seed);
        }

        private void OnClickGenerateWorld()
        {
            // Destroy takes effect at the end of the frame, so the fields are still read and
            // generation still starts after Close.
            Close();
            settings.worldName = worldName.text;
            settings.Seed = worldSeed.text;
            settings.GenerateAndSaveWorld().DLogMultithreadedExceptions();
        }

        private void Close()
        {
            Destroy(gameObject);
        }

        public static WindowWorldGeneration Create(Transform parentTransform)
        {
            // Creating the window through this method ensures Initialize has run; without it the
            // settings stay null.
            WindowWorldGeneration window = ResourceLoader.GetPrefabInstance<WindowWorldGeneration>(parentTransform, "UI/Windows/WindowWorldGeneration");
            window.Initialize();
            return window;
        }
    }
}
