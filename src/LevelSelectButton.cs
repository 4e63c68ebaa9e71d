/*
 * World button that only logs its action and each progress value it receives.
 */
using UnityEngine;
using System;

public class LevelSelectButton : World3DButton {
    public override void ButtonAction() {
        Debug.LogWarning("ButtonAction!");
    }

    public override void Progress(float progress) {
        Debug.Log("Progress: " + progress);
    }
}
