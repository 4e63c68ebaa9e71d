/*
 * Makes this transform trail the camera's rotation at speed degrees per second, and kicks it on
 * Shoot when shootDrop is set.
 */
using UnityEngine;

public class SlowAimModeController : MonoBehaviour
{
    public GameObject Camera;
    public Transform Head;
    Quaternion startHeadRotation;
    public float speed;

    public static SlowAimModeController inst;
    public bool shootDrop;
    private Transform _myTrans;

    // Use this for initialization
    void Start()
    {
        inst = this;
        _myTrans = transform;
    }

    // Update is called once per frame
    void Update()
    {
        var t = speed * Time.deltaTime;
        // Turns at most speed·deltaTime degrees per frame, so speed 90 at 60 fps gives 1.5°.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Camera.transform.rotation, t);
    }

    public void Shoot(float power)
    {
        if (shootDrop)
        {
            // A negative angle about its own right axis tilts it up by power degrees, and Update
            // then eases it back.
            transform.RotateAround(transform.position, transform.right, -power);
        }
    }
}
