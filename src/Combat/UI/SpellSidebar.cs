/*
 * Builds the combat spell sidebar, with one button per unlocked player spell placed under the
 * category transform for that spell's school. Initialize runs on Awake, and again whenever the
 * player's spells change or saved data loads while the sidebar is enabled. Each run hides all five
 * school containers, deletes the existing buttons and rebuilds them, showing only the containers
 * that receive a spell. The built buttons are published in the static SpellButtons dictionary,
 * keyed by spell.
 */
using System.Collections.Generic;
using UnityEngine;
using Archmage;
using Defiance;
using Archmage.UI;
using Archmage.GameSaveSystems;
using Archmage.DataStructure;

namespace Archmage.Combat.UI
{
    public class SpellSidebar : MonoBehaviour
    {
        /// <summary>
        /// Each school has a container GameObject that is shown or hidden as a whole, and a
        /// category Transform that parents its buttons.
        /// </summary>
        [GetByTag("ContainerArcane")]
        [SerializeField]
        GameObject categoryArcaneContainer;
        [GetByTag("CategoryArcane")]
        [SerializeField]
        Transform categoryArcane;

        [GetByTag("ContainerFire")]
        [SerializeField]
        GameObject categoryFireContainer;
        [GetByTag("CategoryFire")]
        [SerializeField]
        Transform categoryFire;

        [GetByTag("ContainerStorm")]
        [SerializeField]
        GameObject categoryStormContainer;
        [GetByTag("CategoryStorm")]
        [SerializeField]
        Transform categoryStorm;

        [GetByTag("ContainerEarth")]
        [SerializeField]
        GameObject categoryEarthContainer;
        [GetByTag("CategoryEarth")]
        [SerializeField]
        Transform categoryEarth;

        [GetByTag("ContainerIce")]
        [SerializeField]
        GameObject categoryIceContainer;
        [GetByTag("CategoryIce")]
        [SerializeField]
        Transform categoryIce;

        Dictionary<School, Transform> categoriesBySchool;
        Dictionary<School, GameObject> containersBySchool;

        /// <summary>
        /// Static, so every sidebar instance writes the same dictionary. Each Initialize replaces
        /// it with a new one, so anything holding an older reference keeps stale buttons.
        /// </summary>
        public static Dictionary<Spell, ButtonElement> SpellButtons;


        void Awake()
        {
            Initialize();
        }


        void OnEnable()
        {
            // Because it subscribes here and unsubscribes in OnDisable, rebuilds from these events
            // only happen while the sidebar is enabled.
            Spells.PlayerSpellsUpdated += Initialize;
            DataLoader.OnLoad += Initialize;
        }


        void OnDisable()
        {
            Spells.PlayerSpellsUpdated -= Initialize;
            DataLoader.OnLoad -= Initialize;
        }


        public void Initialize()
        {
            // Both maps are rebuilt on every call. A School other than these five makes the
            // indexers below and in AddSpellButton throw KeyNotFoundException.
            categoriesBySchool = new Dictionary<School, Transform>()
            {
                { School.Arcane, categoryArcane},
                { School.Fire, categoryFire },
                { School.Storm, categoryStorm },
                { School.Earth, categoryEarth },
                { School.Ice, categoryIce }
            };

            containersBySchool = new Dictionary<School, GameObject>()
            {
                { School.Arcane, categoryArcaneContainer},
                { School.Fire, categoryFireContainer },
                { School.Storm, categoryStormContainer },
                { School.Earth, categoryEarthContainer },
                { School.Ice, categoryIceContainer }
            };

            List<School> schools = new List<School>() { School.Arcane, School.Fire, School.Storm, School.Earth, School.Ice };
            SpellButtons = new Dictionary<Spell, ButtonElement>();

            foreach(School school in schools)
            {
                containersBySchool[school].SetActive(false);
                categoriesBySchool[school].transform.DestroyAllChildren();
            }
            
            foreach(Spell spell in Spells.GetPlayerUnlockedSpells())
            {
                ButtonElement castButtonElement = AddSpellButton(spell);
                if (castButtonElement != null)
                {
                    // Only spells that got a button are recorded; a spell listed twice among the
                    // unlocked spells would make Add throw.
                    SpellButtons.Add(spell, castButtonElement);
                }
            }
        }


        /// <summary>
        /// Requires Initialize to have built the school maps first. The spell's school container is
        /// activated even when the template has no cast button; in that case null is returned and
        /// nothing is parented.
        /// </summary>
        public ButtonElement AddSpellButton(Spell spell)
        {
            Context datasource = spell.GetOwnerContext();
            SpellTemplate spellTemplate = spell.template;
            School spellSchool = spellTemplate.GetSchool();
            Sprite icon = SpriteCache.GetIcon(spellTemplate.GetIcon());
            
            containersBySchool[spellSchool].SetActive(true);
            Transform container = categoriesBySchool[spellSchool];

            ButtonElement castButtonElement = null;
            if (spellTemplate.GetCastButton() != null)
            {
                // The button is bound to the spell owner's context as its data source.
                castButtonElement = ButtonElement.Create(container, spellTemplate.GetCastButton(), datasource, UIElementTag.PlayerAction, "UI/Buttons/SpellCastButton");
            }

            return castButtonElement;
        }
    }
}
