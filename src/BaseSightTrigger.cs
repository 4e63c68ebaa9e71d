using UnityEngine;

/// <summary>
/// Gaze trigger: FireColliderSystem sets Focus while the gaze rests on its object. Init runs from
/// Start, so fields set after AddComponent are seen.
/// </summary>
public class BaseSightTrigger : MonoBehaviour {
    private bool _focus;
    public bool Focus {
        get { return _focus; }
        set {
            if (_focus == value) return;
            _focus = value;
            if (_focus) {
                onSightEnter();
            } else {
                onSightExit();
            }
        }
    }

    void Start() {
        Init();
    }

    void Update() {
        OnUpdate();
    }

    void OnEnable() {
        onTriggerEnabled();
    }

    void OnDisable() {
        onTriggerDisabled();
    }

    protected virtual void Init() {
    }

    protected virtual void onSightEnter() {
    }

    protected virtual void onSightExit() {
    }

    protected virtual void OnUpdate() {
    }

    protected virtual void onTriggerEnabled() {
    }

    protected virtual void onTriggerDisabled() {
    }
}
