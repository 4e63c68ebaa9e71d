/*
 * Shows device sensor input on this transform every frame. With move set, the gyroscope attitude
 * drives rotation. Otherwise one acceleration axis is written into the local scale.
 */
using UnityEngine;

public class AccelerTestNum : MonoBehaviour {

    public bool setX;
    public bool setY;
    public bool setZ;

    public bool move;

    private float  accur;

	// Use this for initialization
	void Start () {
        accur = 0.1f;
        Input.gyro.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 acceleration = Input.acceleration;

        if (move) {
            transform.rotation = Input.gyro.attitude;
        }else {
            // The three checks can all pass in one frame, and each one replaces the whole scale,
            // so setZ overrides setY, which overrides setX.
            if (setX)
                transform.localScale = new Vector3(acceleration.x, 1, 1);
            if (setY)
                transform.localScale = new Vector3(1, acceleration.y, 1);
            if (setZ)
                transform.localScale = new Vector3(1, 1, acceleration.z);
        }
	}
}
