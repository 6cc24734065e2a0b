/*
 * Shows creatures as icons held in two parallel lists, where index i of creaturesByOrder matches
 * index i of blockIconsByOrder. OnConfirmIcon takes that index as its button id. Mount, unmount
 * and remove find the creature by that same index.
 */
using System.Collections.Generic;
using Archmage.Creatures;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
   public partial class WindowCreatureList : MonoBehaviour
   {
      public event System.Action<Creature> OnConfirmCreature; 
      [SerializeField, GetByTag("IconContainer")] private Transform iconContainer;
      private List<Creature> creaturesByOrder;
      private List<BlockIconWithText> blockIconsByOrder;
      private void Initialize(List<Creature> creatures)
      {
         creaturesByOrder = new List<Creature>();
         blockIconsByOrder = new List<BlockIconWithText>();
         // Clears old icons so that a refilled list starts empty. A null list leaves it empty.
         iconContainer.DestroyAllChildren();
         if (creatures == null)
         {
            return;
         }
         for (int i = 0; i < creatures.Count; i++)
         {
            Creature creature = creatures[i];
            AddCreature(creature);
         }
      }

      public void MountCreature(Creature creature)
      {
         // The creature must be in the list, because IndexOf gives -1 otherwise and the indexer
         // then throws.
         int index = creaturesByOrder.IndexOf(creature);
         blockIconsByOrder[index].Highlight();
      }

      public void UnmountCreature(Creature creature)
      {
         int index = creaturesByOrder.IndexOf(creature);
         blockIconsByOrder[index].Dehighlight();
      }

      public void RemoveCreature(Creature creature)
      {
         int index = creaturesByOrder.IndexOf(creature);
         Destroy(blockIconsByOrder[index].gameObject);
         // Both lists drop the same index so they stay aligned. Later entries shift down, so
         // removing index 1 of three moves the old index 2 to 1.
         creaturesByOrder.RemoveAt(index);
         blockIconsByOrder.RemoveAt(index);
      }

      private void OnConfirmIcon(int buttonId)
      {
         Creature creature = creaturesByOrder[buttonId];
         OnConfirmCreature?.Invoke(creature);
      }

      public static WindowCreatureList Create(Transform parentTransform, List<Creature> creatures = null)
      {
         var list =  ResourceLoader.GetPrefabInstance<WindowCreatureList>(parentTransform, "UI/Windows/WindowCreatureList");
         list.Initialize(creatures);
         return list;
      }
   }
}
