using UnityEngine;

/// <summary>
/// Gaze button: while focused its progress runs from 1 down to 0 over fillTime, and at 0 the
/// action runs once. Losing the gaze sets progress back to 1.
/// </summary>
public class World3DButton : BaseSightTrigger {
    public float fillTime = 2f;
    private float progress = 1f;

    protected override void OnUpdate() {
        if (!Focus || progress <= 0) return;
        progress = Mathf.Max(0f, progress - Time.deltaTime / fillTime);
        Progress(progress);
        if (progress <= 0) {
            ButtonAction();
        }
    }

    protected override void onSightExit() {
        progress = 1f;
        Progress(progress);
    }

    public virtual void ButtonAction() {
    }

    public virtual void Progress(float progress) {
    }
}
