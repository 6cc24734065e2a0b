/*
 * Shows text in a speech bubble whose arrow points at a target object. SetText shows the bubble,
 * aims the arrow and starts the text animator. Update then advances the animation by hand each
 * frame and re-aims the arrow, but only while the bubble is active and the world is not blocked.
 * The animator is found lazily and switched to manual mode, so its progress pauses whenever Update
 * returns early.
 */
using System;
using Defiance;
using Lanbera.TextAnimator;
using UnityEngine;

namespace Archmage {
public class UISpeechBubble : MonoBehaviour {
    public GameObject bubble;
	public GameObject arrowPosition;
	public GameObject arrowHinge;

	private GameObject target;
	private TextAnimator textAnimator;
	
    private void Update() {
    	// A hidden bubble has nothing to animate or aim.
    	if (!bubble.activeInHierarchy) {
    		return;			
    	}
    	
    	// While the world is blocked, text and arrow both stay frozen.
    	if (Game.Instance.IsWorldBlocked()) {
		    return;
	    }

    	RotateArrowTowardsTarget();
    	
    	textAnimator.UpdateManual(Time.deltaTime);
    }

    public void SetText(string text, Action callback = null, Action callbackPerChar = null) {
    	// Null text counts as finished: the callback fires at once and the bubble is left as it
    	// was.
    	if (text == null) {
    		callback?.Invoke();
    		return;    		
    	}
    	
    	bubble.SetActive(true);
    	RotateArrowTowardsTarget();
    	GetTextAnimator().SetText(text, callback, callbackPerChar);
    }

    public void ClearText() {
    	bubble.SetActive(false);
    	GetTextAnimator().ClearText();
    }

    public TextAnimator GetTextAnimator() {
    	if (textAnimator == null) {
    		textAnimator = GetComponentInChildren<TextAnimator>(true);
    		// Manual mode is what lets Update drive it with Time.deltaTime.
    		textAnimator.automatic = false;
    	}
    	return textAnimator;
    }

    public void SetTarget(GameObject target) {
    	this.target = target;
    }
    
    public void RotateArrowTowardsTarget() {
        // Without a target, the pivot and arrow are left untouched.
        if (target == null) {
            return;
        }
    	UnityUtility.MovePivotTowards(bubble.GetComponent<RectTransform>(), arrowPosition.GetComponent<RectTransform>(), target.transform.position);
        RectTransform arrow = arrowHinge.GetComponent<RectTransform>();
        Vector3 pivot = arrowPosition.GetComponent<RectTransform>().pivot;
        // The moved pivot picks the arrow's rotation: x of exactly 0 gives -90 degrees, x of 1
        // gives 90, else y of 0 gives 0 and y of 1 gives -180; any other pivot keeps the last
        // rotation.
        if (pivot.x == 0) {
            arrow.transform.rotation = Quaternion.Euler(new Vector3(0,0,-90));
        } else if (pivot.x == 1) {
            arrow.transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
        } else if (pivot.y == 0) {
            arrow.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
        } else if (pivot.y == 1) {
            arrow.transform.rotation = Quaternion.Euler(new Vector3(0,0,-180));
        }
    }
}
}
