/*
 * When a Player object is reported, enables the nav mesh obstacle so agents are blocked.
 */
using UnityEngine;

public class NetDoor : MonoBehaviour {
    public UnityEngine.AI.NavMeshObstacle obst;
    public void StopAllZombies(GameObject obj)
    {
        if (obj.tag == "Player")
        {
            obst.enabled = true;
        }
    }
}
