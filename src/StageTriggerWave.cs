/*
 * A zombie wave driven by its StageController. Activate sets how many to spawn, and Update waits
 * out delay, then spawns one zombie every minTime to maxTime seconds while count lasts and
 * bornZombies is set. Each spawn picks a start point by weight, moves the zombie's agent there and
 * has it follow the player or walk to that point. Each kill reports back and adds createOnKill to
 * this wave's count or WhoCalling's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageTriggerWave : ZombieTriggerWave
{
    public float zombieSpeed = 3;
    public float minTime = 10, maxTime = 10;
    public float createOnKill = 2;
    public float zombieSpeedOffset = 0;
    public StageController rootStageController;
    public bool followPlayer = true;
    public float delay = 0f;
    public bool bornZombies = false;
    public bool myCountOfZombie = false;
    public float maxZombHealth;
    float _timer = 0;

	/// <summary>
	/// When set, kills refill that wave's count instead of this one's.
	/// </summary>
	public StageTriggerWave WhoCalling;

    public void Activate(int cnt) {
        count = cnt;
        deadZombie = 0;
        bornZombies = true;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 1f);
    }

    void Update()
    {
        // delay counts down only while bornZombies is set. With the default of 0, one such frame
        // makes it negative, and because _timer starts at 0 the first zombie spawns immediately.
        if (delay < 0)
        {
            if (PlayerHero.instance.IsDead)
            {
                // Once the player is dead, this removes just this component, which ends spawning.
                Destroy(this);
                return;
            }
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
            }
            else if (count > 0 && bornZombies)
            {
                GenerateZombie();
                // With the defaults of 10 and 10, a zombie spawns every 10 seconds.
                _timer = Random.Range(minTime, maxTime);
            }
        }
        else if (bornZombies)
        {
            delay -= Time.deltaTime;
        }
    }

    protected override bool GenerateZombie()
    {
        if (count < 1)
        {
            return false;
        }
        count--;

        // Roulette pick: weights 1 and 3 give borders 1 and 4. A d of 2.5 passes the first border
        // and lands in the second, so id is 1, which is chosen three times as often as id 0.
        List<float> borders = new List<float>();
        var sumW = 0f;
        foreach (var p in StartPoints)
        {
            sumW += p.weight;
            borders.Add(sumW);
        }
        var d = Random.Range(0f, sumW);
        var iSumW = -1;
        var prevSum = 0f;
        var id = 0;
        while ((++iSumW) < borders.Count)
        {
            var currSum = borders[iSumW];
            if (d >= prevSum && d <= currSum)
            {
                id = iSumW;
                break;
            }
            prevSum = currSum;
        }

        GameObject go = Instantiate(ZombiePrefab, transform.position, new Quaternion());

        UnityEngine.AI.NavMeshAgent zombieAgent = go.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if (zombieAgent != null)
        {
            // A random avoidance priority between zombiMas.x and zombiMas.y, truncated to int.
            zombieAgent.avoidancePriority =
                (int)(Random.value * (zombiMas.y - zombiMas.x) + zombiMas.x);
        }

        go.transform.parent = transform;

        EnemyAI zombie = go.GetComponent<EnemyAI>();
        if (zombie != null)
        {
            // StartCoroutine runs the coroutine up to its first yield at once, so the agent is
            // moved before Follow or MoveTo.
            this.StartCoroutine(MoveZombie(go, zombieAgent));
            zombieList.Add(zombie);

            if (followPlayer)
            {
                zombie.Follow(PlayerHero.instance.transform);
            }
            else
            {
                zombie.MoveTo(StartPoints[id]);
            }
            // Speed 3 with offset 0.5 gives a walk speed from 2.5 to 3.
            zombie.walkSpeed = zombieSpeed - UnityEngine.Random.Range(0, zombieSpeedOffset);
            // Each death goes to Report so kills can refill the count.
            zombie.onTotalDefeat = () => { Report(); };

            if (maxZombHealth > 0)
            {
                zombie.maxHealth = maxZombHealth;
                zombie.health = maxZombHealth;
            }
            zombie.GetComponent<Collider>().isTrigger = true;
        }
        return true;
    }

    IEnumerator MoveZombie(GameObject obj, UnityEngine.AI.NavMeshAgent zombieAgent)
    {
        // Disabling the agent lets the transform move freely; re-enabling it places the agent at
        // the new position.
        zombieAgent.enabled = false;
        obj.transform.position = transform.position;
        zombieAgent.enabled = true;
        yield return null;
    }

    /// <summary>
    /// Replaces the inherited coroutine with one that only waits a frame; spawning in this class
    /// comes from Update.
    /// </summary>
    protected override IEnumerator GenerateZombieCoroutine()
    {
        yield return null;
    }

    public override void Report()
    {
        deadZombie++;
        if (this.bornZombies)
        {

            if (WhoCalling == null)
            {
                // A createOnKill of 2 lets each kill add two more spawns, so the wave grows while
                // it is active.
                count += createOnKill;
            }
            else
            {
                WhoCalling.count += createOnKill;
            }
        }
    }

    public void OnTimerDone()
    {
        followPlayer = true;
        foreach (var e in zombieList)
        {
            // Skips zombies whose objects have been destroyed.
            if (e != null && e.gameObject != null)
                e.Follow(PlayerHero.instance.transform);
        }
    }
}
