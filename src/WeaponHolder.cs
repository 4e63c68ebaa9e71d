using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the player's weapons and shows the picked one; drives the holder's animator if any.
/// </summary>
public class WeaponHolder : MonoBehaviour {
    public List<SimpleWeapon> weapons = new List<SimpleWeapon>();
    Animator animator;

    void Awake() {
        animator = GetComponent<Animator>();
    }

    public SimpleWeapon PickWeapon(WeaponType type) {
        SimpleWeapon picked = null;
        foreach (var w in weapons) {
            w.gameObject.SetActive(w.Type == type);
            if (w.Type == type) picked = w;
        }
        return picked;
    }

    public void OnSpeedChange(float speed) {
        if (animator != null) animator.SetFloat("Speed", speed);
    }

    public void AnimateReload(float duration) {
        if (animator != null) animator.SetTrigger("Reload");
    }
}
