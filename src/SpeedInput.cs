/*
 * Empty component that declares nothing beyond its MonoBehaviour base.
 */
using UnityEngine;


public class SpeedInput : MonoBehaviour {

}
