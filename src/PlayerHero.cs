/*
 * Central player component, reachable through the static instance. It owns health, with
 * regeneration, a blood overlay and HUD updates. It switches weapons through the WeaponHolder and
 * relays their ammo and reload events to the HUD. It also measures movement speed to drive the
 * weapon holder and the footstep sound. Awake gathers the nav agent, HUD, raycaster and stats that
 * the Health setter and Update rely on. At zero health the body becomes a falling physics object,
 * and Died reports the failed level and loads the hideout five seconds later.
 */
using Assets.SyranexAPI.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Simple controller for main character. Move it, shot it, do it
/// </summary>
public class PlayerHero : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently woken PlayerHero is the one other code reaches.
    /// </summary>
    public static PlayerHero instance;
    public bool StandaloneDebug = false;
    /// <summary>
    /// Holds the blood image's starting color; only its alpha is rewritten from missing health.
    /// </summary>
    private Color bloodDefaultColor = Color.white;
    private PlayerStats Stats;
    private HUDManager HUDManager;
    public WeaponHolder weaponHolder;

    public NavMeshAgent NavAgent {
        get;
        private set;
    }

    public FireColliderSystem Raycaster {
        get;
        private set;
    }

    public SimpleWeapon currentWeapon;
    public Image bloodImage;

    protected List<Modificator> _modificators;

    Vector3 lastPos;
    /// <summary>
    /// Seconds until the next regenerated point of health.
    /// </summary>
    float _recoveryTimer = 0f;

    /// <summary>
    /// Time.time at Start; used to report how long the level ran when the player dies.
    /// </summary>
    public float startLevelTime = 0f;

    /// <summary>
    /// true when player was killed;
    /// </summary>
    public bool IsDead {
        get {
            // Any health below one counts as dead.
            return Health < 1;
        }
    }

    public IconState HealthState;

    int _health;
    /// <summary>
    /// Player`s health.
    /// </summary>
    public int Health {
        get { return _health; }
        set {
            // Only the first point lost from full health starts the regeneration countdown;
            // further losses keep the running timer.
            if (value < _health &&
                _health == Stats.MaxHealth) // have full helth
            {
                _recoveryTimer = Stats.FullHealthRegenTime;
            }
            _health = value;
            if (_health <= 0) {
                // Turns the player into a loose physics body. All colliders in the hierarchy are
                // disabled, then the root collider is re-enabled as solid. Gravity is switched on
                // and the nav agent off, and a small random push and spin are applied.
                var colls = GetComponentsInChildren<Collider>();
                foreach (var item in colls) {
                    item.enabled = false;
                }
                GetComponent<Collider>().enabled = true;
                GetComponent<Collider>().isTrigger = false;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<Rigidbody>().AddForce(UnityEngine.Random.onUnitSphere * 0.1f, ForceMode.Impulse);
                GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 0.1f, ForceMode.Impulse);
                Invoke("Died", 5f);
            } else {
                if (bloodImage != null) {
                    // Overlay alpha rises as health falls; e.g. 3 of 10 health gives an alpha of
                    // 0.7.
                    bloodDefaultColor.a = 1 - (float)_health / Stats.MaxHealth;
                    bloodImage.color = bloodDefaultColor;
                }
            }
            if (HUDManager != null) {
                HUDManager.SetHealth(_health, Stats.MaxHealth);
            }
        }
    }

    void Awake() {
        instance = this;
        NavAgent = GetComponent<NavMeshAgent>();
        // The agent is looked up on the object first, then in its children; the raycaster lookup
        // below checks children before the object itself.
        if(NavAgent == null) {
            NavAgent = GetComponentInChildren<NavMeshAgent>();
        }
        if (bloodImage != null) {
            bloodDefaultColor = bloodImage.color;
        } else {
            Debug.LogWarning("BloodImage not found!"); 
        }
        if(HUDManager == null) {
            HUDManager = GetComponent<HUDManager>();
        }
        if (HUDManager == null) {
            HUDManager = GetComponentInChildren<HUDManager>();
        }
        Raycaster = GetComponentInChildren<FireColliderSystem>();
        if(Raycaster == null) {
            Raycaster = GetComponent<FireColliderSystem>();
        }
        // Stats must be loaded before any write to Health, because the setter reads MaxHealth.
        Stats = GameConfig.PlayerStats;
        lastPos = transform.position;
    }

    void Start() {
        // Only in standalone debug does the player set its own health and weapon; otherwise Health
        // keeps its default of zero until it is set from outside.
        if (StandaloneDebug) {
            Debug.LogError("PlayerHero running standalone!");
            Health = GameConfig.PlayerStats.MaxHealth;
            SetWeapon(GameConfig.CurrentWeapon);
        }
        startLevelTime = Time.time;
    }

    public void Died() {
        Debug.LogError("Player Died!");
        // Event data: scene name, outcome, an empty field, and seconds since Start.
        string[] data = new string[] { Application.loadedLevelName, "Fail", string.Empty, (Time.time - startLevelTime).ToString() };
        if (SyranexAPI.Instance != null) {
            SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.LevelFinish
                , data, string.Empty);
        }
        Loader.LoadHideout();
    }

    public void Hit(GameObject obj) {
        Health--;
    }

    void Update() {
        // Pressing A runs the same death sequence as the Health setter without changing health.
        if (Input.GetKeyDown(KeyCode.A)) {
            var colls = GetComponentsInChildren<Collider>();
            foreach (var item in colls) {
                item.enabled = false;
            }
            GetComponent<Collider>().enabled = true;
            GetComponent<Collider>().isTrigger = false;
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<NavMeshAgent>().enabled = false;
            GetComponent<Rigidbody>().AddForce(UnityEngine.Random.onUnitSphere * 0.1f, ForceMode.Impulse);
            GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.onUnitSphere * 0.1f, ForceMode.Impulse);
            Invoke("Died", 5f);
        }

        // Provide self health recovery
        if (Health > 0 && Health < Stats.MaxHealth) {
            _recoveryTimer -= Time.deltaTime;
            if (_recoveryTimer <= 0) {
                Health++;
                _recoveryTimer = Stats.FullHealthRegenTime;
            }
        }
        var pos = transform.position;
        // Speed in units per second from the distance moved since the last frame; e.g. 0.05 units
        // over 0.02 s gives 2.5.
        var speed = Vector3.Distance(lastPos, pos) / Time.deltaTime;
        lastPos = pos;
        weaponHolder.OnSpeedChange(speed);
        checkPlayerMove(speed);
    }

    private void checkPlayerMove(float speed) {
        if (moveSound != null) {
            // Below 0.1 units per second counts as standing still. The walk flag makes Play and
            // Stop run only when the state changes.
            if (speed < 0.1f) { // stop
                if (walk) {
                    moveSound.Stop();
                }
                walk = false;
            } else {
                // Pitch is 0.5 plus a quarter of the speed, so 2 units per second plays at normal
                // pitch 1.0.
                moveSound.pitch = 1 + (speed / 4f) - 0.5f;
                if (!walk) {
                    moveSound.Play();
                }
                walk = true;
            }
        }
    }

    public void ResetHealth() {
        Health = Stats.MaxHealth;
    }

    public void SetHUDVisibility(bool value) {
        if (HUDManager != null) {
            HUDManager.gameObject.SetActive(value);
        }
    }

    public void SetWeapon(WeaponType gun) {
        SetWeapon(gun, false);
    }

    /// <summary>
    /// Moves the HUD and reload handlers from the old weapon to the new one, so only the held
    /// weapon reports. Ammo resets when the weapon changes or when forceAmmoReset is set.
    /// </summary>
    public void SetWeapon(WeaponType gun, bool forceAmmoReset) {
        if (weaponHolder != null) {
            bool wpnChanged = false;
            var wpn = weaponHolder.PickWeapon(gun);
            if (currentWeapon != wpn) {
                if (currentWeapon != null) {
                    currentWeapon.OnAmmoChangedEvent -= HUDManager.SetAmmo;
                    currentWeapon.OnReloadStartedEvent -= processReloadStart;
                }
                currentWeapon = wpn;
                wpnChanged = true;
                // HUDManager must have been found in Awake, since its SetAmmo is subscribed
                // directly.
                currentWeapon.OnAmmoChangedEvent += HUDManager.SetAmmo;
                currentWeapon.OnReloadStartedEvent += processReloadStart;
            }
            if (wpnChanged || forceAmmoReset) {
                currentWeapon.ResetAmmo();
            }
        }else {
            Debug.LogError("Can't set weapon to " + gun + ". No WeaponHolder found!");
        }
    }

    public void Reload() {
        if (currentWeapon != null) {
            currentWeapon.Reload();
        }
    }

    /// <summary>
    /// Shows the reload on the HUD and animates it on the weapon holder for the same duration.
    /// </summary>
    void processReloadStart(float duration) {
        HUDManager.DisplayReload(duration);
        weaponHolder.AnimateReload(duration);
    }

    public void Fire() {
        if (currentWeapon != null) {
            currentWeapon.TryFire();
        }
    }

    /// <summary>
    /// Unsubscribes so the weapon stops holding handlers that point into this destroyed player.
    /// </summary>
    private void OnDestroy() {
        if (currentWeapon != null) {
            currentWeapon.OnAmmoChangedEvent -= HUDManager.SetAmmo;
            currentWeapon.OnReloadStartedEvent -= processReloadStart;
        }
    }

    /// <summary>
    /// Footstep source; when it is unset, checkPlayerMove does nothing.
    /// </summary>
    public AudioSource moveSound;

    /// <summary>
    /// Whether the footstep sound is currently meant to be playing.
    /// </summary>
    bool walk = false;
}
