/*
 * Keeps a static reference to a player found by object name. It multiplies speed by 4.5 once the
 * player's z drops below this object's. On trigger contact it destroys objects whose names contain
 * AttackSingle or AttackWave.
 */
using UnityEngine;

public class ZombiBrain : MonoBehaviour
{
    /// <summary>
    /// Static, so the lookup only runs in instances whose Start finds it still null.
    /// </summary>
    private static Transform player = null;
    public float speed = 0;
    public bool walk;
    private float sign;

    // Use this for initialization
    void Start()
    {
        sign = 1;
        walk = false;
        speed = Random.Range(1, 1);
        if (player == null)
            player = GameObject.Find("Dive FPS Player Game 1(Clone)").transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (sign == 1)
        {
            if (player.transform.position.z < transform.position.z)
            {
                sign = 2;
                speed *= 4.5f;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform == player)
        {
            Debug.LogWarning("get pain");
        }
        if (other.gameObject.name.Contains("AttackSingle"))
        {
            Destroy(other.gameObject);  
        }
        if (other.gameObject.name.Contains("AttackWave"))
        {
            Destroy(other.gameObject);
        }
    }
}
