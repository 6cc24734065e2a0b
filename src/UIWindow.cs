using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/*
 * This Class is a model for all windows that populate the UI.
 * When finished with a window, create a prefab object of it
 * in Unity. That will allow us to pull that UI window forward
 * as needed.
 * 
 * We store any children of the window that are child UI
 * objects to allow us to do group checks and internal logic
 * for most of the common window use cases.
 */

namespace Archmage {
  [Obsolete("Do not use this system; create MonoBehaviours with events on them.")]
  public class UIWindow : MonoBehaviour {
    protected List<UIInputData> inputData = new();

    // Depreciated Code; Use C# events for these methods instead
    private void OnEnable() {
      // ResetData runs before the listeners are added, so a snapshot is taken before any stat or
      // buff event can trigger RefreshData.
      ResetData();
      AnimateIn();
      // Add Listeners
      Messenger.AddListener(Events.UpdatePlayerStat, RefreshData);
      Messenger.AddListener(Events.UpdateActiveBuffs, OnEventUpdateActiveBuffs);
    }

    // Depreciated Code; Use C# events for these methods instead
    private void OnDisable() {
      // Remove Listeners
      Messenger.RemoveListener(Events.UpdatePlayerStat, RefreshData);
      // Each listener is removed with the same delegate it was added with, so a disabled window
      // gets no more events.
      Messenger.RemoveListener(Events.UpdateActiveBuffs, OnEventUpdateActiveBuffs);
    }

    // Optional Override
    // Called right before this window is hidden.
    protected virtual void OnBeforeClose() { }

    // Optional Override
    // Some UI Panels take a "snapshot" of player data on opening.
    // This function saves a snapshot of player data when a panel is opened.
    protected virtual void ResetData() { }

    // Refreshes the data whenever a player buff list changes to reflect in combat
    // changes
    protected void OnEventUpdateActiveBuffs() {
      // Buff updates can fire when no player exists, for example outside a run, so the refresh is
      // skipped then.
      if (Game.Instance?.player == null) {
        return;
      }

      this.RefreshData();
    }

    // Optional Override
    protected virtual void RefreshData() { }

    protected virtual void SetInputId(string name, int id) { }

    /// <summary>
    /// This is a linear scan that returns the first match, or null if the id is not tracked.
    /// </summary>
    protected UIInputData GetInputById(int id) {
      foreach (UIInputData input in inputData) {
        if (input.id == id) {
          return input;
        }
      }

      return null;
    }

    /// <summary>
    /// The result keeps the order of inputData, not the order of ids. Ids with no tracked input are
    /// skipped.
    /// </summary>
    protected List<UIInputData> GetInputsByIds(List<int> ids) {
      List<UIInputData> filteredInputData = new();

      foreach (UIInputData input in inputData) {
        if (ids.Contains(input.id)) {
          filteredInputData.Add(input);
        }
      }

      return filteredInputData;
    }

    private void AnimateIn() {
      
    }

    // Called when this window is closed.
    // Sets this object as inactive.
    public void AnimateOut() {
      // The close hook runs while the object is still active, so overrides can still touch their
      // children.
      this.OnBeforeClose();
      gameObject.SetActive(false);
    }

    // Optional Override
    // Lets a window logic function for when a sub input fires.
    public virtual void OnChildConfirm(int id) { }

    public virtual void OnChildCancel(int id) { }

    public virtual void OnChildEnter(int id, object piece) { }

    public virtual void OnChildExit(int id, object piece) { }

    public virtual void OnChildDrop(int id, object piece) { }

    public GameObject AddGUIChildFromPool(GameObject parent, string childName) {
      // The template is found by name among the direct children of this window. Transform.Find
      // returns null if the name is missing, and Instantiate would then fail.
      GameObject child = Instantiate(gameObject.transform.Find(childName).gameObject);
      // The clone is kept inactive while it is reparented and reset. Any scale or offset from the
      // template or the parent is replaced with unit scale at the origin.
      child.SetActive(false);
      child.transform.SetParent(parent.transform);
      child.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      child.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      child.SetActive(true);

      // Store any UIInput in this object (which is should normally be just one
      // anyway).
      UIInput[] inputs = child.GetComponentsInChildren<UIInput>();

      foreach (UIInput input in inputs) {
        // Every UIInput in the new clone is registered, so its id is overwritten with the clone's
        // instance id.
        SaveInputData(input);
      }

      return child;
    }

