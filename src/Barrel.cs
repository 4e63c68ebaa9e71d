/*
 * Runs a fire cycle for a barrel. A Player reported to OnFireTrigger starts the particle fire and
 * enables the view trigger for fireTime seconds. A reload of reloadTime seconds must then pass
 * before it can fire again. The optional bar drains while the fire burns and refills during the
 * reload.
 */
using UnityEngine;

public class Barrel : MonoBehaviour {

    public ParticleSystem fire;
    public ObjectViewTrigger viewTrigger;
    public HealthBar bar;

    public float fireTime = 5f;
    public float reloadTime = 5f;
    public bool useBar = true;

    private float _fireTimer = 0f;
    private float _reloadTimer = 0f;

    void Awake() {
        fire.Stop();
        viewTrigger.enabled = false;
    }

    void Update() {
        if (fire.isPlaying) {
            if (_fireTimer > 0f) {
                _fireTimer -= Time.deltaTime;
                // The clamp keeps the last burning frame from showing a negative fraction.
                if (useBar)
                    bar.SetValue(Mathf.Max(_fireTimer, 0f) / fireTime);
            } else {
                fire.Stop();
                viewTrigger.enabled = false;
                _reloadTimer = reloadTime;
                if (useBar)
                    bar.SetValue(0.000001f);
            }
        } else {
            if (_reloadTimer > 0f) {
                _reloadTimer -= Time.deltaTime;
                if (useBar)
                    bar.SetValue((reloadTime - _reloadTimer) / reloadTime);
            }
        }
    }

    public void OnFireTrigger(GameObject obj) {
        if (obj.tag == "Player") {
            // Both timers must have run out, so touches during burning or reloading are ignored.
            if (_reloadTimer <= 0f) {
                if (_fireTimer <= 0) {
                    viewTrigger.enabled = true;
                    fire.Play();
                    _fireTimer = fireTime;
                }
            }
        }
    }
}
