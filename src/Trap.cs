/*
 * A damageable object that hits the player once on contact and then disarms. When bearTrapOpen is
 * assigned, contact or lethal damage swaps it to the closed model.
 */
using UnityEngine;

public class Trap : DefaultObject
{
    public GameObject bearTrapOpen;
    public GameObject bearTrapClosed;
    public bool canDamagePlayer = true;


    public override void ReceiveDamage(float damage)
    {
        // Unlike the base, there is no alive check and no push, so each hit at zero or below runs
        // the defeat branch again.
        health -= damage;
        if (health <= 0)
        {
            if (bearTrapOpen != null)
            {
                bearTrapOpen.SetActive(false);
                bearTrapClosed.SetActive(true);
                this.GetComponent<Collider>().enabled = false;
            }
            else
            {
                // With anim false, the base OnDefeat destroys the object at once instead of
                // animating.
                Defeat(false);
            }
        }
        else
        {
            if (animator != null)
            {
                Debug.Log("Hit!");
                animator.SetTrigger("Hit");
            }
        }
    }

    protected override void HitGameObject(GameObject obj)
    {

        if (obj.tag == "Player" && canDamagePlayer)
        {
            PlayerHero.instance.Hit(gameObject);
            canDamagePlayer = false;

            if (bearTrapOpen)
            {
                bearTrapOpen.SetActive(false);
                bearTrapClosed.SetActive(true);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Only the open model shows at start.
        if (bearTrapOpen)
            bearTrapClosed.SetActive(false);
    }
}
