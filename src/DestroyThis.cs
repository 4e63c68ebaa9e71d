/*
 * ActivateTimer enables the linked ObjectTimerTrigger and ignores its argument; OnTimerDone
 * destroys this game object.
 */
using UnityEngine;


public class DestroyThis : MonoBehaviour
{
	public ObjectTimerTrigger ott;

	public void ActivateTimer(GameObject obj){
		if (ott.enabled == false) {
			ott.enabled = true;
		}
	}

	public void OnTimerDone(){
		Destroy (gameObject);
	}
}
