/*
 * Empty component; it declares no fields or methods at all.
 */
using UnityEngine;

public class Eyes : MonoBehaviour {

}
