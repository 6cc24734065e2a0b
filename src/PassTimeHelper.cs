using UnityEngine;
using UnityEngine.UI;


using Archmage.BuffSystem;
using Archmage.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Archmage
{
    //<summary> A Helper that handles time passing between locations </summary>
    public class PassTimeHelper : MonoBehaviour
    {
        /// <summary>
        /// hours is passed through unchanged after the blocked-world and battle checks.
        /// </summary>
        public void PassTime(float hours){

            if(!CanPassTime()){ return; }

            Game.Instance.PassHours(hours);
        }

        public void WaitTillMorning(){
            if(!CanPassTime()){ return; }

            // The whole-hour value is used, so minutes are dropped and waking lands on hour 9
            // counted from the start of the current hour.
            float currentHour = Game.Instance.Now.Hour;

            // Wake-up hour on a 24-hour clock.
            float morningHour = 9.0f;
            float difference;

            if(morningHour > currentHour){ //if its still in the same day, wake up time is today
                difference = morningHour - currentHour;
            }
            else{ // its passing the next day, wake up time is tomorrow
                // At hour 9 or later it waits until 9 the next day, e.g. hour 22 gives (24 - 22) +
                // 9 = 11 hours; exactly 9 gives 24.
                difference = (24 - currentHour) + morningHour;
            }
           
            Game.Instance.PassHours(difference);
            
            // Closes or flips the time-pass panel after sleeping. The failure paths in CanPassTime
            // broadcast the same event.
            Messenger.Broadcast(Events.ToggleTimePassPanel);
        }

        /// <summary>
        /// Shows a notice and toggles the panel when refusing, so callers only need to return.
        /// </summary>
        public bool CanPassTime(){

            if(Game.Instance.IsWorldBlocked()){
                Game.Instance.Notice("You can't pass time right now.", true);
                Messenger.Broadcast(Events.ToggleTimePassPanel);
                return false;
            }

            if(Game.Instance.sceneSetup == SceneSetup.InsideBattle){
                Game.Instance.Notice("You can't pass time in combat!", true);
                Messenger.Broadcast(Events.ToggleTimePassPanel);
                return false;
            }


            return true;
        }
    }
}
