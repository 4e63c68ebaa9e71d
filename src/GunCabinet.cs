using UnityEngine;
using System;

/* Symbiotic script to SightSwitch on the wall
 * Represents a 'Toggle column' - list of switch toggles that toggles
 * the Weapon in Player.
 */ 
public class GunCabinet : ToggleGroup {

	public event Action<WeaponType> onGunPicked = (t) => { GameConfig.CurrentWeapon = t; PlayerHero.instance.SetWeapon(t); };
	public AudioSource pickWeaponAudio;

	protected override void onSwitchToggled(string id) {
		// Base runs first, so the other switches are off and CurrentId is set before the sound and
		// event.
		base.onSwitchToggled(id);

		// Ids come from WeaponType.ToString(), and parsing ignores case.
		var parsedType = Enum.Parse(typeof(WeaponType), id, true);
		if (parsedType != null) {
			playAudio();
			onGunPicked((WeaponType) parsedType);
		} else {
			Debug.LogError("Could not parse WeaponType " + id);
		}
	}

	private void playAudio() {
		if (pickWeaponAudio != null) {
			// Rewind so a quick second pick restarts the clip.
			pickWeaponAudio.time = 0f;
			pickWeaponAudio.Play();
		}
	}
}