    public GameObject AddGUIChild(GameObject parent, GameObject child) {
      GameObject newObj = Instantiate(child);
      newObj.SetActive(false);
      newObj.transform.SetParent(parent.transform);
      newObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
      newObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      newObj.SetActive(true);

      // Store any UIInput in this object (which is should normally be just one
      // anyway).
      UIInput[] inputs = newObj.GetComponentsInChildren<UIInput>();

      foreach (UIInput input in inputs) {
        SaveInputData(input);
      }

      return newObj;
    }

    public void RemoveGUIGameObject(GameObject child) {
      // Stop tracking all ui input objects under this one
      UIInput[] inputs = child.GetComponentsInChildren<UIInput>();

      foreach (UIInput input in inputs) {
        // If the id is not tracked, GetInputById returns null and Remove of null simply returns
        // false.
        _ = inputData.Remove(GetInputById(input.id));
      }

      // Remove this child
      Destroy(child);
    }

    public void RemoveGUIChildren(GameObject parent) {
      // Destroy is deferred to the end of the frame, so the children stay in the hierarchy while
      // this loop runs.
      foreach (Transform child in parent.transform) {
        // Stop tracking all ui input objects under this one
        UIInput[] inputs = child.GetComponentsInChildren<UIInput>();

        foreach (UIInput input in inputs) {
          _ = inputData.Remove(GetInputById(input.id));
        }

        // Remove this child
        Destroy(child.gameObject);
      }
    }

    protected int GetGroupParentId(int id) {
      UIInputData child = GetInputById(id);

      // GetComponentsInParent includes this object itself, so the input's own component is
      // skipped. The nearest other UIInput above it is taken as the group parent.
      foreach (UIInput input in child.gameObject.GetComponentsInParent<UIInput>()) {
        if (child.logic != input) {
          return input.id;
        }
      }

      // Zero means no group parent was found.
      return 0;
    }

    protected List<int> GetChildIds(int id) {
      // Optional Group Connection Check for Onfocus loss
      UIInputData input = GetInputById(id);
      List<int> childIds = new();

      List<UIInput> uiInputsToConsider = input.gameObject.GetComponentsInChildren<UIInput>().ToList();
      // GetComponentsInChildren includes the input itself, so it is removed to leave only its
      // descendants.
      uiInputsToConsider.Remove(input.logic);

      foreach (UIInput child in uiInputsToConsider) {
        childIds.Add(child.id);
      }

      return childIds;
    }

    protected void SetGroupParentValue(int id) {
      // Optional Group Connection Check for Onfocus loss

      UIInputData child = GetInputById(id);
      // If there is no group parent, the id is 0 and parent is null, so the next line throws.
      UIInputData parent = GetInputById(GetGroupParentId(id));

      // Every child in the group is then recoloured against the parent's new value.
      parent.value = child.value;

      List<UIInput> uiInputsToConsider = parent.gameObject.GetComponentsInChildren<UIInput>().ToList();
      uiInputsToConsider.Remove(parent.logic);

      foreach (UIInput element in uiInputsToConsider) {
        UpdateGroupChild(element.id, parent.value);
      }
    }

    protected virtual void UpdateGroupChild(int id, object value) {
      UIInputData element = GetInputById(id);

      // This compares object references, so boxed numbers that are equal still count as different.
      if (value == element.value) {
        element.gameObject.GetComponent<Image>().color = Constants.defaultButtonColor;
      } else {
        element.gameObject.GetComponent<Image>().color = Constants.grayedOutButtonColor;
      }
    }

    // Group all UIInputs into a List.
    // Store data that is common to the UIInput
    // here so it doesn't need to be looked up at #runtime.
    // Assigns an Id for tracking within element input.
    // If the element input has a different content,
    // that can be defined in the child class
    // of this one.
    public void SaveInputData(UIInput input) {
      UIInputData data = new() {
        logic = input,
        gameObject = input.gameObject,
        name = new Regex(@"\s\(.+\)$").Replace(input.gameObject.name, ""),
        id = input.gameObject.GetInstanceID()
      };
      // The id is written back so the UIInput can report it in OnChild* callbacks.
      input.id = data.id;
      this.SetInputId(data.name, data.id);

      inputData.Add(data);
    }

    public class UIInputData {
      public UIInput logic; // A pointer to the UIInput Script.
      public string name = "NA";
      public GameObject gameObject; // the gameobject of this GUI element.
      public bool valid = true; // flag for enabling and disabling the children.
      public object value;
      public int id; // Used for linking UI elements to code elements.
    }

    private class Id {
    }
  }
}
