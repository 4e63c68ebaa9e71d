/*
 * Drives the ammo and health HUD: each setter writes an "n/max" label and tweens an Image's fill
 * amount with Go. Reload shows "R" and refills the ammo bar after a delay. One tween config is
 * reused by every tween.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HUDManager : MonoBehaviour { 

	public Text AmmoText;
	public Image AmmoFill;

	public Text HealthText;
	public Image HealthFill;

	private float tweenLength = 0.5f;
	private GoTweenConfig tweenCfg = new GoTweenConfig();

	public void SetAmmo(int count, int clipSize) {
		if (AmmoText != null) {
			AmmoText.text = string.Format("{0}/{1}", count, clipSize);
		}
		// The cast avoids integer division, and a small offset is added: 15 of 30 gives 0.5 + 0.01
		// = 0.51.
		animateTo(AmmoFill, "fillAmount", (float)count / clipSize + 0.01f, tweenLength);
	}

	public void DisplayReload(float duration) {
		if (AmmoText != null) {
			AmmoText.text = "R";
		}
		if (AmmoFill.isActiveAndEnabled) {
			// Waits one tween length, then fills to almost full over the rest of the reload.
			waitAndAnimateTo(tweenLength, AmmoFill, "fillAmount", .99F, duration - tweenLength);
		}
	}

	public void SetHealth(int current, int max) {
		if (HealthText != null) {
			HealthText.text = string.Format("{0}/{1}", Mathf.Max(0, current), max);
		}
		animateTo(HealthFill, "fillAmount", (float)current / max + 0.01f, tweenLength);
	}
		
	private void waitAndAnimateTo(float waitTime, object obj, string fieldName, float targetValue, float time) {
		StartCoroutine(doWaitAndAnimateTo(waitTime, obj, fieldName, targetValue, time));
	}

	private IEnumerator doWaitAndAnimateTo(float waitTime, object obj, string fieldName, float targetValue, float time) {
		yield return new WaitForSeconds(waitTime);
		animateTo(obj, fieldName, targetValue, time);
	}

	private void animateTo(object obj, string fieldName, float targetValue, float time) {
		if (obj != null) {
			// Because the config is shared, its old property is cleared before the new one is
			// added.
			tweenCfg.clearProperties();
			tweenCfg.addTweenProperty(new FloatTweenProperty(fieldName, targetValue, false));
			Go.to(obj, time, tweenCfg);
		}
	}
}
