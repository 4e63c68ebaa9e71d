/*
 * Walks this object on the horizontal plane by head tilt. Pitching the camera down past 20° moves
 * it forward, and up past 15° moves it back at double the rate.
 */
using UnityEngine;

public class TestWalk : MonoBehaviour
{
    public GameObject CameraGO;
    UnityEngine.AI.NavMeshAgent _agent;
    float speed;

    // Use this for initialization
    void Start()
    {
        _agent = PlayerHero.instance.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        speed = 2;
    }

    // Update is called once per frame
    void Update()
    {
        if (CameraGO.transform.localEulerAngles.x > 20 && CameraGO.transform.localEulerAngles.x <= 180)
        {
            Vector3 dir = CameraGO.transform.forward;
            // Dropping y without renormalising slows steeper tilts: at 60° down the horizontal
            // length is 0.5, which gives 1 unit/s at speed 2.
            dir -= new Vector3(0, dir.y,0);

            transform.position += (dir * Time.deltaTime * speed);
        }
        if (CameraGO.transform.localEulerAngles.x < 345 && CameraGO.transform.localEulerAngles.x > 180)
        {
            Vector3 dir = CameraGO.transform.forward;
            dir -= new Vector3(0, dir.y, 0);

            transform.position -= (2* dir * Time.deltaTime * speed);
        }
    }
}
