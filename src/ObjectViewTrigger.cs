/*
 * OnView passes the seen object straight to TriggerAction.
 */
using UnityEngine;

public class ObjectViewTrigger : ObjectTrigger
{
    public bool viewThrough = false;

    public void OnView(GameObject obj)
    {
        TriggerAction(obj);
    }
}
