/*
 * Spawns the mystery-spell unlock prefab under the given parent; its background Image field is
 * bound by tag.
 */
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
  public class UnknownSpells : MonoBehaviour {
    [GetByTag("Background")]
    [SerializeField] private Image background; 
    public static UnknownSpells Create(Transform transformParent) {
      return ResourceLoader.GetPrefabInstance<UnknownSpells>(transformParent, "UI/MagicProgressionPanel/Spell/MysterySpellUnlock");
    }
  }
}
