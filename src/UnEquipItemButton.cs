/*
 * A UI button built from the RemoveItemButton prefab. Each pointer click raises OnConfirm, and
 * subscribers decide what the click does.
 */
using System;
using Archmage.GameSaveSystems;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage {
  public class UnEquipItemButton : MonoBehaviour, IPointerClickHandler {
    public event Action OnConfirm;

    public void OnPointerClick(PointerEventData eventData) {
      this.OnConfirm?.Invoke();
    }

    public static UnEquipItemButton Create(Transform parentTransform) {
      return ResourceLoader.GetPrefabInstance<UnEquipItemButton>(parentTransform, "UI/Buttons/RemoveItemButton");
    }
  }
}
