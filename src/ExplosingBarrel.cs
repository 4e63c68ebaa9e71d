/*
 * A damageable barrel that, once defeated, shows its fire object. After explosionTime seconds it
 * swaps its default model for the damaged one, and it stays in the scene instead of being
 * destroyed.
 */
using UnityEngine;
using System.Collections;


public class ExplosingBarrel : DefaultObject
{
    public GameObject defaultState;
    public GameObject damagedState;
    public GameObject fireObject;

    public float explosionTime = 3f;

    public void OnFireTrigger(GameObject obj)
    {
        Explosion boom = obj.GetComponent<Explosion>();
        BaseWeaponItem bullet = obj.GetComponent<BaseWeaponItem>();
        if (boom != null)
        {
            // An explosion with no weapon deals maxHealth, which defeats a barrel at full health.
            ReceiveDamage(bullet != null ? bullet.damage : maxHealth);
        }
        else if (bullet != null)
        {
            ReceiveDamage(bullet.damage);
        }
    }

    protected override void OnDefeat(bool anim)
    {
        GetComponent<Collider>().enabled = false;
        fireObject.SetActive(true);
        StartCoroutine(Explosion());
    }

    IEnumerator Explosion()
    {
        yield return new WaitForSeconds(explosionTime);
        defaultState.SetActive(false);
        fireObject.SetActive(false);
        damagedState.SetActive(true);
    }
}
