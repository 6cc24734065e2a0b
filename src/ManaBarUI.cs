/*
 * Draws mana as a row of pip objects plus a number label. UpdateManaPoints grows the pip list as
 * needed from the ManaBarElementCombat resource and never removes pips. It shows the images of
 * pips below current mana and hides those up to max, then fires the "Trigger" animation on pips
 * gained since the last call. The first call only records the count, with no animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class ManaBarUI : MonoBehaviour
{
    private const string PrefabName = "ManaBarElementCombat";
    public TMPro.TMP_Text manaPointsTxt;
    public Transform manaBarParentTransform;

    List<GameObject> manaPointElements = new List<GameObject>();

    bool initialized;

    int previousManaCount;

    public void UpdateManaPoints(int currentMana, int maxMana)
    {
        manaPointsTxt.text = string.Format("{0}", currentMana);

        //increase # of elements if needed
        if (currentMana > maxMana)
            maxMana = currentMana;

        // maxMana has been raised to currentMana just above, so for example 7 current and 5 max
        // makes sure 7 pips exist.
        if (maxMana > manaPointElements.Count)
        {
            for (int amtCreate = manaPointElements.Count; amtCreate < maxMana; amtCreate++)
            {
                var newHealthPointElement = GameObject.Instantiate(Resources.Load(PrefabName), manaBarParentTransform) as GameObject;
                manaPointElements.Add(newHealthPointElement);
            }

        }

        // Only the first maxMana pips are updated; pips left from an earlier larger max keep their
        // old visibility.
        for (int manaPointIndex = 0; manaPointIndex < maxMana; manaPointIndex++)
        {
            Image[] images = manaPointElements[manaPointIndex].GetComponentsInChildren<Image>();
            foreach (var img in images)
            {
                if (manaPointIndex < currentMana)
                    img.enabled = true;
                else
                    img.enabled = false;
            }
        }

        if (!initialized)
        {
            initialized = true;
            previousManaCount = currentMana;
        }
        else
        {
            // Animates pips from the previous count up to the current one, e.g. 2 to 5 triggers
            // pips 2, 3 and 4. When mana drops, the loop runs zero times.
            for (int i = previousManaCount; i < currentMana; i++)
            {
                Animator[] arrAnimators = manaPointElements[i].GetComponentsInChildren<Animator>();

                foreach (var animator in arrAnimators)
                {
                    animator.SetTrigger("Trigger");
                }
            }

            previousManaCount = currentMana;
        }


    }
}
}
