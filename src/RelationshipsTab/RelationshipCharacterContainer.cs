/*
 * Fills one character row of the relationships panel: portrait, job bar, last known location and
 * relationship bar. When a family relation to relationshipWith exists, the row also shows a label
 * naming it. Create instantiates the row prefab under the given parent and initializes it. The
 * relationship found during setup stays in cachedRelationship so the window can copy it for
 * sorting.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.RelationshipsTab
{
    public class RelationshipCharacterContainer : MonoBehaviour
    {
        [SerializeField, GetByTag("NPCPortrait")] public UICharacterDisplay characterPortrait;
        [SerializeField, GetByTag("Job Bar")] private JobBar jobBar;
        [SerializeField, GetByTag("TownOfResidence")] private TMP_Text lastKnownLocation;
        [SerializeField, GetByTag("RelationshipWithTargetContainer")] private GameObject relationshipWithTargetContainer;
        [SerializeField, GetByTag("RelationshipWithTargetText")] private TMP_Text relationshipWithTargetText;
        [SerializeField, GetByTag("RelationshipBar")] private RelationshipBar relationshipBar;

        /// <summary>
        /// Null when relationshipWith is null or the lookup returns null; reset at the start of
        /// each Initialize, so a row never keeps a previous pair's value.
        /// </summary>
        public Relationship cachedRelationship;

        public void Initialize(Character character, Character relationshipWith)
        {
            characterPortrait.SetCharacter(character);
            jobBar.UpdateBar(character.Job);

            var location = character.FactLastKnownLocation;
            if (location != null)
            {
                lastKnownLocation.text = location.ToString();
            }
            else
            {
                lastKnownLocation.text = "Unknown";
            }

            cachedRelationship = null;
            if (relationshipWith != null)
            {
                // The lookup direction is normally the row character's view of relationshipWith.
                // When the row character is the player, it reads relationshipWith's view of the
                // player instead, so the player's row in an NPC's list shows how that NPC regards
                // the player.
                cachedRelationship = character == Game.Instance.player ? relationshipWith.GetRelationship(character) : character.GetRelationship(relationshipWith);
            }

            relationshipBar.UpdateBar(character, cachedRelationship);

            var relation = character.GetFamilyRelationName(relationshipWith);
            // An empty family-relation name hides the label container. Both branches set its
            // active state, so a second Initialize can bring back a label that an earlier call
            // hid.
            if (relation.IsEmpty())
            {
                relationshipWithTargetContainer.SetActive(false);
            }
            else
            {
                relationshipWithTargetContainer.SetActive(true);
                relationshipWithTargetText.text = relation.Capitalize();
            }
        }

        public static RelationshipCharacterContainer Create(Transform parentTransform, Character character, Character relationshipWith)
        {
            var panel = ResourceLoader.GetPrefabInstance<RelationshipCharacterContainer>(parentTransform, "UI/RelationshipsPanel/RelationshipCharacterContainer");
            panel.Initialize(character, relationshipWith);
            return panel;
        }
    }
}
