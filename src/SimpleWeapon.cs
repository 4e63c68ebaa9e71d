using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clip weapon that shoots along the player's gaze ray.
/// </summary>
public class SimpleWeapon : MonoBehaviour {
    [Serializable]
    public class WeaponStats {
        public float Damage = 1f;
        public int ClipSize = 10;
        /// <summary>
        /// Seconds between shots.
        /// </summary>
        public float FireInterval = 0.25f;
        public float ReloadTime = 2f;
    }

    [Serializable]
    public class WeaponView {
        public List<ParticleSystem> psList = new List<ParticleSystem>();
    }

    public WeaponType Type;
    public WeaponStats Stats = new WeaponStats();
    public WeaponView View = new WeaponView();

    /// <summary>
    /// Rounds left and clip size.
    /// </summary>
    public event Action<int, int> OnAmmoChangedEvent = (count, clipSize) => { };
    public event Action<float> OnReloadStartedEvent = (duration) => { };

    int ammo;
    bool reloading;
    float nextShotTime;

    public void TryFire() {
        if (reloading || Time.time < nextShotTime) return;
        nextShotTime = Time.time + Stats.FireInterval;
        ammo--;
        OnAmmoChangedEvent(ammo, Stats.ClipSize);
        foreach (var ps in View.psList) {
            ps.Play();
        }
        var raycaster = PlayerHero.instance.Raycaster;
        RaycastHit hit;
        if (Physics.Raycast(raycaster.CurrentRaycast, out hit, Mathf.Infinity, raycaster.ShootingLayerMask)) {
            // A target with an IFireable takes the shot through OnFire alone; others get ReceiveDamage.
            var fireables = hit.collider.GetComponents<IFireable>();
            foreach (var f in fireables) {
                f.OnFire(this);
            }
            if (fireables.Length == 0) {
                hit.collider.SendMessage("ReceiveDamage", Stats.Damage, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (ammo <= 0) {
            Reload();
        }
    }

    /// <summary>
    /// The clip refills ReloadTime seconds after the reload starts.
    /// </summary>
    public void Reload() {
        if (reloading) return;
        reloading = true;
        OnReloadStartedEvent(Stats.ReloadTime);
        Invoke("finishReload", Stats.ReloadTime);
    }

    void finishReload() {
        reloading = false;
        ResetAmmo();
    }

    public void ResetAmmo() {
        ammo = Stats.ClipSize;
        OnAmmoChangedEvent(ammo, Stats.ClipSize);
    }
}
