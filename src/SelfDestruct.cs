using UnityEngine;

/// <summary>
/// Destroys its object liveTime seconds after it starts.
/// </summary>
public class SelfDestruct : MonoBehaviour {
    public float liveTime;

    void Start() {
        Destroy(gameObject, liveTime);
    }
}
