/*
 * Town statistics panel driven only by Messenger events. While enabled it listens for title and
 * size updates, show and hide, rows for the stats, stores and economy sections, and a clear-all.
 * Rows are instances of a name-value prefab under the matching section transform. Listeners are
 * removed in OnDisable, so events sent while disabled are lost. Adds only append, so a clear must
 * come before rows are added again.
 */
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage {
public class UITownStats : MonoBehaviour
{
    public Transform statsTransform;
    public Transform storesTransform;
    public Transform economyTransform;
    public TextMeshProUGUI title;
    public TextMeshProUGUI size;

    public GameObject ParentContainerTransform;

    void OnEnable()
    {
        // Each AddListener here pairs with a RemoveListener in OnDisable using the same event and
        // method; without that pairing, a disabled or destroyed panel would still receive events.
        Messenger<string>.AddListener(Events.UpdateTownStatsTitle, UpdateStatsTitle);
        Messenger<string>.AddListener(Events.UpdateTownStatsSize, UpdateStatsSize);
        Messenger.AddListener(Events.HideTownStats, HideTownStatsPanel);
        Messenger.AddListener(Events.ShowTownStats, ShowTownStatsPanel);
        Messenger<string, string>.AddListener(Events.AddTownStatsStatRow, AddTownStatRow);
        Messenger<string>.AddListener(Events.AddTownStatStoreRow, AddStoreRow);
        Messenger<string>.AddListener(Events.AddTownStatsEconomyRow, AddEconomyRow);
        Messenger.AddListener(Events.ClearAllTownStatsData, ClearAllTownStatsData);
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener(Events.UpdateTownStatsTitle, UpdateStatsTitle);
        Messenger<string>.RemoveListener(Events.UpdateTownStatsSize, UpdateStatsSize);
        Messenger.RemoveListener(Events.HideTownStats, HideTownStatsPanel);
        Messenger.RemoveListener(Events.ShowTownStats, ShowTownStatsPanel);
        Messenger<string, string>.RemoveListener(Events.AddTownStatsStatRow, AddTownStatRow);
        Messenger<string>.RemoveListener(Events.AddTownStatStoreRow, AddStoreRow);
        Messenger<string>.RemoveListener(Events.AddTownStatsEconomyRow, AddEconomyRow);
        Messenger.RemoveListener(Events.ClearAllTownStatsData, ClearAllTownStatsData);
    }

    private void ShowTownStatsPanel() {  
        // Show is ignored while the hex map is showing, so the panel stays hidden there.
        if (!HUDController.Instance.IsHexMapShowing) {
            ParentContainerTransform.SetActive(true);  
        }
    }

    private void HideTownStatsPanel()  {          
        ParentContainerTransform.SetActive(false);  
    }    

    private void UpdateStatsTitle(string title) {  
      this.title.text = title;  
    }    

    private void UpdateStatsSize(string size)  {          
        this.size.text = size;  
    }    

    private void AddTownStatRow(string name, string value)  {          
        AddRow(name, value, statsTransform);  
    }    

    /// <summary>
    /// Store and economy rows carry a name only; their value field is set to an empty string.
    /// </summary>
    private void AddStoreRow(string name)  {          
        AddRow(name, storesTransform);  
    }

    private void AddEconomyRow(string name)  {      
        AddRow(name, economyTransform);  
    }  
    
    private void AddRow(string name, Transform rowTransform) {  
      AddRow(name, "", rowTransform);  
    }    
          
    private void AddRow(string name, string value, Transform rowTransform)  {      
        // Loads the prefab by resource path for each row and parents the new instance under the
        // section.
        GameObject RowPrefab = Instantiate(Resources.Load("UI/NameValueRow"), rowTransform) as GameObject;          
        // Needs at least two active TextMeshProUGUI in the prefab; the first found gets the name
        // and the second the value.
        var textFields = RowPrefab.GetComponentsInChildren<TextMeshProUGUI>();          
        textFields[0].text = name;          
        textFields[1].text = value;  
    }    

    private void ClearAllTownStatsData()  {          
        ClearChildObjectsUnderTransform(statsTransform);  
        ClearChildObjectsUnderTransform(storesTransform);  
        ClearChildObjectsUnderTransform(economyTransform);  
    }    

    private void ClearChildObjectsUnderTransform(Transform parentTransform)  {          
        // GetComponentsInChildren returns the parent itself plus every nested descendant, hence
        // the skip. Destroy takes effect at the end of the frame, so the old rows still exist
        // until then.
        var testArray = parentTransform.GetComponentsInChildren<Transform>();          
        foreach (Transform t in testArray)  {              
            if (t != parentTransform) {                  
                Destroy(t.gameObject);              
            }          
        }      
    }
    
    private void AssignBelowThisElementInTable(Transform newDataTransform, Transform siblingTransform) {
        // Places the element right after the sibling in the parent's order, e.g. a sibling at
        // index 2 puts it at index 3.
        newDataTransform.SetSiblingIndex(siblingTransform.GetSiblingIndex() + 1);
    }
}
}
