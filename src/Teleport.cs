/*
 * Moves the player onto this object when it takes damage, then destroys it.
 */
using UnityEngine;

public class Teleport : DefaultObject {
    public override void ReceiveDamage(float damage) {
        PlayerHero.instance.transform.position = this.transform.position;
        Destroy(this.gameObject);
    }

}
