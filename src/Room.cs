/*
 * Moves the room sideways as the player's camera turns. It slides along local x by a third of each
 * yaw change until it is 9 units from centre, then rotates its parent around the camera instead.
 * Clear re-centres the room and sets the parent's yaw opposite the camera.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
    public GameObject playerVision;

    float angle = 0;
    float dist = 0;
    float maxDist;

    public static Room inst;

    float rotateAboutY = 0;

	void Start ()
    {
        inst = this;
        playerVision = GameObject.Find("Dive_Camera");
        angle = 0;
        dist = 0;
        maxDist = 9;
        rotateAboutY = 0;
	}
	
    public void Clear()
    {
        rotateAboutY = playerVision.transform.localEulerAngles.y;
        dist = 0;
        transform.localPosition = new Vector3(dist, 0, 0);
        transform.parent.localEulerAngles = new Vector3(0, rotateAboutY - 180, 0);
    }

	void Update ()
    {
        float angleY = playerVision.transform.localEulerAngles.y;
        // Unwraps the yaw across 0/360: a previous 350 and a current 10 give 370, so the step is
        // +20 rather than -340.
        if(Mathf.Abs(angleY- rotateAboutY)>180)
        {
            if (angleY > rotateAboutY)
            {
                angleY -=360;
            }
            else
            {
                angleY += 360;
            }
        }

        float d = angleY - rotateAboutY;
        // One unit of sideways travel per 3 degrees of turn.
        float nextPos = dist + d / 3;

        rotateAboutY = playerVision.transform.localEulerAngles.y;

        // Slides while inside the limit, or when the step leads back inside. At the edge, further
        // turning rotates the parent by the same degrees, so dist 9 and d 6 rotate it 6°.
        if(Mathf.Abs(dist)<maxDist || (Mathf.Abs(dist)>=maxDist && Mathf.Abs(nextPos)<maxDist))
        { 
            if(Mathf.Abs(nextPos)>maxDist)
            {
                nextPos = Mathf.Sign(nextPos) * maxDist;
            }
            dist = nextPos;

            transform.localPosition = new Vector3(dist, 0, 0);
        }
        else
        {
            transform.parent.RotateAround(playerVision.transform.position, Vector3.up, d);
        }
	}
}
