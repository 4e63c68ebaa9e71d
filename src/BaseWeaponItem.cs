/*
 * A component that carries one damage value for a weapon item.
 */
using UnityEngine;

public class BaseWeaponItem : MonoBehaviour {
    public float damage;
}
