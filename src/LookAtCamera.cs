/*
 * Turns an object to face the main camera while the camera is within 100 units, and hides all its
 * renderers once the camera is closer than 2 units.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    Transform obj;

    public bool backSide;
    public bool offIfClose;

    void Start()
    {
        obj = GameObject.FindGameObjectWithTag("MainCamera").transform;
        offIfClose = true;
    }

    void Update()
    {
        if (Vector3.Distance(obj.position, transform.position) < 100)
        {
            // Only this object's own renderer gates the turning, so once the close check disables
            // it, the object stops rotating until the camera moves back beyond 2 units.
            if (GetComponent<Renderer>().enabled)
            {
                if (!backSide)
                {
                    transform.LookAt(obj.position);
                }
                else
                {
                    // The target is the camera's position reflected through this object (2·self −
                    // camera), so forward points away from the camera.
                    var dir = ((transform.position - obj.position).normalized) *
                              Vector3.Distance(transform.position, obj.position) * 2;
                    var pos = dir + obj.position;
                    transform.LookAt(pos);
                }
            }
            if (Vector3.Distance(obj.position, transform.position) < 2)
            {
                foreach (var rend in GetComponentsInChildren<Renderer>())
                {
                    rend.enabled = false;
                }
            }
            else
            {
                foreach (var rend in GetComponentsInChildren<Renderer>())
                {
                    rend.enabled = true;
                }
            }

        }
    }

}
