/*
 * Base for damageable scene objects. ReceiveDamage lowers health and calls OnDefeat at zero or
 * OnHit otherwise, and subclasses override these hooks. Collision and trigger entries both feed
 * HitGameObject, which subclasses also override. Defeat skips the damage path and forces a defeat
 * directly. Awake resets health from maxHealth, so the inspector value of health is overwritten.
 */
using UnityEngine;

public class DefaultObject : MonoBehaviour
{
    public Animator animator;
    public bool usePhysics;
    public float maxHealth = 3;
    public float health = 3;

    public virtual void ReceiveDamage(float damage)
    {
        // Damage counts only while alive, so after health reaches zero later hits neither lower it
        // nor run OnDefeat again. For example, health 3 hit for 2 and then 2 gives OnHit, then
        // OnDefeat.
        if (health > 0)
        {
            health -= damage;
            if (health <= 0)
            {
                OnDefeat();
            }
            else
            {
                OnHit();
            }
        }

        // The push also applies to an already defeated object. It points away from the player:
        // player minus self, negated, normalized and scaled to 20.
        if (usePhysics && GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().AddForce(-(PlayerHero.instance.transform.position - transform.position).normalized * 20);
        }
    }

    public virtual void Defeat(bool anim)
    {
        // Sets health to zero and skips the alive check, so calling this twice runs the defeat
        // twice.
        health = 0;
        OnDefeat(anim);
    }

    protected void DecollideAllChildren()
    {
        // The list includes the object's own colliders. This overload does not return colliders on
        // inactive children.
        var cc = transform.GetComponentsInChildren<Collider>();
        foreach (var c in cc)
        {
            c.enabled = false;
        }
    }

    protected virtual void OnDefeat(bool anim = true)
    {
        Debug.Log("onDefeat Default");
        GetComponent<Collider>().enabled = false;
        DecollideAllChildren();

        // With an animator and anim set, the object plays its dead state and gets a SelfDestruct
        // with liveTime 3; otherwise it is destroyed at once.
        if (animator != null & anim)
        {
            animator.SetBool("dead", true);
            transform.gameObject.AddComponent<SelfDestruct>().liveTime = 3;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnHit()
    {
        if (animator != null)
        {
            animator.SetTrigger("Hit");
        }
    }

    protected virtual void Awake()
    {
        health = maxHealth;
        if (GetComponent<Collider>() != null)
        {
            // A solid collider reports contacts through OnCollisionEnter rather than
            // OnTriggerEnter.
            GetComponent<Collider>().isTrigger = false;
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        HitGameObject(collision.gameObject);
    }

    protected virtual void HitGameObject(GameObject obj)
    {
        Debug.Log("no action on hit");
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        HitGameObject(other.gameObject);
    }
}
