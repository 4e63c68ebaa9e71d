/*
 * Shows a clamped 0–1 value by scaling a fill sprite along x.
 */
using UnityEngine;

public class HealthBar:MonoBehaviour
{
    public SpriteRenderer fill;

    public bool disableParent = true;

    public void SetValue(float val)
    {
        if (val > 1)
            val = 1;
        // Only a negative value hides the parent, and only when disableParent is set; a value of
        // exactly 0 hides just this object.
        if (val < 0)
        {
            val = 0;
            if (disableParent)
            {
                transform.parent.gameObject.SetActive(false);
                return;
            }
        }
        fill.transform.localScale=new Vector3(val,1,1);
        gameObject.SetActive(val!=0);
    }
}
