/*
 * Shows a letter from an NPC and, when it carries gifts, hands them to the player as soon as it
 * opens. Create instantiates the window and runs Initialize. On close, the letter itself is stored
 * in the player's inventory and the OnClose subscribers receive the letter data. The window is
 * then destroyed.
 */
using System;
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
  public class WindowLetter : MonoBehaviour {
    [GetByTag("Title")] [SerializeField] private TMP_Text title;
    [GetByTag("Contents")] [SerializeField] private TMP_Text text;
    [GetByTag("Close")] [SerializeField] private Button closeButton;
    [GetByTag("GiftContainer")] [SerializeField] private Transform giftContainer;
    [GetByTag("ItemButton")] [SerializeField] private ItemButton itemButton;

    public event Action<PayloadOnClose> OnClose;

    [NonSerialized] private Character character;
    [NonSerialized] private NPCLetterData letterData;

    private void Awake() {
      closeButton.onClick.AddListener(Close);
      giftContainer.gameObject.SetActive(false);
    }

    private void Initialize(NPCLetterData letterData) {
      this.letterData = letterData;
      this.character = letterData.character;
      
      title.text = letterData.title;
      text.text  = letterData.text;

      // Gifts are granted when the window opens, not when it closes, and the inventory windows are
      // shown so the new items are visible.
      if (letterData.gifts.Count > 0) {
        TakeGifts();
      }
    }

    private void TakeGifts() {
      List<string> giftTags = new List<string>();
      foreach (Item gift in letterData.gifts) {
        Game.Instance.player.inventory.Add(gift, true);
        giftTags.Add(gift.DisplayName);
      }
      Game.Instance.Notice("Received gift: " + giftTags.ToStringList(", "), false);
      InventorySystemWindow.ShowAllInventories();
    }

    private void Close() {
      // The inventories opened by TakeGifts are hidden again before the letter item is added.
      // OnClose fires before Destroy, so subscribers still run while the window exists.
      InventorySystemWindow.HideAllInventories();
      Letter letter = Letter.Create(letterData.text, letterData.character, letterData.title);
      Game.Instance.player.inventory.Add(letter, true);
      OnClose?.Invoke(new PayloadOnClose(letterData));
      Destroy(gameObject);
    }

    public static WindowLetter Create(NPCLetterData letterData) {
      var window = ResourceLoader.GetPrefabInstance<WindowLetter>(WindowContainer.Get(), "UI/Windows/WindowLetter");
      window.Initialize(letterData);
      return window;
    }

    public struct PayloadOnClose {
      public NPCLetterData LetterData;

      public PayloadOnClose(NPCLetterData letterData) {
        LetterData = letterData;
      }
    }
  }
}
