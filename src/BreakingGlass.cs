/*
 * Glass that breaks when shot. OnFire takes one life from the ViewCapturer on its parent, then
 * ReceiveDamage breaks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreakingGlass : MonoBehaviour, IFireable {
    public Animator animator;

    public GameObject next;
    public bool activeNextAndPlayMyAnimation = false; //true if need active next, and player animation break glass

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ReceiveDamage() {
        // With next set and the flag off, the glass is swapped for next and destroyed outright.
        // Otherwise the break animation plays, the collider is switched off, and next is activated
        // only when the flag is on.
        if (next && !activeNextAndPlayMyAnimation) {
            next.SetActive(true);
            Destroy(this.gameObject);
        } else {
            if (activeNextAndPlayMyAnimation) {
                next.SetActive(true);
            }
            animator.SetTrigger("break");
            GetComponent<Collider>().isTrigger = true;
            GetComponent<Collider>().enabled = false;
        }
    }


    public void OnFire(SimpleWeapon wpn) {
        // Needs a parent that carries a ViewCapturer.
        transform.parent.GetComponent<ViewCapturer>().life -= 1;
        ReceiveDamage();
    }

}
