/*
 * Once started, this condition checks every UpdateTime seconds whether each wave in the stage
 * controller has all its zombies dead and nothing left to spawn. When that holds, it opens and
 * stops checking.
 */
using UnityEngine;

public class KillAllCondition : ConditionState {
    public StageController stageCont;
    public float UpdateTime = 0.5f;
    float _updateTimer;
    bool work = false;

    void Start() {
        _updateTimer = 0;
        work = false;
    }

    public override void StartCondition() {
        work = true;
    }

    void CheckDeads() {
        bool blocked = false;
        foreach (StageTriggerWave wave in stageCont.ztwList) {
            // A wave blocks while its dead count differs from its list size or its count is still
            // one or more.
            if (wave.zombieList.Count != wave.deadZombie || wave.count >= 1) {
                blocked = true;
                break;
            }
        }
        _open = !blocked;
        work = blocked;
    }

    void Update() {
        if (work) {
            _updateTimer -= Time.deltaTime;
            if (_updateTimer < 0) {
                _updateTimer = UpdateTime;
                CheckDeads();
            }
        }
    }

}
