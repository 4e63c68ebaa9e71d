/*
 * Base for triggers. Subclasses decide when TriggerAction runs, and it passes the event first to
 * delegates added from code, then by SendMessage to each listed object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectTrigger : MonoBehaviour
{
    public List<Action<GameObject>> triggerList = new List<Action<GameObject>>();

    public List<GameObject> triggerObjList = new List<GameObject>();
    public string triggerMethod = string.Empty;

    protected virtual void TriggerAction(GameObject go)
    {
        Debug.Log("TriggerAction");
        // A disabled component still logs but notifies no one.
        if (!enabled) return;
        foreach (var t in triggerList)
        {
            if (t != null)
            {
                t(go);
            }
        }
        foreach (var t in triggerObjList)
        {
            if (t != null)
            {
                Debug.Log(triggerMethod);
                // Objects without a method named triggerMethod are skipped silently instead of
                // raising an error.
                t.SendMessage(triggerMethod, go, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
