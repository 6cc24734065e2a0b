/*
 * Flips between two sort states on each click and raises OnButtonClick with the new state. The
 * icon and tooltip always show the state that the next click would switch to. Initialize sets the
 * starting state without raising the event, and clicks flip it from there.
 */
using System.Collections.Generic;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI.SubjectPanel
{ 
   public class InputButtonSort : MonoBehaviour
   {
      public event System.Action<PayloadOnButtonClick> OnButtonClick;
      [SerializeField, GetByTag("Icon")] protected Image icon;
      [SerializeField, GetByTag("Button")] protected Button button;
      public Sprite iconRecent;
      public Sprite iconAlpha;
      public HoverToolTip tooltip;
      public SortState sortState;
      /// <summary>
      /// Keyed by the current state, each entry names the other sort, because that is what the next
      /// click does. Only Recent and Alphabetical have entries, so any other state throws on
      /// lookup.
      /// </summary>
      private readonly Dictionary<SortState, string> TooltipText = new Dictionary<SortState, string>
      {
         {SortState.Recent, "Sort by Alphabetical"},
         {SortState.Alphabetical, "Sort by Recent"}
      };
      public void Awake()
      {
         button.onClick.AddListener(OnButtonClickInternal);
      }

      public void Initialize(SortState sortState)
      {
         this.sortState = sortState;
         SetIcon(sortState);
         SetTooltip(sortState);
      }

      private void SetIcon(SortState sortState)
      {
         // Shows the opposite icon: Recent displays iconAlpha, and any other state displays
         // iconRecent.
         if (sortState == SortState.Recent)
         {
            icon.sprite = iconAlpha;
            return;
         }
         icon.sprite = iconRecent;
      }

      private void SetTooltip(SortState sortState)
      {
         tooltip.helpText = TooltipText[sortState];
         Messenger.Broadcast(Events.UpdateTooltip);
      }

      private void OnButtonClickInternal()
      {
         // The icon and tooltip are updated before the field and the event, so listeners find the
         // view already matching the new state.
         SortState newSortState = sortState == SortState.Recent ? SortState.Alphabetical : SortState.Recent;
         SetIcon(newSortState);
         SetTooltip(newSortState);
         sortState = newSortState;
         
         var payload = new PayloadOnButtonClick(sortState);
         OnButtonClick?.Invoke(payload);
      }

      public struct PayloadOnButtonClick
      {
         public SortState sortState;
         
         public PayloadOnButtonClick(SortState sortState)
         {
            this.sortState = sortState;
         }
      }
   }
}
