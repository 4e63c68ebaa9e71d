/*
 * A Trap that kills the player on contact while armed. It is disarmed either by Trap damage or by
 * OnFire, where each shot removes exactly one health. Its defeat disarms it, frees Locker and its
 * own body for physics, silences the working sound and stops particles. A falling sound plays half
 * a second later, and the object is not destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class NetTrap : Trap, IFireable
{
    public Rigidbody Locker;
    public AudioSource fallDown;
    public AudioSource stopWorkSound;
    public List<ParticleSystem> listEmitters;

    protected override void OnDefeat(bool anim)
    {
        Debug.LogWarning("NetTrap OnDefeat");

        canDamagePlayer = false;
        if (usePhysics && GetComponent<Rigidbody>() != null)
        {
            if (Locker != null)
            {
                Locker.isKinematic = false;
                Locker.AddForce(Vector3.up * 10);
            }
            GetComponent<Rigidbody>().isKinematic = false;
            // Twice the base push strength, pointed away from the player.
            GetComponent<Rigidbody>().AddForce(-(PlayerHero.instance.transform.position - transform.position).normalized * 40);
        }

        if (stopWorkSound != null)
        {
            stopWorkSound.gameObject.SetActive(false); 
        }

        StartCoroutine(metalSound());

        foreach (var particle in listEmitters)
        {
            particle.Stop();
        }

    }

    IEnumerator metalSound()
    {
        yield return new WaitForSeconds(0.5f);
        if (fallDown != null)
        {
            fallDown.Play();
        }
    }
    protected override void HitGameObject(GameObject obj)
    {
        // Looks for a PlayerHero component rather than the Player tag that Trap uses, and kills
        // the player outright instead of calling Hit.
        if (canDamagePlayer && obj.GetComponent<PlayerHero>() != null)
        {
            PlayerHero.instance.Died();
        }
        else
        {
            Debug.Log(obj.tag);
        }
    }

    public void OnFireHack()
    {
        // Passing null works because OnFire never reads the weapon.
        OnFire(null);
    }

    public void OnFire(SimpleWeapon wpn)
    {

        Debug.Log(health);
        if (health > 0)
        {
            // Weapon damage is ignored: with maxHealth 3 the third shot defeats the net.
            health--;
            if (health <= 0)
            {
                OnDefeat(true);
            }
            else
            {
                OnHit();
            }
        }

    }
}
