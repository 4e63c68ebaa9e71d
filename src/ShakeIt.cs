/*
 * Shakes this transform along a given direction around its starting local position for a set time,
 * then snaps back. A new Shake is ignored while one is running.
 */
using UnityEngine;

public class ShakeIt : MonoBehaviour
{
    public static ShakeIt inst;
    Vector3 startPos;
    bool work;
    Vector3 dir;
    float amplitude, allTime, timeLeft;

	void Start ()
    {
        inst = this;
        work = false;
    }
	
	void Update ()
    {
	    if(work)
        {
            timeLeft -= Time.deltaTime;
            amplitude = timeLeft / allTime + 0.125f;
            if (timeLeft < 0)
            {
                work = false;

                transform.localPosition = startPos;
            }
            else
            {
                // The phase runs from 2.5π down to 0 while amplitude falls from 1.125 to 0.125.
                // With time 1, the midpoint offset is sin(1.25π)·0.625 ≈ -0.44·dir.
                transform.localPosition = startPos + Mathf.Sin(timeLeft / allTime * 10f / 4f * Mathf.PI) * dir * amplitude;
            }
        }
	}

    public void Shake(Vector3 _dir, float time)
    {
        if(!work)
        {
            work = true;
            startPos = transform.localPosition;
            timeLeft = time;
            allTime = time;
            dir = _dir;
        }
    }
}
