using UnityEngine;

public class ShakeIt : MonoBehaviour
{
    public static ShakeIt inst;
    Vector3 startPos;
    bool work;
    Vector3 dir;
    float koff, allTime, lostTime;

	void Start ()
    {
        inst = this;
        work = false;
    }
	
	void Update ()
    {
	    if(work)
        {
            lostTime -= Time.deltaTime;
            koff = lostTime / allTime + 0.125f;
            if (lostTime < 0)
            {
                work = false;

                transform.localPosition = startPos;
            }
            else
            {
                // Phase runs from 2.5π down to 0. Amplitude fades from 1.125 times dir to 0.125
                // times dir.
                transform.localPosition = startPos + Mathf.Sin(lostTime / allTime * 10f / 4f * 3.1415926f) * dir * koff;
            }
        }
	}

    public void Shake(Vector3 _dir, float time)
    {
        // A shake that is already running is neither restarted nor extended.
        if(!work)
        {
            work = true;
            startPos = transform.localPosition;
            lostTime = time;
            allTime = time;
            dir = _dir;
        }
    }
}
