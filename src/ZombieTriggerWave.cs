/*
 * Once activated, spawns count enemies at random start points, the first at once and then one
 * every 10 seconds. Each enemy is registered to report its death back here. Start fills in a
 * DirectionSetuper and a default start point on this object when none are set, and can activate
 * the wave straight away.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class ZombieTriggerWave : TriggerDirSetup
{
    public Vector2 zombiMas;
    public List<ZombiePointWay> StartPoints;
    public float deadZombie = 0;
    public float count = 10;

    public GameObject ZombiePrefab;

    public bool activateOnStart;

    public List<EnemyAI> zombieList = new List<EnemyAI>();

    public DirectionSetuper parentDirSetuper;
    DirectionSetuper activator;

    public override void Activate(DirectionSetuper _activator)
    {
        this.activator = _activator;
        // Starts one below count and each Report lowers it by one, so with count 10 it reads 9,
        // then 8 after the first death.
        deadZombie = count - 1;

        StartCoroutine(GenerateZombieCoroutine());
    }





    protected virtual IEnumerator GenerateZombieCoroutine()
    {

        if (GenerateZombie())
        {
            yield return new WaitForSeconds(10);
            // Each run starts a fresh coroutine after the wait; the chain ends when GenerateZombie
            // returns false at count 0, so count 10 gives ten spawns.
            StartCoroutine(GenerateZombieCoroutine());
        }
    }

    protected virtual bool GenerateZombie()
    {
        if (count <= 0)
            return false;
        count--;
        int i = Random.Range(0, StartPoints.Count);
        
        var go = MonoBehaviour.Instantiate(ZombiePrefab, StartPoints[i].transform.position, new Quaternion());
        // Picks a random avoidance priority between zombiMas.x and zombiMas.y, truncated to an
        // int.
        go.GetComponent<NavMeshAgent>().avoidancePriority = (int)(Random.value * (zombiMas.y - zombiMas.x) + zombiMas.x);
        go.transform.parent = transform;
        var zombi = go.GetComponentInChildren<EnemyAI>();
        zombieList.Add(zombi);
        if (zombi != null)
        {
            zombi.MoveTo(StartPoints[i]);
            zombi.toReport(this);
        }
        return true;
    }

    public override void Report()
    {
        deadZombie--;
        Debug.Log("dead zombie " + deadZombie);
    }

    // Use this for initialization
    void Start()
    {
        if (parentDirSetuper == null)
            parentDirSetuper = GetComponent<DirectionSetuper>();
        if (StartPoints.Count == 0)
            StartPoints.Add(gameObject.AddComponent<ZombiePointWay>());
        if (activateOnStart)
            Activate(null);
    }
}
