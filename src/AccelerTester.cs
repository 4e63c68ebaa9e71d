/*
 * Pushes the object two units along its strongest acceleration axis while it rests at the origin.
 * It then glides the object back toward the origin at one unit per second and snaps it home once
 * it is within 0.2 units. The stop flag separates the resting state from the return trip.
 */
using UnityEngine;

public class AccelerTester : MonoBehaviour {

    bool stop = false;

	// Use this for initialization
	void Start () {
        stop = true;
	}
	
	// Update is called once per frame
	void Update () {
        float val = Mathf.Max(Mathf.Max(Mathf.Abs(Input.acceleration.y), Mathf.Abs(Input.acceleration.x)), Mathf.Abs(Input.acceleration.z));
        // Each magnitude is scaled by 100 and floored so the strongest axis can be found by
        // integer equality; e.g. x = -0.37 gives 37.
        int val_int = Mathf.FloorToInt(val * 100f);
        int val_x = Mathf.FloorToInt(Mathf.Abs(Input.acceleration.x) * 100f);
        int val_y = Mathf.FloorToInt(Mathf.Abs(Input.acceleration.y) * 100f);
        int val_z = Mathf.FloorToInt(Mathf.Abs(Input.acceleration.z) * 100f);

        if(transform.position == Vector3.zero) {
            // val_int is an int, so this passes for any strongest magnitude of at least 0.01.
            if(val_int > 0.1f) {
                stop = false;
                // Floored values can tie, so the object can move along more than one axis in the
                // same frame; each move is plus or minus two units by the sign of that axis.
                if (val_int == val_x)
                    transform.position += new Vector3(Input.acceleration.x * 10f, 0, 0).normalized * 2;
                if(val_int == val_y)
                    transform.position += new Vector3(0, Input.acceleration.y * 10f, 0).normalized * 2;
                if(val_int == val_z)
                    transform.position += new Vector3(0, 0, Input.acceleration.z * 10f).normalized * 2;
            }
        }else if (!stop){
            transform.position += (Vector3.zero - transform.position).normalized * Time.deltaTime;
            if(Vector3.Distance(transform.position, Vector3.zero) < 0.2f) {
                stop = true;
                transform.position = Vector3.zero;
            }
        }
        
	}
}
