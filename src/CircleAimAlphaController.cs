/*
 * Animates an aim circle's scale for shots, reloads and pulses, and each frame derives the alpha
 * of the active circle's material from that scale. Sizes are fixed in Start: 1 for firing, 2 for
 * normal and 3 for reload. The reload flag blocks Shrink until GetFocus finishes the reload
 * sequence and clears it. inst stays null until Start runs.
 */
using UnityEngine;
using System.Collections;


public class CircleAimAlphaController : MonoBehaviour
{
	public enum StateAim{
		BeforeShoot, AfterShoot, Reload
	}

	public static CircleAimAlphaController inst;
	public GameObject aim;
	public Color ourColor;
	float sizeNormal;
	float sizeFire;
	float sizeReload;
	bool reload;
	public GameObject redC;
	public GameObject greenC;
	GameObject goalC;
	// Use this for initialization
	void Start () {
		inst = this;
		sizeNormal = 2;
		sizeFire = 1;
		sizeReload = 3;
		goalC = redC;
	}

	/// <summary>
	/// Ignored entirely while reload is true, so shot animations cannot interrupt a running reload.
	/// </summary>
	public void Shrink(float time, StateAim state){
		if (reload) {
			return;
		}
		switch (state)
		{
		case StateAim.BeforeShoot:
			transform.localScale = new Vector3 (sizeFire, sizeFire, sizeFire);
			transform.scaleTo(time, new Vector3(sizeNormal, sizeNormal, sizeNormal));
			break;
		case StateAim.AfterShoot:
			transform.localScale = new Vector3 (sizeNormal, sizeNormal, sizeNormal);
			transform.scaleTo(time, new Vector3(sizeFire, sizeFire, sizeFire));
			break;
		// With time 2, the green circle grows from 2 to 3 over 1 s. GetFocus then shrinks it to 1
		// over 1 s, and one second after that brings the red circle back and clears reload.
		case StateAim.Reload:
			reload = true;
			aim.SetActive(false);
			redC.SetActive(false);
			greenC.SetActive(true);
			goalC = greenC;
			transform.localScale = new Vector3 (sizeNormal, sizeNormal, sizeNormal);
			transform.scaleTo(time/2, new Vector3 (sizeReload, sizeReload, sizeReload));
			StartCoroutine(GetFocus(time/2,time/2,sizeFire,true));
			break;
		}
	}

	/// <summary>
	/// The reload parameter hides the field of the same name and only picks the pulse size. For
	/// example, time 1 scales out over 0.2 s, and GetFocus returns to normal size over the
	/// remaining 0.8 s.
	/// </summary>
	public void Pulse(float time, bool reload){
		if (reload) {
			transform.scaleTo(time/5, new Vector3(sizeReload, sizeReload, 1));
		} else {
			transform.scaleTo(time/5,new Vector3(sizeFire, sizeFire, 1));
		}
		StartCoroutine(GetFocus(time/5,time*4/5,sizeNormal,false));
	}

	IEnumerator GetFocus(float time, float time2, float size, bool _reload = false){
		yield return new WaitForSeconds(time);
		transform.scaleTo(time2,new Vector3(size, size, size));
		if (_reload) {
			yield return new WaitForSeconds(time2);
			aim.SetActive(true);
			redC.SetActive(true);
			greenC.SetActive(false);
			goalC = redC;
			reload = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// While reloading, alpha is fixed at 0.5 on the green circle's own colour. Otherwise a
		// scale of 1.5 gives 0.2 + 0.8 * (-0.5) / (-1) = 0.6.
		if (reload) {
			ourColor = goalC.GetComponent<Renderer>().material.GetColor ("_Color");
			ourColor.a = 0.5f;
		} else if (transform.localScale.x >= sizeFire) {
			if (Mathf.Abs(transform.localScale.x - sizeNormal) < 0.01) {
				ourColor.a = 0;
			} else {
				// Alpha runs from 0.2 at sizeFire upward as the scale grows towards sizeNormal;
				// both the numerator and the divisor are negative.
				ourColor.a = 0.2f + 0.8f * (sizeFire - transform.localScale.x)/(sizeFire - sizeNormal);
			}
		} else {
			ourColor.a = 0.2f;
		}
		goalC.GetComponent<Renderer>().material.SetColor ("_Color", ourColor);
	}
}
