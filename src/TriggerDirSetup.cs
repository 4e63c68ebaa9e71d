using UnityEngine;

/// <summary>
/// Virtual hooks for direction triggers; the base versions do nothing.
/// </summary>
public class TriggerDirSetup : MonoBehaviour {
    private DirectionSetuper setuper;
    public virtual void Activate(DirectionSetuper activator) {
        
    }

    public virtual void Report() {

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
