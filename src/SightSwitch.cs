/*
 * Drives an Animator from gaze focus: the sight enter/exit overrides copy Focus into the "Focus"
 * bool, and while focused but inactive, OnUpdate sets Active once animator layer 0 reaches a state
 * tagged "Active". Setting Active writes the "Active" bool and raises the matching virtual hook
 * and event. Init must find an Animator, or the object is destroyed.
 */
using UnityEngine;

public class SightSwitch : BaseSightTrigger, INvrGazeResponder
{
    public event System.Action onActivatedEvent = () => { }; 
    public event System.Action onDeactivatedEvent = () => { };

    private bool _active;
    public bool Active {
        get {
            return _active; 
        }
        set {
            // Check Deactivating
            if (_active && !value)
            {
               // Blocks OnUpdate from switching Active straight back on while the animator is
               // still in an "Active"-tagged state.
               resetInProgress = true;
            }
            _active = value;
            
            // Update Animator
            if (TargetAnimator != null)
            {
                TargetAnimator.SetBool("Active", value);   
            }

            // Call custom handlers
            if (_active)
            {
                // Hooks and events fire on every assignment, even when the value is unchanged.
                onActivated();
                onActivatedEvent(); 
            }
            else
            {
                onDeactivated();
                onDeactivatedEvent(); 
            }
        }
    }

    public Animator TargetAnimator;

    protected virtual void onActivated()
    {

    }
    protected virtual void onDeactivated()
    {

    }

    protected override void Init()
    {
        base.Init();

        // Lookup order is the inspector field, then this object's Animator, then the first
        // Animator found among children.
        if (TargetAnimator == null)
        {
            TargetAnimator = this.GetComponent<Animator>();
        }

		if (TargetAnimator == null)
		{
			Animator[] animators = GetComponentsInChildren<Animator>(); 
			if (animators.Length > 0)
			{
				TargetAnimator = animators[0];

				if (animators.Length > 1)
				{
					Debug.LogWarning("Multiple animators found in chldren - taking only the first one!"); 
				}
			}
		}

        if (TargetAnimator == null)
        {
            Debug.LogError("SightSwitch must contain Animator to work. Will destroy to prevent failures!");
            GameObject.Destroy(gameObject); 
        }
    }

    protected override void onSightEnter()
    {
        base.onSightEnter();
        if (TargetAnimator != null)
        {
            TargetAnimator.SetBool("Focus", Focus);
        }
    }
    protected override void onSightExit()
    {
        base.onSightExit();
        if (TargetAnimator != null)
        {
            TargetAnimator.SetBool("Focus", Focus);
        }
    }

    /// <summary>
    /// Set on deactivation and cleared in OnUpdate once layer 0 leaves the "Active"-tagged states.
    /// </summary>
    bool resetInProgress = false; 
    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Example: after a deactivation while still focused, layer 0 stays tagged "Active", so
        // nothing happens until it leaves that state and later reaches one again.
        if (Focus && !Active)
        {
            // Check for adjustments
            if (TargetAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Active"))
            {
                if(!resetInProgress)
                {
                    Active = true;
                }
            }
            else
            {
                resetInProgress = false; 
            }
        }
    }

    protected override void onTriggerDisabled()
    {
        base.onTriggerDisabled();
        if (TargetAnimator != null)
        {
            // Speed 0 freezes the animation in place; onTriggerEnabled restores speed 1.
            TargetAnimator.speed = 0; 
        }
    }
    protected override void onTriggerEnabled()
    {
        base.onTriggerEnabled();
        if (TargetAnimator != null)
        {
            TargetAnimator.speed = 1;
        }
    }

    public void OnGazeEnter()
    {
    }

    public void OnGazeExit()
    {
    }

    public void OnGazeTrigger()
    {
    }
}
