/*
 * A damageable body part that forwards damage to its owning EnemyAI. While the part still has
 * health, a hit knocks off its optional helmet. A part marked dieOnHit kills the root outright and
 * blocks reborn.
 */
using UnityEngine;

public class HitPart : DefaultObject {

    public bool dieOnHit;
    public EnemyAI root;
    public GameObject helmet;

    void Awake()
    {
        var rig = GetComponent<Rigidbody>();
        if (rig == null)
        {
            rig = gameObject.AddComponent<Rigidbody>();
            rig.isKinematic = true;
            rig.useGravity = false;
        }
    }

    public override void ReceiveDamage(float damage)
    {
        // Each hit costs exactly 1 health whatever the damage value; the damage itself is passed
        // on only once health reaches 0.
        health--;
        
        if (dieOnHit)
        {
            health = 0;
        }

        if (health > 0)
        {
            if (helmet != null)
            {
                var rig = helmet.AddComponent<Rigidbody>();
                // Pushes the helmet away from the player with a force of 20.
                rig.AddForce(-(PlayerHero.instance.transform.position - helmet.transform.position).normalized*20f);
                helmet.transform.parent = null;
                helmet = null;
            }
        }
        else
        {
            if (dieOnHit)
            {
                root.canReborn = false;
                root.ReceiveDamage(1000);
                return;
            }
            root.ReceiveDamage(damage);
        }
    }

    protected override void HitGameObject(GameObject obj)
    {
        
    }

    public void Hit(GameObject obj)
    {
        // Hits from the enemy's own weapon object are ignored.
        if (root.weaponObject == obj)
        {
            return;
        }
        
        var weapon = obj.GetComponent<SimpleWeapon>();
        if (weapon != null)
            ReceiveDamage(weapon.Stats.Damage);
        else
            Debug.LogWarning("Hit, but no originating weapon found!");
        
    }
}
