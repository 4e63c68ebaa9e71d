using UnityEngine;

/// <summary>
/// Global move-direction lock, reset to false when the scene starts.
/// </summary>
public class LockMoveDirectionButton : MonoBehaviour {
    public static bool state = false;
	// Use this for initialization
	void Start () {
        state = false;
	}

    public static void changeLock() {
        state = !state;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
