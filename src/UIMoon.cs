/*
 * Shows one moon, picked by id, tinted by its school boost and drawn with its phase sprite,
 * redrawing only when the game's current time changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Archmage {

public class UIMoon : MonoBehaviour {
	[HideInInspector]
	public GameObject phaseGameObject;
	[HideInInspector]
	public int id;
	public List<Sprite> sprites;
	WorldDate previousUpdatedTime;

	void Awake() {
		// The phase image must be the first child.
		phaseGameObject = transform.GetChild(0).gameObject;
	}

	// Update is called once per frame
	void Update() {
		if (Game.Instance?.Now == null) { return; }

		if (previousUpdatedTime == Game.Instance.Now) {
			return;
		} else {
			previousUpdatedTime = Game.Instance.Now;
			UpdateDisplay();
		}
	}

	public void UpdateDisplay() {
		GetComponent<Image>().color = Spell.GetSpellSchoolColor(Game.Instance.world.moons[id].schoolBoost);
		int index = Game.Instance.world.moons[id].GetPhaseNumber();
		phaseGameObject.GetComponent<Image>().sprite = sprites[index];
		// Phase indexes 5 and up are mirrored on x; 0 to 4 keep scale 1.
		phaseGameObject.transform.localScale = new Vector3(index > 4 ? -1 : 1, 1, 1);
	}
}
}
