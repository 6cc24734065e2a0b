/*
 * Shows the remaining dungeon time: while enabled it listens for UpdateDungeonTime and writes the
 * received string directly into a UI Text.
 */
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class AdventureMenu : MonoBehaviour
    {
        public Text timeLeftText;

        void OnEnable()
        {
            Messenger<string>.AddListener(Events.UpdateDungeonTime, UpdateTime);
        }

        void OnDisable()
        {
            Messenger<string>.RemoveListener(Events.UpdateDungeonTime, UpdateTime);
        }

        void UpdateTime(string time)
        {
            timeLeftText.text = time;
        }
    }
}
