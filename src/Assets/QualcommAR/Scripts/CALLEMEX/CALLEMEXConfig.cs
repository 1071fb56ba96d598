using UnityEngine;

public class CALLEMEXConfig : MonoBehaviour {
    public bool offScreen;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// Read once, at Start, by CALLEMEXTrackableEventHandler from the ARCamera object.
    /// </summary>
    public bool isOffScreen() {
        return offScreen;
    }

}
