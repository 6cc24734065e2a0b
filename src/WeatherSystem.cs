/*
 * Shows rain on either the location view or the battle view whenever an UpdateWeather message
 * arrives. Rain shows only when the top-level location is raining and the player's current
 * location is outside. In a battle only the battle rain runs; otherwise only the location rain
 * runs. Start must have found both rain objects by custom tag on the HUD before the first message
 * is handled.
 */
using Defiance;
using DigitalRuby.RainMaker;
using UnityEngine;

namespace Archmage {
    public class WeatherSystem : MonoBehaviour {

        private GameObject weatherLocationGo;
        private GameObject weatherBattleGo;
        private DigitalRuby.RainMaker.RainScript2D rainScriptLocation;
        private DigitalRuby.RainMaker.RainScript2D rainScriptBattle;

        void Start() {
            weatherLocationGo = HUDController.Instance.gameObject.GetChildByCustomTag("Rain Location");
            rainScriptLocation = weatherLocationGo.GetComponent<RainScript2D>();
            weatherBattleGo = HUDController.Instance.gameObject.GetChildByCustomTag("Rain Battle");
            rainScriptBattle = weatherBattleGo.GetComponent<RainScript2D>();
        }

        void OnEnable() {
            Messenger.AddListener(Events.UpdateWeather, ShowScreenEffects);
        }

        void OnDisable() {
            Messenger.RemoveListener(Events.UpdateWeather, ShowScreenEffects);
        }

        public void ShowScreenEffects() {
            Location currentLocation = Game.Instance.player.currentLocation;

			// An indoor sublocation of a raining area therefore stays dry.
			if (currentLocation.GetTopLevelLocation().isRaining && currentLocation.isOutside) {
				TurnOn();
			} else {
				TurnOff();
			}

			// Both scripts are told to check after every change, including when rain was just
			// turned off.
			rainScriptLocation.CheckForRainChange();
            rainScriptBattle.CheckForRainChange();
        }

        private void TurnOn() {
            if (Game.Instance.sceneSetup != SceneSetup.InsideBattle) {
                weatherLocationGo.SetActive(true);
                rainScriptLocation.RainIntensity = 1;
                weatherBattleGo.SetActive(false);
                rainScriptBattle.RainIntensity = 0;
            } else {
                weatherBattleGo.SetActive(true);
                rainScriptBattle.RainIntensity = 1;
                weatherLocationGo.SetActive(false);
                rainScriptLocation.RainIntensity = 0;
            }
        }

        private void TurnOff() {
            weatherLocationGo.SetActive(false);
            rainScriptLocation.RainIntensity = 0;
            weatherBattleGo.SetActive(false);
            rainScriptBattle.RainIntensity = 0;
        }
    }
}
