/*
 * Keeps only one registered SightToggle active, like a radio group keyed by id. Registering
 * subscribes to the toggle's event. When a toggle fires, the others are switched off, CurrentId is
 * updated and the id is raised again through onToggledEvent. DefaultToggleId picks the toggle that
 * starts active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ToggleGroup : MonoBehaviour {

	public event Action<string> onToggledEvent = (id) => {};

	public string DefaultToggleId = string.Empty;

	public string CurrentId { get; private set; }

	private Dictionary<string, SightToggle> knownToggles = new Dictionary<string, SightToggle>();

	public void RegisterToggle(SightToggle st) {
		// A duplicate is rejected, so one id never maps to two toggles.
		if (knownToggles.ContainsKey(st.Id)) {
			Debug.LogError("Every Toggle in ToggleGroup MUST have unique id! Ignoring duplicate id: " + st.Id);
			return;
		}

		knownToggles[st.Id] = st;
		st.onToggledEvent += onSwitchToggled;

		// set default
		if (!string.IsNullOrEmpty(DefaultToggleId) && string.Equals(st.Id, DefaultToggleId)) {
			st.Active = true;
			CurrentId = st.Id;
		}
	}

	public void SetDefault() {
		// set default
		foreach (var kvp in knownToggles) {
			if (!string.IsNullOrEmpty(DefaultToggleId) && string.Equals(kvp.Key, DefaultToggleId)) {
				kvp.Value.Active = true;
				CurrentId = kvp.Key;
			} else {
				kvp.Value.Active = false;
			}
		}
	}

	protected virtual void onSwitchToggled(string id)
	{
		// Toggling the current id again changes nothing and raises no event.
		if (CurrentId == id) return;

		// switch others off
		foreach (string key in knownToggles.Keys) {
			if (key != id) {
				knownToggles[key].Active = false;
			}
		}

		CurrentId = id;
		onToggledEvent(CurrentId);
	}

	void OnDestroy() {
		foreach (string key in knownToggles.Keys) {
			knownToggles[key].onToggledEvent -= onSwitchToggled;
		}
	}
}
