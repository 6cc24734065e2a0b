/*
 * Runs the market table and the capacity window through Messenger events. Listeners are added in
 * OnEnable and removed in OnDisable, so events sent while the panel is disabled are missed. Awake
 * orders the section headers and hides both windows at start. Each MarketData row is instantiated
 * from UI/MarketDataRow under the table parent and moved just below the buy or sell divider.
 * Within a section, newer rows therefore appear above older ones. Hiding animates out and
 * deactivates after half a second; showing cancels that pending deactivation.
 */
using UnityEngine;
using TMPro;

namespace Archmage {
public class MarketPanel : MonoBehaviour
{   
    [Header("market table links")]
    public Transform buyRowTransform;
    public Transform buyRowHRTransform;
    public Transform sellRowTransform;
    public Transform sellRowHRTransform;
    public Transform TableParentTransform;
    public GameObject TableScrollParentGo;

    /// <summary>
    /// Fetched in Awake, which Unity runs before OnEnable, so the animator exists before any show
    /// or hide event can arrive.
    /// </summary>
    Animator marketTableAnimator;
    
    [Header("capacity window links")]
    public GameObject capacityWindowParent;
    public TextMeshProUGUI capacityText;

    void Awake() {
        InitializeMarketBuySell();
        InitializeCapacityWindow();
    }
    void OnEnable() {
        Messenger.AddListener(Events.ClearMarketTable, ClearMarketData);
        Messenger.AddListener(Events.HideMarketTable, HideMarketTable);
        Messenger.AddListener(Events.ShowMarketTable, ShowMarketTable);
        Messenger<MarketData>.AddListener(Events.AddBuyRow, AddBuyingRow);
        Messenger<MarketData>.AddListener(Events.AddSellRow, AddSellingRow);

        Messenger.AddListener(Events.ShowCapacityWindow, ShowCapacityWindow);
        Messenger.AddListener(Events.HideCapacityWindow, HideCapacityWindow);
        Messenger<string>.AddListener(Events.UpdateCapacityWindowData, UpdateCapacityWindowData);
    }
    void OnDisable() {
        Messenger.RemoveListener(Events.ClearMarketTable, ClearMarketData);
        Messenger.RemoveListener(Events.HideMarketTable, HideMarketTable);
        Messenger.RemoveListener(Events.ShowMarketTable, ShowMarketTable);
        Messenger<MarketData>.RemoveListener(Events.AddBuyRow, AddBuyingRow);
        Messenger<MarketData>.RemoveListener(Events.AddSellRow, AddSellingRow);
        Messenger.RemoveListener(Events.ShowCapacityWindow, ShowCapacityWindow);
        Messenger.RemoveListener(Events.HideCapacityWindow, HideCapacityWindow);
        Messenger<string>.RemoveListener(Events.UpdateCapacityWindowData, UpdateCapacityWindowData);
    }
    void ShowCapacityWindow() {
        capacityWindowParent.SetActive(true);
    }
    void HideCapacityWindow() {
        capacityWindowParent.SetActive(false);
    }
    void UpdateCapacityWindowData(string details) {
        capacityText.text = details;
    }
    void InitializeCapacityWindow()
    {
      HideCapacityWindow();
    }


    /// <summary>
    /// The buy header and divider go to the top and the sell header and divider are pushed far
    /// down, so the buy section comes first.
    /// </summary>
    void InitializeMarketBuySell(){
        //set initial order
        buyRowTransform.transform.SetSiblingIndex(0);
        buyRowHRTransform.transform.SetSiblingIndex(1);
        sellRowTransform.transform.SetSiblingIndex(100);
        sellRowHRTransform.transform.SetSiblingIndex(101);

        marketTableAnimator = TableScrollParentGo.GetComponent<Animator>();
        // Starts the table hidden: the animator flag is cleared and the object deactivates after
        // 0.5 seconds.
        HideMarketTable();
    }

    void HideMarketTable() {
        marketTableAnimator.SetBool("show", false);
        // Invoke looks the method up by name string, so renaming DisableMarketTable silently stops
        // the deactivation.
        Invoke("DisableMarketTable", 0.5f);
    }
    void DisableMarketTable() {
        TableScrollParentGo.gameObject.SetActive(false);
    }
    void ShowMarketTable() {
        marketTableAnimator.SetBool("show", true);
        // A Show within half a second of a Hide cancels the pending deactivation.
        CancelInvoke("DisableMarketTable");
        TableScrollParentGo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys every MarketDataUI found under the table parent, including inactive ones. Header
    /// rows survive as long as they carry no MarketDataUI. Destroy takes effect at the end of the
    /// frame, so rows added in the same frame get sibling indices counted with the old rows still
    /// present.
    /// </summary>
    void ClearMarketData(){
        foreach(var item in TableParentTransform.GetComponentsInChildren<MarketDataUI>()){
            Destroy(item.gameObject);
        }
    }

     void AddBuyingRow(MarketData marketData) {
        
        Transform newRowtransform = AssignAndPopulateRowUI(marketData);
        AssignBelowThisElementInTable(newRowtransform, buyRowHRTransform);
    }

    void AddSellingRow(MarketData marketData) {

        Transform newRowtransform = AssignAndPopulateRowUI(marketData);
        AssignBelowThisElementInTable(newRowtransform, sellRowHRTransform);
    }

    Transform AssignAndPopulateRowUI(MarketData marketData)
    {
        // The loaded prefab must carry a MarketDataUI component; its image, item, stock and price
        // are filled from the data.
        GameObject newRow = GameObject.Instantiate(Resources.Load("UI/MarketDataRow"), TableParentTransform) as GameObject; //to be under table parent
        MarketDataUI newMarketData = newRow.GetComponent<MarketDataUI>();
        newMarketData.SetImage(marketData.image);
        newMarketData.item.text     = marketData.item;
        newMarketData.stock.text    = marketData.stock;
        newMarketData.price.text    = marketData.price;

        return newRow.transform;
    }

    void AssignBelowThisElementInTable(Transform newDataTransform, Transform siblingTransform) {
        // E.g. with the divider at index 1, the new row goes to index 2 and any earlier row there
        // moves to 3.
        newDataTransform.SetSiblingIndex(siblingTransform.GetSiblingIndex() + 1);
    }

}
}
