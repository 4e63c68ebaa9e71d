/*
 * Builds a vertical column of icon instances under this object at Start, and SetValue shows the
 * first val of them. Subclasses choose how many icons exist by overriding SetStartCount, which
 * defaults to one.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconState : MonoBehaviour {
    public GameObject bulletIconPrefab;
    List<GameObject> bullets = new List<GameObject>();

    protected virtual int SetStartCount() {
        return 1;
    }


    void Start() {
        int count = SetStartCount();
        for (int x = 0; x < count; x++) {
            GameObject new_item = Instantiate(bulletIconPrefab);
            bullets.Add(new_item);
            new_item.transform.parent = transform;
            // Icons stack half a unit apart upward in local space, so the icon at index 2 sits at
            // y = 1.0.
            new_item.transform.localPosition = new Vector3(0f, 0.5f * x, 0f);
            new_item.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            new_item.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void SetValue(int val) {
        for (int x = 0; x < bullets.Count; x++) {
            // Example: with four icons, SetValue(2) shows indices 0 and 1 and hides 2 and 3.
            // Values at or above the count show all of them.
            bullets[x].SetActive((x + 1) <= val);
        }
    }
}
