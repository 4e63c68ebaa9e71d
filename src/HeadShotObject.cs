/*
 * Turns any damage into an instant Defeat of the linked target, ignoring the amount.
 */
using UnityEngine;

public class HeadShotObject : MonoBehaviour {

    public DefaultObject target;

    public void ReceiveDamage(float damage)
    {
        Debug.Log("HeadShoot!");
        target.Defeat(true);
    }
}
