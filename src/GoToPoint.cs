/*
 * Empty component, holding no data and running no per-frame logic.
 */
using UnityEngine;

public class GoToPoint : MonoBehaviour {

}
