/*
 * Sets a SightSwitch icon's focus on while the sight rests on this trigger and off when it leaves,
 * if an icon is assigned.
 */
using UnityEngine;

public class GunCabinetItemSwitch : BaseSightTrigger {

	public SightSwitch ActivationIcon;

	protected override void onSightEnter()
	{
		base.onSightEnter();
		if (ActivationIcon != null)
			ActivationIcon.Focus = true;
	}

	protected override void onSightExit()
	{
		base.onSightExit();
		if (ActivationIcon != null)
			ActivationIcon.Focus = false;
	}
}
