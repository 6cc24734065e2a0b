using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    /// <summary>
    /// Shown when a new game starts; continuing closes it and starts character creation.
    /// </summary>
    public class WorldGenSummaryScreen : MonoBehaviour
    {
        void Awake()
        {
            gameObject.GetChildByCustomTag<Button>("ContinueButton").onClick.AddListener(OnSummaryContinue);
        }

        public void Initialize()
        {
            gameObject.SetActive(true);
        }

        public void OnSummaryContinue()
        {
            gameObject.SetActive(false);
            Game.Instance.RunEncounter(new EncounterCharacterCreation());
        }
    }
}
