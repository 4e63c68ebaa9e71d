/*
 * Start passes this object to InitReceiver on every listed ViewCapturer. OnCaptured then calls
 * Change on the sender's ReplaceDeleteTimeouter component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusCollector : MonoBehaviour
{
	public List<ViewCapturer>list;


	void Start () {
		foreach(var capturer in list){
			capturer.InitReceiver(gameObject);
			Debug.Log(   "Activate");
		}
	}

	public void OnCaptured(GameObject sender){
		sender.transform.GetComponent<ReplaceDeleteTimeouter>().Change();
	}


	// Update is called once per frame
	void Update () {
		
	}
}
