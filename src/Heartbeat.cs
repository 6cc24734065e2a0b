///** Unity Namespaces. */
using UnityEngine;
using UnityEngine.UI; 

///** System Namespaces. */
using Defiance;

namespace Archmage
{
    public class Heartbeat : MonoBehaviour
    {
        /// <summary>
        /// Each field holds the number of seconds until the next beat for one stress band, from 0
        /// to 19 up to 80 and above.
        /// </summary>
        [Header("% Stress Time between heartbeats")]
        public float s0;
        public float s20;
        public float s40;
        public float s60;
        public float s80;

        /// <summary>
        /// Counts down by Time.deltaTime each frame. When it reaches 0 or below, the sound plays
        /// and the interval is reloaded.
        /// </summary>
        public float timer;
        
        void Start()
        {
            ResetInterval();
        }

        // Update is called once per frame
        void Update()
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                // The interval is reset before the sound plays, so the next countdown starts from
                // the band that matches the current stress.
                ResetInterval();
                DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX_Heartbeat");
            }
        }

        void ResetInterval()
        {
            // Without a game instance or a player, the method returns and timer keeps its old
            // value.
            if (Game.Instance == null)
            {
                return;
            }

            if (Game.Instance.player == null)
            {
                return;
            }

            float interval = 0;
            float playerStress = Game.Instance.player.GetTotalStatValue(Stat.Stress);

            // The bands are checked in rising order, so the first match decides. For example, a
            // stress of 45 skips the first two bands and uses s40.
            if (playerStress <= 19)
            {
                interval = s0;
            }
            else if (playerStress.Between(20, 39))
            {
                interval = s20;
            }
            else if (playerStress.Between(40, 59))
            {
                interval = s40;
            }
            else if (playerStress.Between(60, 79))
            {
                interval = s60;
            }
            else if (playerStress >= 80)
            {
                interval = s80;
            }

            timer = interval;
        }
    }
}
