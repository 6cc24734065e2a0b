/*
 * In a demo tower, advances a private WorldDate one hour every DelayTime milliseconds and passes
 * each new time to the tower background. Awake waits 400 ms before checking the demo flag and
 * starting the loop. Each tick awaits the delay and then the next tick. The chain ends only when a
 * tick finds IsActive false, which OnDestroy sets.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.ChunkyMageTower.SceneLevel
{
    public class TimeOfDayFaker : MonoBehaviour
    {
        [SerializeField]
        public SceneChunkyMageTower SceneScript;

        [SerializeField]
        public bool IsActive = true;

        [SerializeField]
        public int DelayTime = 400;

        [NonSerialized]
        WorldDate fakeDay = new WorldDate();

        async void TickTime()
        {
            await TickTimeAsync();
        }
        async Task TickTimeAsync()
        {
            if (IsActive == false)
            {
                return;
            }

            // Adds exactly one hour's worth of minutes, so each tick moves the shown hour forward
            // by one.
            fakeDay.pureMinutes += WorldDate.minutesPerHour;
            Debug.Log("Set hour to: " + fakeDay.Hour);
            SceneScript.TowerLocationBackground.SetTime(fakeDay);
            await Task.Delay(DelayTime);
            // This is recursion through awaits rather than a loop, and the only exit is the
            // IsActive check at the top.
            await TickTimeAsync();
        }

        async void Awake()
        {
            await Task.Delay(400);
            if (SceneChunkyMageTower.MageTower.IsDemo)
            {
                TickTime();
            }
        }

        void OnDestroy()
        {
            this.IsActive = false;
        }
    }
}
