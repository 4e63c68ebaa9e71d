using UnityEngine;

/// <summary>
/// Marks an object as a blast; it carries no data of its own.
/// </summary>
public class Explosion : MonoBehaviour {
}
