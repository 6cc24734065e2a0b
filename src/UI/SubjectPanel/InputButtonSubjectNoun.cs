/*
 * Builds a button for one SubjectNoun from a prefab, filling in its icon and label, and relays
 * clicks as an OnButtonClick event carrying that noun. Create instantiates the button under the
 * given parent and calls Initialize, which also wires the click listener, so a button made without
 * Initialize reports no clicks.
 */
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI.SubjectPanel
{
   public class InputButtonSubjectNoun : MonoBehaviour
   {
      public event System.Action<PayloadOnButtonClick> OnButtonClick;
      [SerializeField, GetByTag("Text")] protected TMP_Text tmpText;
      [SerializeField, GetByTag("Icon")] protected Image icon;
      [SerializeField, GetByTag("Button")] protected Button button;
      public SubjectNoun subjectNoun;

      public void Initialize(SubjectNoun subjectNoun, Sprite sprite, string text)
      {
         this.subjectNoun = subjectNoun;
         icon.sprite = sprite;
         tmpText.text = text;
         
         button.onClick.AddListener(OnButtonClickInternal);
      }

      private void OnButtonClickInternal()
      {
         var payload = new PayloadOnButtonClick(subjectNoun);
         OnButtonClick?.Invoke(payload);
      }

      public struct PayloadOnButtonClick
      {
         public SubjectNoun subjectNoun;
         
         public PayloadOnButtonClick(SubjectNoun subjectNoun)
         {
            this.subjectNoun = subjectNoun;
         }
      }

      public static InputButtonSubjectNoun Create(Transform parentTransform, SubjectNoun subjectNoun, Sprite sprite, string text)
      {
         var button =  ResourceLoader.GetPrefabInstance<InputButtonSubjectNoun>(parentTransform, "UI/Buttons/SubjectNounButton");
         button.Initialize(subjectNoun, sprite, text);
         return button;
      }

      public void HighlightTextAsQuestRelevant()
      {
         // Wraps whatever text is currently shown in bold and appends a quest icon tinted with the
         // given colour, so it builds on the label that Initialize set.
         tmpText.text = "<b>" + tmpText.text + "</b> " + Tag.IconQuest("#FFD74E");
      }
   }
}
