using UnityEngine;

public class JustMovement : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    public Vector3 dir;
    public bool turbo;
    public float speed = 1f;
    void Update()
    {
        // dir's length also scales the speed.
        transform.position += speed * dir * Time.deltaTime;
        if (turbo)
        {
            // Adds 10 per second: speed 1 becomes 21 after 2 seconds.
            speed += 10 * Time.deltaTime;
        }
    }
}
