/*
 * Moves an animated body behind a NavMeshAgent. The agent paths toward target, while the
 * animator's transform turns toward the agent and reports an eased Speed value. Outside
 * simpleMode, the body's height is also eased toward the ground under it, or toward the agent's
 * height when the downward ray hits nothing.
 */
using UnityEngine;
using UnityEngine.AI;

public class MovingObject : MonoBehaviour {

    public NavMeshAgent agent;
    public Animator animator;

    public Transform target;

    public float speed = 1f;
    public float rotationSpeed = 3f;
    public float speedChangeSpeed = 1f;

    public bool simpleMode;

    float _targetSpeed;
    float _currentSpeed;

    void Update() {
        

        // Gap between the agent and the visible body; within speed units, the body aims to stop.
        var d = Vector3.Distance(agent.transform.position, animator.transform.position);
        
        if (!simpleMode) {
            RaycastHit hit;
            // The ray starts one unit above the body so that it begins above the surface the body
            // stands on.
            if (Physics.Raycast(new Ray(animator.transform.position + new Vector3(0, 1f, 0), -animator.transform.up), out hit)) {
                animator.transform.position = new Vector3(animator.transform.position.x, Vector3.Slerp(animator.transform.position, hit.point, Time.deltaTime / speed * 2).y, animator.transform.position.z);
            } else {
                animator.transform.position = new Vector3(animator.transform.position.x, Vector3.Slerp(animator.transform.position, agent.transform.position, Time.deltaTime / _currentSpeed).y, animator.transform.position.z);
            }
        }
        if (d < speed) {
            _targetSpeed = 0;
        } else {
            _targetSpeed = speed;
            if (simpleMode) {
                animator.transform.LookAt(agent.transform);
            } else {
                Quaternion q = Quaternion.LookRotation(agent.transform.position - animator.transform.position);
                animator.transform.rotation = Quaternion.Slerp(animator.transform.rotation, q, rotationSpeed * Time.deltaTime);
                // Keeps only the yaw so the body stays upright while turning.
                animator.transform.eulerAngles = new Vector3(0, animator.transform.eulerAngles.y, 0);
            }
        }


        // Speed steps toward the target by speedChangeSpeed per second with no clamp, so it hovers
        // around the target. Example: at 1 per second and 60 fps it moves about 0.017 per frame.
        _currentSpeed += (_currentSpeed > _targetSpeed ? -1 : 1) * speedChangeSpeed * Time.deltaTime;
        
        // The agent always runs at the configured speed; only the animation value eases.
        agent.speed = speed;
        if(target != null)
            agent.SetDestination(target.position);
        animator.SetFloat("Speed", _currentSpeed);
        
    }
}
