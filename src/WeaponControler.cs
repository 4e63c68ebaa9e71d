using UnityEngine;

/// <summary>
/// Holds transform references in the Inspector; it has no behaviour of its own.
/// </summary>
public class WeaponControler : MonoBehaviour {

    public Transform horizontal;
    public Transform vertical;
    public Transform Marker;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
