/*
 * Feeds an Animator a measured movement speed each frame and scales its playback by the AI's walk
 * speed; Stop and Resume zero or restore the agent's speed.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAnimation : MonoBehaviour {

    public NavMeshAgent nav;
    public Animator anim;
    public EnemyAI ai;

    private Vector3 lastFramePosition;

    private float animCoef = 1.3f;

    void Start()
    {
        lastFramePosition = transform.position;
    }
	// Update is called once per frame
	void Update ()
	{
        var pos = transform.position;
        var absDist = Vector3.Distance(lastFramePosition, pos);
        lastFramePosition = pos;

	    // Speed is distance over frame time, so 0.05 units in 0.02 s gives 2.5.
	    var currentSpeed = Mathf.Abs(absDist)/Time.deltaTime;
	        anim.speed = ai.walkSpeed/animCoef;
            anim.SetFloat("Speed", currentSpeed);
	}

    public void Stop()
    {
        nav.speed = 0;
    }

    public void Resume()
    {
        ai.SetSpeed();
    }
}
