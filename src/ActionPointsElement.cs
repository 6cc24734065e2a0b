using Archmage.ChunkyMageTower;
using UnityEngine;

public class ActionPointsElement : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
