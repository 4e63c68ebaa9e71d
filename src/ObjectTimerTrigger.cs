/*
 * Fires TriggerAction with its own GameObject every triggerTime seconds.
 */
using UnityEngine;
using System.Collections;

public class ObjectTimerTrigger : ObjectTrigger
{
    public float destroyTime = 0;
    public float triggerTime = 1f;
    float _triggerTimer = 0;

    void Awake()
    {
        _triggerTimer = triggerTime;
        // A positive destroyTime removes only this component after that many seconds, which ends
        // the repeats while the GameObject remains.
        if (destroyTime > 0) StartCoroutine(AutoDestroy());
    }

    IEnumerator AutoDestroy()
    {
        yield return new WaitForSeconds(destroyTime);
        Destroy(this);
    }

    void Update()
    {
        if ((_triggerTimer -= Time.deltaTime) <= 0)
        {
            // Resetting to the full interval drops any overshoot, so with triggerTime 1 each
            // firing lands slightly later than a strict once per second.
            _triggerTimer = triggerTime;
            TriggerAction(gameObject);
        }
    }
}
