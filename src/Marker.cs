/*
 * Each frame while its renderer is enabled, measures where this object lies relative to a camera
 * found through the "Ar" tag. It stores the total angle off the view direction, signed horizontal
 * and vertical angles, the matching rotation and the distance in public fields, which
 * WeaponController reads.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
	public float xAngle, yAngle, Angle;
	public Quaternion Q;
	public float dist;
	public Transform myCam;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(GetComponent<Renderer>()!=null && GetComponent<Renderer>().enabled){
			
			if (myCam != null) {
				// target drops the world x offset, so yAngle measures the vertical part; targetv
				// drops the y offset, so xAngle measures the horizontal part. Both use world axes,
				// not camera axes.
				Vector3 target = new Vector3 (myCam.position.x, transform.position.y, transform.position.z);
				Vector3 targetv = new Vector3 (transform.position.x, myCam.position.y, transform.position.z);
				Vector3 v1 = (targetv - myCam.transform.position).normalized;
				Vector3 v2 = (target - myCam.transform.position).normalized;
				Angle = Vector3.Angle (myCam.forward, (transform.position - myCam.transform.position).normalized);
				xAngle = Vector3.Angle (myCam.forward, v1);
				yAngle = Vector3.Angle (myCam.forward, v2);
				Q = Quaternion.FromToRotation (myCam.forward, (transform.position - myCam.transform.position).normalized);
				dist = Vector3.Distance (transform.position, myCam.transform.position);
				// Angles are negated when the object lies left of or below the camera in world x
				// or y.
				if (targetv.x < myCam.transform.position.x) {
					xAngle *= -1;
				}
				if (target.y < myCam.transform.position.y) {
					yAngle *= -1;
				}
				Debug.Log (xAngle + " " + yAngle + "   :  Angeles");
			} else {
				// Takes the last object tagged "Ar"; if none exists yet myCam stays null and the next
				// frame looks again.
				foreach (GameObject arObject in GameObject.FindGameObjectsWithTag("Ar")) {
					myCam = arObject.transform;
				}
				if (myCam != null) {
					myCam.GetComponent<Camera>().depth = 2;
				}
			}
		}
	}
}
