// Stand-in for the pieces of the VR SDK the scripts use: the lens distance setting, the VR canvas
// controller and the gaze responder interface.
using UnityEngine;

public class SyranexController : MonoBehaviour
{
	public static float distanceBetweenLens;
}

public class VR_canvasUIcontroller : MonoBehaviour
{
	public bool IsInitialized { get; private set; }
	public bool EventSystemState { get; private set; }

	public void Init()
	{
		IsInitialized = true;
	}

	public void SetEventSystemState(bool state)
	{
		EventSystemState = state;
		Debug.Log("VR canvas event system " + (state ? "on" : "off"));
	}
}

public interface INvrGazeResponder
{
	void OnGazeEnter();
	void OnGazeExit();
	void OnGazeTrigger();
}
