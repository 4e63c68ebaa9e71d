/*
 * A breakable container that drops one random item when defeated. With probability getItemChance
 * the item comes from itemsCanGet, otherwise from nothingItems. The item spawns one unit above
 * spaunPoint and is pushed along DropVector.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ContainerObject : DefaultObject {
    public Transform spaunPoint;

    public Vector3 DropVector;

    public List<GameObject> itemsCanGet;
    public List<GameObject> nothingItems;

    public float getItemChance = 0.5f;

    protected override void OnDefeat(bool anim = true) {
        if (animator != null && anim) {
            animator.SetBool("IsAlive", false);
        }
        

        GameObject obj = null;
        // Random.value lies in [0, 1], so a chance of 0.5 picks the good list about half the time.
        // An empty good list falls through to nothingItems, and if both lists are empty nothing
        // spawns.
        if (UnityEngine.Random.value <= getItemChance && itemsCanGet.Count > 0) { // get item
            int item_id = UnityEngine.Random.Range(0, itemsCanGet.Count);
            obj = Instantiate(itemsCanGet[item_id], spaunPoint.position + spaunPoint.up, default(Quaternion));
            Debug.Log("Get good item!");
        } else if(nothingItems.Count > 0){ // nothing
            int item_id = UnityEngine.Random.Range(0, nothingItems.Count);
            obj = Instantiate(nothingItems[item_id], spaunPoint.position + spaunPoint.up, default(Quaternion));
            Debug.Log("Bad good item!");
        }

        if (obj != null) {            
            // The dropped prefab must carry a Rigidbody; the force is DropVector scaled by 100.
            obj.GetComponent<Rigidbody>().AddForce(DropVector * 100f);
        }
    }

    protected override void Awake() {
        base.Awake();
        // Falls back to the container's own transform so the drop always has a position.
        if(spaunPoint == null) {
            spaunPoint = this.transform;
        }
    }

}
