using UnityEngine;

public class WeaponController : MonoBehaviour {
	public Camera cam;
	public Marker mrk;
	float coef;
	float dst =1.5f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Offsets scale with the marker angles, e.g. xAngle 24 shifts right by one dst of 1.5
		// units.
		this.transform.position = cam.transform.position 
			+ cam.transform.forward*dst + cam.transform.right*(mrk.xAngle/24)*dst + cam.transform.up*(mrk.yAngle/12)*dst;
		this.transform.forward = cam.transform.forward;
	}
}
