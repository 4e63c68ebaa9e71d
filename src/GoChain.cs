/*
 * Empty component class with nothing defined inside its body.
 */
using UnityEngine;

public class GoChain : MonoBehaviour {

}
