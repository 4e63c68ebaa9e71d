/*
 * Change swaps ToggleOff for ToggleOn, then destroys this whole GameObject after Timeout seconds.
 * Calling it again starts another countdown.
 */
using UnityEngine;
using System.Collections;

public class ReplaceDeleteTimeouter : MonoBehaviour
{
    public GameObject ToggleOff;
    public GameObject ToggleOn;
    public float Timeout=5;
    public void Change()
    {
        ToggleOff.SetActive(false);
        ToggleOn.SetActive(true);

        StartCoroutine(Destruction());
    }

    IEnumerator Destruction()
    {
        yield return new WaitForSeconds(Timeout);
        Destroy(gameObject);
    }

	void Start () {
      
	}
	
	void Update () {

	}
}
