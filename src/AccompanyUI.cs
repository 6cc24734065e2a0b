/*
 * Keeps a row of companion widgets in step with the player's followers, and has every follower
 * visit the player's current location each time hours pass. While enabled it listens on the
 * messenger. A companion-list update or the end of loading rebuilds the row by destroying every
 * tracked widget and creating one "UI/Companion" prefab per character. A pass-hours event drives
 * the visits instead. UIList is the only record of the spawned widgets, so a rebuild clears only
 * what AddAccompanyCharacterToUI added.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Archmage
{
    public class AccompanyUI : MonoBehaviour
    {
        /// <summary>
        /// Widgets created by AddAccompanyCharacterToUI, destroyed and emptied on each rebuild.
        /// </summary>
        private List<GameObject> UIList;
        /// <summary>
        /// Created in Start and shared by every CharacterVisit call this component makes.
        /// </summary>
        private System.Random random;

        void Start()
        {
            UIList = new List<GameObject>();
            random = utility.NewRandom();
        }

        public void PostSerializeInitialization()
        {
            UpdateAccompanyUI(Game.Instance.player.followers);
        }

        public void OnEnable()
        {
            Messenger<List<Character>>.AddListener(Events.UpdateCompanionList, UpdateAccompanyUI);
            Messenger.AddListener(Events.PostSerializationComplete, PostSerializeInitialization);
            // The float sent with PassHours is ignored by UpdateAccompany.
            Messenger<float>.AddListener(Events.PassHours, UpdateAccompany);
        }

        public void OnDisable()
        {
            // Mirrors OnEnable, so a disabled panel neither rebuilds nor triggers visits.
            Messenger<List<Character>>.RemoveListener(Events.UpdateCompanionList, UpdateAccompanyUI);
            Messenger.RemoveListener(Events.PostSerializationComplete, PostSerializeInitialization);
            Messenger<float>.RemoveListener(Events.PassHours, UpdateAccompany);
        }

        public void Unaccompany(Character character)
        {
            character.StopFollowing(Game.Instance.player);
        }

        void UpdateAccompanyUI(List<Character> accompanyList)
        {
            // The rebuild is total: old widgets go before new ones are made, and a character
            // listed twice gets two widgets.
            ClearAccompanyUIElements();
            foreach (Character character in accompanyList)
            {
                AddAccompanyCharacterToUI(character);
            }
        }

        public void UpdateAccompany(float notUsed)
        {
            foreach (Character character in Game.Instance.player.followers)
            {
                // Each follower makes its own visit with the shared random source.
                Game.Instance.player.currentLocation.CharacterVisit(random, character, "hanging out", SceneSetup.None, true);
            }
        }

        void ClearAccompanyUIElements()
        {
            foreach (GameObject go in UIList)
            {
                Destroy(go);
            }
            UIList.Clear();
        }

        void AddAccompanyCharacterToUI(Character character)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("UI/Companion"), transform);
            CharacterDisplayUI cdui = go.GetComponent<CharacterDisplayUI>();
            cdui.characterDisplayMode = CharacterDisplayMode.ACCOMPANY;
            cdui.UpdateCharacterUI(character);
            // The HP bar shows only if combat is active when the widget is built; it keeps that
            // state until the next rebuild.
            cdui.HpBarSlider.gameObject.SetActive(Game.IsInCombat);
            UIList.Add(go);
        }
    }
}
