/*
 * Relays a click on the tagged Button as an OnButtonClick event carrying the subjectCategory held
 * at click time. The listener is wired once in Awake, so the field can still be changed later and
 * each click reports its current value.
 */
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI.SubjectPanel
{
   public class InputButtonCategory : MonoBehaviour
   {
      public event System.Action<PayloadOnButtonClick> OnButtonClick;
      public SubjectCategory subjectCategory; 
      [SerializeField, GetByTag("Button")] protected Button button;

      private void Awake()
      {
         button.onClick.AddListener(OnButtonClickInternal);
      }

      private void OnButtonClickInternal()
      {
         var payload = new PayloadOnButtonClick(subjectCategory);
         OnButtonClick?.Invoke(payload);
      }

      public struct PayloadOnButtonClick
      {
         public SubjectCategory subjectCategory;
         
         public PayloadOnButtonClick(SubjectCategory subjectCategory)
         {
            this.subjectCategory = subjectCategory;
         }
      }
   }
}
