/*
 * Opens when a goal capturer reports a capture. Start passes this object to each goal's
 * InitReceiver. OnCaptured sets this StageController's next to the captured object's
 * StageController, sets _open so OpenRequest returns true, and turns all goals off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseNextCondition : ConditionState
{
	bool work;
	public List<ViewCapturer>goals;
	// Use this for initialization
	void Start () {
		work = false;
		foreach(var goal in goals){
			goal.InitReceiver(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public override void StartCondition(){
		work = true;
		Debug.Log("start choose");
	}

	public void OnCaptured(GameObject obj){
		Debug.Log("start OnCaptured");
		transform.GetComponent<StageController>().next = obj.GetComponent<StageController>();
		_open = true;
		Debug.Log("start OnCaptured"+_open);
		work = false;

		foreach(var goal in goals){
			goal.Off();
		}
	}
}
