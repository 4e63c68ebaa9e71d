/*
 * On Awake, adds a SightSwitch and a SightToggle to this object and wires the toggle to the
 * cabinet group, the icon's animator and an id built from the weapon name.
 */
using UnityEngine;

public class WeaponToggle : MonoBehaviour {

	public GunCabinet GunCabinet;
	public RectTransform ActivationIcon;
	public WeaponType WeaponType;

	void Awake () {
		var sw = gameObject.AddComponent<SightSwitch>();

		// add toggle
		var st = gameObject.AddComponent<SightToggle>();

		if (ActivationIcon != null) {
			st.TargetAnimator = ActivationIcon.GetComponent<Animator>();
		}

		if (GunCabinet != null) {
			st.ToggleGroup = GunCabinet;
		}
		
		st.Id = WeaponType.ToString();
	}
}
