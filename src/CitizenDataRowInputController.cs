/*
 * Controls one citizen table row: its pointer events and the colour of its item text. Each frame,
 * Refresh sets the row grey when its household's home has nobody present and normal otherwise, but
 * leaves it alone while it is highlighted red. Hovering turns the row red and broadcasts the home,
 * and leaving the row broadcasts an unselect and restores normal or grey. Clicking hides the
 * citizen table and travels to the home.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage {
public class CitizenDataRowInputController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

	private Color highlightColor = Color.red;
	private Color greyedOutColor = Color.grey;

	public Household household;

	MarketDataUI marketDataUI;
	private Color normalColor;
    

	void Start() {
		marketDataUI = GetComponent<MarketDataUI>();
        // The row's starting colour is captured once and used later as the not-greyed colour by
        // Refresh and UnHighlight.
        normalColor = marketDataUI.item.color;
        
	}

	void Update() {
		Refresh ();
	}

	public void OnPointerEnter (PointerEventData eventData) {
        Messenger<object>.Broadcast(Events.MenuItemHandleHoverOver, household.home );
		HighlightRow();
	}

	public void OnPointerExit (PointerEventData eventData) {
        Messenger<object>.Broadcast(Events.MenuItemHandleUnselect, household.home);
        UnHighlight();

	}

	public void OnPointerClick (PointerEventData eventData) {
        if (household != null)
        {
            Messenger.Broadcast(Events.HideCitizenTable);
            
            Game.Instance.TravelTo(household.home, false, true);
        }

	}

	public void Refresh () {
		// Skipping while red stops the per-frame refresh from overwriting an active hover
		// highlight.
		if (marketDataUI.item.color != highlightColor) {
			if (household != null && household.home.PeopleReallyHere().Count <= 0) {
				marketDataUI.item.color = greyedOutColor;
			} else {
				marketDataUI.item.color = normalColor;
			}
            
		}
        
	}

	private void HighlightRow () {
		marketDataUI.item.color = highlightColor;
       
	}

	private void UnHighlight () {
        // Unlike Refresh, this reads household without a null check, so it needs a household
        // assigned.
        if (household.home.PeopleReallyHere().Count > 0)
        {
            marketDataUI.item.color = normalColor;
        }
        else { 
            marketDataUI.item.color = greyedOutColor;
        }
	}

}
}
