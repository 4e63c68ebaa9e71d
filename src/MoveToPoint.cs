/*
 * Empty subclass that requires a DirectionSetuper and a BoxCollider on its object.
 */
using UnityEngine;

[RequireComponent(typeof(DirectionSetuper))]
[RequireComponent(typeof(BoxCollider))]
public class MoveToPoint : DefaultObject {
}
