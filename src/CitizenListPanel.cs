/*
 * Owns the citizen table, showing and hiding it on messenger events and building one row for each
 * CitizenData broadcast from the UI/CitizenDataRow resource. The show and hide listeners are
 * registered in Start and removed in OnDestroy, so they still fire while the panel is disabled.
 * The clear and add-row listeners exist only while the component is enabled. Each row is a
 * MarketDataUI whose item and stock texts carry the name and family count. ClearCitizenData
 * destroys every such child.
 */
using UnityEngine;

namespace Archmage {
public class CitizenListPanel : MonoBehaviour {

	public Transform citizenRowTransform;
	public Transform citizenHRTransform;
	public Transform citizenParentTransform;
    public GameObject citizenScrollParentGo;

	public Animator marketTableAnimator;

	void Start () {
        Messenger.AddListener(Events.HideCitizenTable, HideCitizenTable);
        Messenger.AddListener(Events.ShowCitizenTable, ShowCitizenTable);

        // The table starts hidden.
        HideCitizenTable();
	}
   
	void OnEnable () {

        Messenger.AddListener(Events.ClearCitizenData, ClearCitizenData);

        Messenger<CitizenData>.AddListener(Events.AddCitizenRow, AddCitizenRow);
	}
	
	void OnDisable () {
        Messenger.RemoveListener(Events.ClearCitizenData, ClearCitizenData);

        Messenger<CitizenData>.RemoveListener(Events.AddCitizenRow, AddCitizenRow);
	}

	void OnDestroy() {
        // Each removal runs only if the messenger still lists that event.
        if (Messenger.GetCurrentMessageEvents().Contains(Events.HideCitizenTable)) {
            Messenger.RemoveListener(Events.HideCitizenTable, HideCitizenTable);
        }

        if (Messenger.GetCurrentMessageEvents().Contains(Events.ShowCitizenTable))
        {
            Messenger.RemoveListener(Events.ShowCitizenTable, ShowCitizenTable);
        }
        
	}

	private void ShowCitizenTable() {
        marketTableAnimator.SetBool("show", true);
        citizenScrollParentGo.gameObject.SetActive(true);
    }

	private void HideCitizenTable() {

        // The animator flag is cleared only when its object is active.
        if (marketTableAnimator.gameObject.activeSelf)
		{
			marketTableAnimator.SetBool("show", false);
		}
        // The scroll parent is deactivated at once and again half a second later. Invoke finds the
        // method by its string name, so that string must match DisableCitizenTable.
        Invoke("DisableCitizenTable", .5f);
        DisableCitizenTable();
    }

    private void DisableCitizenTable()
    {
        citizenScrollParentGo.gameObject.SetActive(false);
    }

    private void ClearCitizenData () {
		foreach (MarketDataUI md in citizenParentTransform.GetComponentsInChildren<MarketDataUI>()) {
			Destroy (md.gameObject);
		}
	}
    
	private void AddCitizenRow (CitizenData citizenData) {
        // Each new row goes directly after the header row in sibling order, so newer rows sit
        // above older ones. For example, with the header at index 0, row A goes to 1, and then row
        // B goes to 1 and pushes A to 2.
        AssignBelowThisElementInTable(AssignAndPopulateCitizenUI(citizenData), citizenHRTransform);
    }

	private Transform AssignAndPopulateCitizenUI (CitizenData citizenData) {

        GameObject cGameObject = Instantiate(Resources.Load("UI/CitizenDataRow"), citizenParentTransform) as GameObject;
		MarketDataUI marketDataUI = cGameObject.GetComponent <MarketDataUI> ();

		marketDataUI.item.text = citizenData.name;
		marketDataUI.stock.text = citizenData.familyCount;
		// The price column is left blank for citizens.
		marketDataUI.price.text = "";

        if (citizenData.household != null)
        {
            cGameObject.GetComponent<CitizenDataRowInputController>().household = citizenData.household;
        }
        else
        {
            Debug.LogError("No household here, what gives (citizenpanel)!!");
        }

		return cGameObject.transform;
	}

	private void AssignBelowThisElementInTable (Transform newDataTransform, Transform siblingTransform) {

		// Do this for element position on the inspector window . makes it easier to see what is happening
		newDataTransform.SetSiblingIndex(siblingTransform.GetSiblingIndex()+1);
	}
}
}
