/*
 * Serializable settings for one upgrade. They hold the level it needs, whether it stacks, and
 * which sources may grant it, with a level cap per source. They also hold a weight, a range of
 * added stacks and a list of buff GUIDs. The type carries data only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage {

  [System.Serializable]
  public class UpgradeUnlockData {
    [SerializeField] public int unlockLevelRequisite = 0;
    [SerializeField] public bool isStackingUpgrade = false;
    [SerializeField] public bool canUseInLevelup = false;
    [SerializeField] public bool canUseForExperimentation = false;
    [SerializeField] public string name = "";
    [SerializeField] public string guid = "";
    [SerializeField] public int MaximumLevelsFromLevelProgression = 1;
    [SerializeField] public int MaximumLevelsFromBooks = 1;
    [SerializeField] public int MaximumLevelsFromExperimentation = 1;
    [SerializeField] public int weight = 10;
    [SerializeField] public int minimumAddedStacks = 1;
    [SerializeField] public int maximumAddedStacks = 3;

    [SerializeField] public List<string> buffGuidsPerLevel = new List<string>();
  }

}
