/*
 * A trigger fired by weapon hits through IFireable; it passes the weapon's GameObject on. Awake
 * moves it onto the Fireable layer.
 */
using UnityEngine;

public class ObjectFireTrigger : ObjectTrigger, IFireable
{
    public int fireThrough = 1;
    public bool needSplates = true;

    void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("Fireable");
    }

    public void OnFire(SimpleWeapon wpn)
    {
        TriggerAction(wpn.gameObject);
    }
}
