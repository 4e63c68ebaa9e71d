using UnityEngine;

public class ConditionState : MonoBehaviour
{
	/// <summary>
	/// Set by derived conditions once met; read through OpenRequest.
	/// </summary>
	protected bool _open;
	// Use this for initialization
	void Start () {
		_open = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public virtual void StartCondition(){
		
	}
	protected virtual void Check(){
		
	}
	public bool OpenRequest(){
		return _open;
	}
}
