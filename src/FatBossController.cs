/*
 * Runs a boss that walks a loop of waypoints on a NavMesh. At each waypoint it turns toward the
 * player and spawns a minion from girlPrefab. Update watches for arrival and starts CBorn, which
 * freezes the agent, plays the spawn animation, calls born and moves on to the next point.
 * stopToborn keeps Update from starting CBorn twice. OnFireBoss counts hits down and halts both
 * Update and CBorn by clearing live.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class FatBossController : MonoBehaviour {

    public List<GameObject> points;
    public GameObject girlPrefab;
    public float life = 10, bornTime=1;
    float timer;
    public Animator _animator;
    public AudioSource roar;
    public HealthBar healthBar;
    bool live;
    float maxHealth;
    int num;
    Vector3 goal;
    public NavMeshAgent _agent;
    bool stopToborn;
    bool upNum;
    void Start()
    {
        maxHealth = life;
        num = 0;
        stopToborn = false;
        upNum = true;
        live = true;
        healthBar.SetValue(life/maxHealth);
        StartCoroutine(MoveZombie());
        SetGoal();
    }

    IEnumerator MoveZombie()
    {
        // The agent is switched off around the move so the transform is set directly, then it is
        // re-enabled at the new spot.
        _agent.enabled = false;
        transform.localPosition = Vector3.zero;
        _agent.enabled = true;
        yield return null;
    }

    IEnumerator Roar()
    {
        yield return new WaitForSeconds(4);
        if (roar != null)
            roar.Play();
    }

    void SetGoal()
    {
        // num wraps after 3 in CBorn, so points needs at least four entries.
        _agent.SetDestination(points[num].transform.position);
        goal = points[num].transform.position;
    }

    void born()
    {
        timer = Time.time;
        GameObject go = Instantiate(girlPrefab, transform.position, transform.rotation);
        go.name = go.name + "_fromBoss";
        go.GetComponent<NavMeshAgent>().enabled = false;
        go.transform.position = transform.position;
        go.GetComponent<NavMeshAgent>().enabled = true;
        var zomb = go.GetComponent<EnemyAI>();
        if (zomb != null)
        {
            zomb.Follow(PlayerHero.instance.transform);
            zomb.walkSpeed = 2.5f;
        }
    }
    IEnumerator CBorn()
    {
        // Speed and turn rate are saved and zeroed so the agent stands still while Update turns
        // the boss toward faceRotation; both are restored at the end.
        float savedSpeed = _agent.speed;
        _agent.speed = 0;
        float savedAngularSpeed = _agent.angularSpeed;
        _agent.angularSpeed = 0;
        faceRotation = Quaternion.LookRotation(PlayerHero.instance.transform.position - transform.position);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        // Checked after the waits so that a boss killed in the meantime spawns nothing and keeps
        // its agent frozen.
        if (!live) yield break;
        _animator.SetTrigger("BornTime");
        yield return new WaitForSeconds(bornTime);
        born();
        yield return new WaitForSeconds(4.5f);
        if (!live) yield break;
        num = num + 1;
        if (num == 4)
            num = 0;
        Debug.Log("new num " + num);
        SetGoal();
        stopToborn = false;
        _agent.speed = savedSpeed;
        _agent.angularSpeed = savedAngularSpeed;
    }
    // Update is called once per frame
    void Update()
    {
        if (!live) return;
        if (!stopToborn)
        {
            // Arrival means within 1 unit of the goal; stopToborn is set first so that later
            // frames don't start another CBorn.
            if (Vector3.Distance(transform.position, goal) < 1)
            {
                stopToborn = true;
                StartCoroutine(CBorn());

            }
        }
        if (stopToborn)
        {
            // Eases toward faceRotation by deltaTime*2 of the remaining angle, about 3% per frame
            // at 60 fps.
            transform.rotation = Quaternion.Slerp(transform.rotation, faceRotation, Time.deltaTime * 2);
        }
    }
    Quaternion faceRotation;

    public void OnFireBoss()
    {
        Debug.Log("OnFireBoss");
        life--;
        healthBar.SetValue(life / maxHealth);
        // life drops in whole steps, so a boss starting at 10 dies on the tenth hit, and the bar
        // shows 0.9 after the first.
        if (life == 0)
        {
            BossCondition.inst.KillBoss();
            _animator.SetBool("Dead",true);
            live = false;
        }
    }
}
