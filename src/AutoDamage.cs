using UnityEngine;

/// <summary>
/// Temporary component that sends ReceiveDamage at a fixed rate and then removes itself.
/// </summary>
public class AutoDamage : MonoBehaviour {

    public float damage;    //  how much damage to deliver per hit
    public float duration;  //  seconds the damage lasts
    public float frequency; //  hits per second
    private float _waitTime;  //  seconds between hits
    private float _waitTimer;  //  seconds until next hit
    private float _duration;  //  seconds left

    void Awake() 
    {
        // A frequency of zero gives an infinite wait, so no hit is ever sent.
        _waitTime = 1 / frequency;
        _waitTimer = _waitTime;
        _duration = duration;
    }

    void Update() {
        if ((_waitTimer -= Time.deltaTime) <= 0) {
            // Adding the wait time, instead of resetting it, keeps the average rate steady when
            // frames are long.
            _waitTimer += _waitTime;
            SendMessage("ReceiveDamage", damage, SendMessageOptions.DontRequireReceiver);
        }
        if ((_duration -= Time.deltaTime) <= 0) {
            // Only this component is removed; the GameObject stays.
            Destroy(this);
        }
    }
}
