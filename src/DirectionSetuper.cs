/*
 * Empty component; other classes here derive from it or require it.
 */
using UnityEngine;

public class DirectionSetuper : MonoBehaviour {
}
