using UnityEngine;

public class BossCondition : ConditionState
{
	public static BossCondition inst;
	public bool work;
	// Use this for initialization
	void Start () {
		inst = this;
	}

	/// <summary>
	/// Only marks the boss fight as running; the condition opens through KillBoss.
	/// </summary>
	public override void StartCondition(){
		work = true;
	}
	/// <summary>
	/// Opening here lets OpenRequest report the stage as passed.
	/// </summary>
	public void KillBoss(){
		work = false;
		_open = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
