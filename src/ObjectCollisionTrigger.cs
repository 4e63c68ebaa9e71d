/*
 * Fires TriggerAction with whatever object touches or enters this collider.
 */
using UnityEngine;

public class ObjectCollisionTrigger : ObjectTrigger {

    void OnCollisionEnter(Collision collision)
    {
        TriggerAction(collision.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        TriggerAction(other.gameObject);
    }
}
