/*
 * A waypoint node with links to next points, a weight and a follow-player flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombiePointWay : MonoBehaviour {

    public bool followPlayer = false;
    public float weight = 1;
    public List<ZombiePointWay> nexts = new List<ZombiePointWay>();
}
