/*
 * Sets up a combat test scene on Awake. It seeds Facts.random from a hash of the current ticks and
 * logs the seed so a run can be repeated. It then reloads data, creates a test game and unlocks
 * all spells. Finally it polls every 100 ms until SceneCombat.instance exists and launches the
 * battle.
 */
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using static Defiance.DLogger;

namespace Archmage
{
    public class TestingEnvironmentController : MonoBehaviour
    {
        void Awake()
        {
            Initialize();
        }

        async void Initialize()
        {
            var combatSeed = RandomSquirrelNoiseExtensions.GetHashSQN5(System.DateTime.Now.Ticks).ToString();

            Log($"Starting CombatTest with seed {combatSeed}", ProcessTag.UNIT_TESTING_2021);
            Facts.random = utility.NewRandom(combatSeed);

            Debug.Log("Loading in testing environment...");
            await DataLoader.ReloadData();
            Game.CreateTestGameInstance();
            var qs = QuestSystem.Instance;
            Spells.UnlockAllSpells();

            // The battle cannot launch until the combat scene has registered its instance.
            while (SceneCombat.instance == null)
            {
                await Task.Delay(100);
            }

            await SceneCombat.LaunchBattle().DLogMultithreadedExceptions();

            Debug.Log("Loading of testing environment complete!");
        }
    }
}
