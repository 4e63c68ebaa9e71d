/*
 * Runs one stage in a chain that walks the player's NavMeshAgent to destination; the agent is
 * shared statically by all stages and set through SetPlayerAgent. Activate reports a checkpoint,
 * waits on startCondition, splits zombiesToCreate among its waves and can load another level.
 * Update then speeds the agent up near zombies and back down afterwards. When the player hits
 * StopAllZombies, the stage ends, next is activated and this component is removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageController : MonoBehaviour
{
    public StageController next = null;
    static UnityEngine.AI.NavMeshAgent _agent;
    public bool stopAllZombies = false;
    public Transform destination;

    public List<StageTriggerWave> ztwList;
    bool _stopZombies = false;
    public float waitTime = 0;
    public TextMesh waitTimerLabel;
    float _waitTimer = 0;
    public string loadLevel = string.Empty;

    public ConditionState startCondition;


    public static void SetPlayerAgent(UnityEngine.AI.NavMeshAgent a)
    {
        _agent = a;
    }

    public float defaultSpeed = 1;
    public float superSpeed = 3;
    public float speedUpTime = 1;
    public float speedSlowTime = 1;
    public float zombieSpeedUpTime = 4;
    public float zombieSpeedUpRestoreTime = 4;
    public float zombieScanRadius = 2;
    public float zombieScanTime = 1;
    public int zombiesToCreate = 1;

    float _zombieScanTimer = 1;
    
    bool canWalk = false;
    bool moved = false;
    public bool canSpeedUp = true;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }

    float lastCheckpointTime = -1;

    public void Activate()
    {
        Debug.Log("StageController.Activate " + gameObject.name + " ZombieCount: " + ztwList.Count);

        // Zero on the first activation, otherwise the seconds since this stage was last activated.
        var timeFromLast = lastCheckpointTime < 0 ? 0 : Time.time - lastCheckpointTime;
        lastCheckpointTime = Time.time;
        var data = new[] {
            Application.loadedLevelName,
            gameObject.name,
            string.Empty,
            timeFromLast.ToString(),
        };

        if (Assets.SyranexAPI.Scripts.SyranexAPI.Instance != null)
        {
            Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent(Assets.SyranexAPI.Scripts.SyranexAPIEvents.EventType.Checkpoint, data, string.Empty);
        }
        // Without a start condition the stage walks at once. Otherwise OpenRequest decides now,
        // and Update keeps polling it.
        if (startCondition)
        {
            startCondition.StartCondition();
            canWalk = startCondition.OpenRequest();
        }
        else
        {
            canWalk = true;
        }
        // Update is off from Awake until this point, and Start waits for the component to be
        // enabled, so Start runs after canWalk is set.
        this.enabled = true;
        if (ztwList.Count > 0)
        {
            var zCount = 0;

            foreach (StageTriggerWave item in ztwList)
            {
                if (!item.myCountOfZombie)
                {
                    zCount++;
                }
            }

            var needCount = 0;
            if (zCount != 0)
            {
                // Integer division over the waves that have no count of their own: 5 zombies and 2
                // such waves give 2 each and drop the remainder. zCount 0 leaves needCount at 0.
                needCount = zombiesToCreate / zCount;
            }

            foreach (StageTriggerWave item in ztwList)
            {
                if (!item.myCountOfZombie)
                {
                    item.Activate(needCount);
                }
                else
                {
                    // Waves with their own count keep it and only resume spawning.
                    item.bornZombies = true;
                }
            }
        }
        // Loading a level comes last, after the waves have started.
        if (loadLevel != string.Empty)
        {
            GameConfig.finishLevel = true;
            Loader.LoadLevel(loadLevel);
        }
    }


    void Awake()
    {
        this.enabled = false;
    }

    void Start()
    {
        foreach (var r in ztwList)
        {
            r.rootStageController = this;
        }
        _zombieScanTimer = zombieScanTime;
        if (canWalk)
        {
            Move();
        }
    }

    void Move()
    {
        // A null agent only logs a warning; a disabled agent leaves the move undone.
        if (_agent == null || _agent.enabled)
        {
            if (_agent == null)
            {
                Debug.LogWarning("Agent not found, can't move!");
                return;
            }

            // Acceleration is set for the slowdown: the defaults 3 and 1 over speedSlowTime 1 give
            // 2 units/s².
            _agent.acceleration = (superSpeed - defaultSpeed) / speedSlowTime;
            _agent.speed = defaultSpeed;
            _agent.SetDestination(destination.position);
            moved = true;
        }
    }

    void Update()
    {
        // canWalk is false here only when a startCondition exists, so it is polled each frame
        // while the agent is held at speed 0.
        if (!canWalk)
        {
            canWalk = startCondition.OpenRequest();
            _agent.speed = 0;
            return;
        }

        if (_zombieScanTimer > 0)
        {
            _zombieScanTimer -= Time.deltaTime;
        }
        else if (_agent.speed == superSpeed || (_agent.speed == 0 && defaultSpeed != 0))
        {
            // Reached when the scan timer has run out and the agent is either at superSpeed after
            // a speed-up or still held at 0; Move restores defaultSpeed.
            Move();
        }
        else if (canSpeedUp)
        {
            _zombieScanTimer = zombieScanTime;

            // Scans every zombieScanTime seconds. The first Zombie-tagged collider within
            // zombieScanRadius switches the agent to superSpeed for zombieSpeedUpTime seconds.
            var cls = Physics.OverlapSphere(_agent.transform.position, zombieScanRadius);
            foreach (var cl in cls)
            {
                if (cl.tag == "Zombie")
                {
                    _agent.acceleration = (superSpeed - defaultSpeed) / speedUpTime;
                    _agent.speed = superSpeed;
                    _zombieScanTimer = zombieSpeedUpTime;
                    canSpeedUp = false;
                    break;
                }
            }
        }
        else
        {
            // Re-arms scanning one frame after the return to default speed.
            canSpeedUp = true;
        }

    }

    public void StopAllZombies(GameObject obj)
    {
        // Only the player ends the stage; the GameObject parameter fits ObjectTrigger's
        // SendMessage.
        if (obj.tag == "Player")
        {
            if (stopAllZombies)
            {
                foreach (var z in ztwList)
                {
                    foreach (var e in z.zombieList)
                    {
                        e.ObjectState = EnemyAI.State.Disabled;
                        e.agent.Stop();
                    }
                    z.enabled = false;
                }
            }

            foreach (var z in ztwList)
            { 
                // Every wave stops spawning, and Report no longer adds spawns for kills in these
                // waves.
                z.bornZombies = false; 
            }

            if (next != null)
            {
                next.Activate();
            }
            // Destroying only this component keeps later player contacts from activating next
            // again.
            Destroy(this);
        }
    }
}
