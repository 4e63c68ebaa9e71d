/*
 * Drives the game's level pieces through simulated frames: zombie AI states and movement, waypoint
 * choice, stage waves and their refills, stage flow and player speed, the kill-all, boss and
 * path-choice conditions, the trigger kinds, and the task panel's scoring. Each test builds its
 * scene from the static helpers below and from Level's builders, mostly with the player's gaze
 * turned back so nothing is shot unless a test aims it. Most tests seed Random first so their
 * random choices repeat on every run. Host.Step, Run and RunUntil advance time, and the asserts
 * check state between those runs, so the times in each test are part of what is checked.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    public class LevelTests : SceneTest
    {
        // The player rig with its gaze turned back, so it shoots nothing ahead of it.
        static Level LookingBack(Vector3 at)
        {
            var level = Level.BuildPlayer(at);
            level.Head.transform.rotation = Quaternion.LookRotation(Vector3.back);
            return level;
        }

        static EnemyAI Zombie(Vector3 at, GameObject prefab = null)
        {
            // The prefab argument lets a test change fields on one prefab before instantiating, so
            // every copy starts with them; without it, each zombie gets a fresh prefab from Level.
            return ((GameObject)Object.Instantiate(prefab ?? Level.ZombiePrefab(), at, Quaternion.identity)).GetComponent<EnemyAI>();
        }

        // A stage from at to to whose wave (an idle one unless given) gets zombies to create.
        static StageController Stage(string name, Vector3 at, Vector3 to, int zombies = 0, StageTriggerWave wave = null)
        {
            var stage = Level.Stage(name, at, to, wave ?? Level.Wave(name + "Wave", new Vector3(0, 0, 60), Level.ZombiePrefab(), 1));
            stage.zombiesToCreate = zombies;
            return stage;
        }

        internal static GameObject Go(string name, Vector3 at = default(Vector3), Transform parent = null)
        {
            var go = new GameObject(name);
            // The parent is set first without keeping the world pose, then localPosition; so at is
            // relative to the parent when one is given, and a world position when parent is null.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = at;
            return go;
        }

        internal static T Put<T>(string name, Vector3 at = default(Vector3)) where T : Component
        {
            return Go(name, at).AddComponent<T>();
        }

        [Fact]
        public void TheExampleLevelIsHeldByKillAllUntilItsWaveIsClearedThenLoadsTheNextLevel()
        {
            var level = Level.Build();
            Host.Step();
            // One step so everything starts, then the first stage is started by hand.
            level.First.Activate();
            float heldTo = 0, heldFor = 0;
            Assert.True(Host.RunUntil(() => {
                // Aims the head at the nearest zombie on every frame so the player shoots the
                // waves down.
                level.LookAtNearestZombie();
                // While the first stage is gone and kill-all is still closed, the player is held;
                // this records how far it got and for how long.
                if (level.First == null && !level.KillAll.OpenRequest()) {
                    heldTo = Mathf.Max(heldTo, level.Player.transform.position.z);
                    heldFor += Time.deltaTime;
                }
                return Application.loadedLevelName != string.Empty;
            }, 120));
            // The hold came between z 11 and 12.5 and lasted over 3 s, before the second wave's 2
            // dead let the level finish.
            Assert.InRange(heldTo, 11, 12.5f);
            Assert.True(heldFor > 3);
            Assert.Equal(2, level.SecondWave.deadZombie);
            Assert.Equal("Level2", Application.loadedLevelName);
            Assert.True(GameConfig.finishLevel);
        }

        [Fact]
        public void AZombieFollowsThePlayerAndBitesOnce()
        {
            Random.InitState(1);
            var level = LookingBack(Vector3.zero);
            var z = Zombie(new Vector3(0, 0, 8));
            Host.Step();
            // Disabled on the first frame, and waiting after 4 s.
            Assert.Equal(EnemyAI.State.Disabled, z.ObjectState);
            Host.Run(4);
            Assert.Equal(EnemyAI.State.Wait, z.ObjectState);
            var full = level.Player.Health;
            z.Follow(level.Player.transform);
            // Up to 12 s of following until the first bite, which lands with the zombie between
            // 0.4 and 1.6 units in front of the player at the origin.
            Assert.True(Host.RunUntil(() => level.Player.Health < full, 12));
            Assert.InRange(z.transform.position.z, 0.4f, 1.6f);
            // One more second adds no second bite: health is one below full and the zombie has
            // reached TotalAnnihilation.
            Host.Run(1);
            Assert.Equal(full - 1, level.Player.Health);
            Assert.Equal(EnemyAI.State.TotalAnnihilation, z.ObjectState);
        }

        [Fact]
        public void ZombiesPickTheNextPointWayByWeightAndFollowThePlayerAtAWayEnd()
        {
            Random.InitState(2);
            LookingBack(new Vector3(0, 0, -30));
            var start = Put<ZombiePointWay>("Start");
            var left = Put<ZombiePointWay>("Left", new Vector3(-6, 0, 0));
            var right = Put<ZombiePointWay>("Right", new Vector3(6, 0, 0));
            right.weight = 3;
            // Only zombies headed right should turn to follow the player when they arrive.
            right.followPlayer = true;
            start.nexts.AddRange(new[] { left, right });
            var prefab = Level.ZombiePrefab();
            // Forty zombies from one prefab, all at the origin, so the split by weight can be
            // counted.
            var zombies = Enumerable.Range(0, 40).Select(i => Zombie(Vector3.zero, prefab)).ToList();
            Host.Step();
            zombies.ForEach(z => z.MoveTo(start));
            Host.Run(0.5f);
            // A zombie counts as going right when its agent's destination is the right point's
            // position.
            var toRight = zombies.Where(z => z.agent.destination == right.transform.position).ToList();
            // Weights 1 and 3: about three in four go right.
            Assert.InRange(toRight.Count, 24, 36);
            Host.Run(12);
            // 12 s later, every zombie that went right follows the player and every other zombie
            // waits at the left end.
            Assert.All(toRight, z => Assert.Equal(EnemyAI.State.Follow, z.ObjectState));
            Assert.All(zombies.Except(toRight), z => Assert.Equal(EnemyAI.State.Wait, z.ObjectState));
        }

        [Fact]
        public void AnExploringZombieVisitsAnObjectOfInterestThenExploresOn()
        {
            Random.InitState(3);
            LookingBack(new Vector3(0, 0, -30));
            var prefab = Level.ZombiePrefab();
            // Set on the prefab before the zombie is made, so the copy is interested in sounds.
            prefab.GetComponent<EnemyAI>().interestList.Add(ObjectOfInterest.Type.Sound);
            var z = Zombie(Vector3.zero, prefab);
            var radio = Put<ObjectOfInterest>("Radio", new Vector3(3, 0, 0));
            Level.Box(radio.gameObject, Vector3.one, true);
            radio.type = ObjectOfInterest.Type.Sound;
            radio.interestTime = 2;
            // The zombie at the origin is 3 units away, inside this 10 unit radius.
            radio.alertRadius = 10;
            Host.Step();
            // Set after the first frame so the zombie starts exploring from there.
            z.ObjectState = EnemyAI.State.ExploreArea;
            // Frames of 1/64 s keep the interest timers exact: the zombie's ends in the frame the
            // radio alerts again, and the zombie runs first.
            const float dt = 1 / 64f;
            Assert.True(Host.RunUntil(() => z.interestedIn == radio, 5, dt));
            Assert.True(Host.RunUntil(() => z.ObjectState == EnemyAI.State.ExploreObject, 15, dt));
            // It reached the radio: within 1.1 units of it.
            Assert.True(Vector3.Distance(z.transform.position, radio.transform.position) < 1.1f);
            Assert.True(Host.RunUntil(() => radio.visitedList.Contains(z), 5, dt));
            Host.Run(4, dt);
            // 4 s later, past the radio's 2 s interest time, the interest is dropped and exploring
            // resumes toward somewhere other than the radio.
            Assert.Null(z.interestedIn);
            Assert.Equal(EnemyAI.State.ExploreArea, z.ObjectState);
            Assert.NotEqual(radio.transform.position, z.agent.destination);
        }

        [Fact]
        public void AHitHaltsAZombieBrieflyAndItsDeathIsReportedOnceBeforeTheBodyGoes()
        {
            Random.InitState(4);
            var level = LookingBack(new Vector3(0, 0, -30));
            var z = Zombie(Vector3.zero);
            var defeats = 0;
            z.onTotalDefeat = () => defeats++;
            Host.Step();
            z.Follow(level.Player.transform);
            // One damage out of three: the health bar's fill scales to 2/3 on x, and the agent
            // halts.
            z.ReceiveDamage(1);
            Assert.True(z.agent.isStopped);
            Assert.Equal(2 / 3f, z.healthBar.fill.transform.localScale.x, 3);
            // 0.4 s later the halt has ended.
            Host.Run(0.4f);
            Assert.False(z.agent.isStopped);
            // A calm change still waits its random delay when the death comes.
            z.actionRandomWaitTime = 1;
            z.ObjectState = EnemyAI.State.ExploreArea;
            // 1 + 2 = 3 damage, which kills it.
            z.ReceiveDamage(2);
            Host.Run(0.1f);
            // Dead within 0.1 s, despite the 1 s random wait set above.
            Assert.Equal(EnemyAI.State.TotalAnnihilation, z.ObjectState);
            Assert.Equal(1, defeats);
            Assert.False(z.GetComponent<Collider>().enabled);
            // Layer 2 is Unity's built-in Ignore Raycast layer; the body has also lost its
            // collider.
            Assert.Equal(2, z.gameObject.layer);
            Host.Run(3);
            // Three more seconds: the body is destroyed, and the defeat was still reported only
            // once.
            Assert.Equal(1, defeats);
            Assert.True(z == null);
        }

        [Fact]
        public void ACanRebornZombieRisesAgainAfterItsRebornTime()
        {
            Random.InitState(5);
            LookingBack(new Vector3(0, 0, -30));
            var prefab = Level.ZombiePrefab();
            var ai = prefab.GetComponent<EnemyAI>();
            ai.canReborn = true;
            ai.rebornTime = 5;
            var z = Zombie(Vector3.zero, prefab);
            Host.Step();
            z.ReceiveDamage(3);
            // At 4.5 s it is still dead, with its collider and agent off; by 5.5 s it is back at
            // full health with both on, and 3 s after that it waits.
            Host.Run(4.5f);
            Assert.Equal(0, z.health);
            Assert.False(z.GetComponent<Collider>().enabled || z.agent.enabled);
            Host.Run(1);
            // Unity's null check: the zombie was not destroyed.
            Assert.True(z != null);
            Assert.Equal(z.maxHealth, z.health);
            Assert.True(z.GetComponent<Collider>().enabled && z.agent.enabled);
            Host.Run(3);
            Assert.Equal(EnemyAI.State.Wait, z.ObjectState);
        }

        [Fact]
        public void AStageWaveSpawnsOnItsTimerAndCountsItsDead()
        {
            Random.InitState(6);
            var level = LookingBack(new Vector3(0, 0, -30));
            var wave = Level.Wave("Wave", new Vector3(0, 0, 10), Level.ZombiePrefab(), 3);
            // No refills on kills, so only the spawn timer adds zombies.
            wave.createOnKill = 0;
            var stage = Stage("Stage", Vector3.zero, level.Player.transform.position, 2, wave);
            Host.Step();
            stage.Activate();
            // One zombie within 0.1 s and still one at 2.9 s, two by 3.2 s, then no more after
            // another 6 s, all of them following the player.
            Host.Run(0.1f);
            Assert.Single(wave.zombieList);
            Host.Run(2.8f);
            Assert.Single(wave.zombieList);
            Host.Run(0.3f);
            Assert.Equal(2, wave.zombieList.Count);
            Host.Run(6);
            Assert.Equal(2, wave.zombieList.Count);
            Assert.All(wave.zombieList, z => Assert.Equal(EnemyAI.State.Follow, z.ObjectState));
            // Both are killed at once; a frame later the wave counts 2 dead.
            wave.zombieList.ForEach(z => z.ReceiveDamage(3));
            Host.Run(0.1f);
            Assert.Equal(2, wave.deadZombie);
        }

        [Fact]
        public void EachKillRefillsTheWaveOrTheWaveThatCalledUntilTheStageStopsIt()
        {
            Random.InitState(7);
            var level = LookingBack(new Vector3(0, 0, -30));
            var prefab = Level.ZombiePrefab();
            var wave = Level.Wave("Wave", new Vector3(0, 0, 10), prefab, 1);
            var helper = Level.Wave("Helper", new Vector3(5, 0, 10), prefab, 1);
            // The helper names the main wave as its caller, so the helper's kills refill the main
            // wave.
            helper.WhoCalling = wave;
            helper.myCountOfZombie = true;
            helper.count = 1;
            var stage = Stage("Stage", Vector3.zero, level.Player.transform.position, 1, wave);
            stage.ztwList.Add(helper);
            Host.Step();
            stage.Activate();
            // After 0.5 s the single spawn is out and nothing is queued.
            Host.Run(0.5f);
            Assert.Equal(0, wave.count);
            // Each kill adds 2 to the main wave's count: from 0 to 2 here, then from 2 to 4 for
            // the helper's kill.
            wave.zombieList[0].ReceiveDamage(3);
            Host.Run(0.1f);
            Assert.Equal(2, wave.count);
            helper.zombieList[0].ReceiveDamage(3);
            Host.Run(0.1f);
            Assert.Equal(4, wave.count);
            // Four seconds use up the count: the first zombie plus 4 new ones gives 5 in the list,
            // with the count back at 0.
            Host.Run(4);
            Assert.Equal(5, wave.zombieList.Count);
            Assert.Equal(0, wave.count);
            // After StopAllZombies a kill queues nothing: 5 zombies and a count of 0 remain.
            stage.StopAllZombies(level.Player.gameObject);
            wave.zombieList.Last().ReceiveDamage(3);
            Host.Run(2);
            Assert.Equal(5, wave.zombieList.Count);
            Assert.Equal(0, wave.count);
        }

        [Fact]
        public void ATriggerWaveSpawnsAtItsStartPointEveryTenSecondsAndAGirlIsBornOnce()
        {
            Random.InitState(8);
            var level = LookingBack(new Vector3(0, 0, -30));
            var go = Go("TriggerWave");
            // Inactive until its fields are set, then switched on.
            go.SetActive(false);
            var wave = go.AddComponent<ZombieTriggerWave>();
            wave.ZombiePrefab = Level.ZombiePrefab();
            wave.count = 2;
            wave.activateOnStart = true;
            wave.StartPoints = new List<ZombiePointWay> { Put<ZombiePointWay>("Point", new Vector3(3, 0, 0)) };
            go.SetActive(true);
            var spot = Put<GirlBorn>("GirlSpot", new Vector3(-4, 0, 0));
            spot.timeBorn = 2;
            spot.girlPrefab = Level.ZombiePrefab();
            // After 1 s the first zombie stands exactly on the start point.
            Host.Run(1);
            Assert.Single(wave.zombieList);
            Assert.Equal(new Vector3(3, 0, 0), wave.zombieList[0].transform.position);
            Host.Run(1.5f);
            // The girl spot, with a 2 s birth time, is gone by 2.5 s; it leaves one EnemyAI
            // outside the wave, and that one follows the player.
            Assert.True(spot == null);
            var girl = Object.FindObjectsOfType<EnemyAI>().Single(z => !wave.zombieList.Contains(z));
            Assert.Equal(EnemyAI.State.Follow, girl.ObjectState);
            // A second zombie by 10.5 s, and still two at 20.5 s.
            Host.Run(8);
            Assert.Equal(2, wave.zombieList.Count);
            Host.Run(10);
            Assert.Equal(2, wave.zombieList.Count);
            wave.zombieList[0].ReceiveDamage(100);
            Assert.Equal(0, wave.deadZombie);
        }

        [Fact]
        public void AStageWaitsForItsConditionThenWalksAndHandsOverAtItsEndTrigger()
        {
            Random.InitState(9);
            var level = LookingBack(Vector3.zero);
            var agent = level.Player.GetComponent<NavMeshAgent>();
            var first = Stage("First", Vector3.zero, new Vector3(0, 0, 8));
            var wave = Level.Wave("Wave", new Vector3(0, 0, 30), Level.ZombiePrefab(), 1);
            wave.createOnKill = 0;
            var second = Stage("Second", new Vector3(0, 0, 8), new Vector3(0, 0, 16), 1, wave);
            // The second stage cannot start until every zombie of its wave is dead.
            var killAll = second.gameObject.AddComponent<KillAllCondition>();
            killAll.stageCont = second;
            second.startCondition = killAll;
            first.next = second;
            var end = Go("End", new Vector3(0, 1, 7.5f));
            end.layer = 2;
            // A 4 by 2 by 1 box centred at (0, 1, 7.5) spans z 7 to 8, just before the first stage
            // ends at z 8.
            Level.Box(end, new Vector3(4, 2, 1), true);
            var door = end.AddComponent<NetDoor>();
            door.obst = end.AddComponent<NavMeshObstacle>();
            door.obst.enabled = false;
            var trigger = end.AddComponent<ObjectCollisionTrigger>();
            // The method goes to the first stage and to the end object itself, whose door then
            // turns its obstacle on.
            trigger.triggerObjList.AddRange(new[] { first.gameObject, end });
            trigger.triggerMethod = "StopAllZombies";
            Host.Step();
            first.Activate();
            // Walking into the trigger hands over: within 10 s the second stage is enabled, the
            // first is destroyed and the door's obstacle is on, with the player between z 6 and 8.
            Assert.True(Host.RunUntil(() => second.enabled, 10));
            Assert.True(first == null && door.obst.enabled);
            Assert.InRange(agent.transform.position.z, 6, 8);
            Host.Run(2);
            // Held by kill-all: speed stays 0 while the wave's one zombie lives.
            Assert.Equal(0, agent.speed);
            var z = Assert.Single(wave.zombieList);
            z.ReceiveDamage(3);
            // Killing it opens the condition; within 3 s the player moves toward the second
            // stage's end at z 16.
            Assert.True(Host.RunUntil(() => agent.speed > 0, 3));
            Assert.Equal(new Vector3(0, 0, 16), agent.destination);
        }

        [Fact]
        public void NearAZombieTheStageSpeedsThePlayerUpThenSlowsBackToDefaultSpeed()
        {
            var level = LookingBack(Vector3.zero);
            var agent = level.Player.GetComponent<NavMeshAgent>();
            var stage = Stage("Stage", Vector3.zero, new Vector3(0, 0, 50));
            stage.speedUpTime = 0.5f;
            stage.speedSlowTime = 2;
            // A plain collider tagged Zombie, 1.5 units to the side of the path at z 4, is enough
            // for the stage to react; no EnemyAI is needed.
            Put<BoxCollider>("Zombie", new Vector3(1.5f, 0, 4)).tag = "Zombie";
            Host.Step();
            stage.Activate();
            Host.Run(1);
            Assert.Equal(stage.defaultSpeed, agent.speed);
            // The speed-up reaches super speed within 5 s, with acceleration 4.
            Assert.True(Host.RunUntil(() => agent.speed == stage.superSpeed, 5));
            Assert.Equal(4, agent.acceleration);
            // Super speed holds until 0.2 s before zombieSpeedUpTime and is back to default by 0.2
            // s after it, with acceleration 1; it then stays default for another 3 s.
            Host.Run(stage.zombieSpeedUpTime - 0.2f);
            Assert.Equal(stage.superSpeed, agent.speed);
            Host.Run(0.4f);
            Assert.Equal(stage.defaultSpeed, agent.speed);
            Assert.Equal(1, agent.acceleration);
            Host.Run(3);
            Assert.Equal(stage.defaultSpeed, agent.speed);
        }

        [Fact]
        public void KillAllOpensOnlyOnceEveryWaveHasNoLivingZombieAndNoSpawnLeft()
        {
            Random.InitState(10);
            var level = LookingBack(new Vector3(0, 0, -30));
            var prefab = Level.ZombiePrefab();
            var waves = new[] { Level.Wave("A", new Vector3(-5, 0, 10), prefab, 3), Level.Wave("B", new Vector3(5, 0, 10), prefab, 3) };
            // The stage asks for 4 zombies across its two waves; the test kills two in each.
            var stage = Stage("Stage", Vector3.zero, level.Player.transform.position, 4, waves[0]);
            stage.ztwList.Add(waves[1]);
            foreach (var w in waves) {
                w.createOnKill = 0;
            }
            var killAll = stage.gameObject.AddComponent<KillAllCondition>();
            killAll.stageCont = stage;
            stage.startCondition = killAll;
            Host.Step();
            stage.Activate();
            Host.Run(1);
            waves[0].zombieList[0].ReceiveDamage(3);
            waves[1].zombieList[0].ReceiveDamage(3);
            Host.Run(1);
            // Two dead and more still to spawn: closed.
            Assert.False(killAll.OpenRequest());
            Host.Run(1.5f);
            waves[0].zombieList[1].ReceiveDamage(3);
            Host.Run(1);
            // Three dead: still closed.
            Assert.False(killAll.OpenRequest());
            waves[1].zombieList[1].ReceiveDamage(3);
            Host.Run(1);
            // The fourth kill leaves no living zombie and no spawn left: open.
            Assert.True(killAll.OpenRequest());
        }

        [Fact]
        public void TheBossWalksItsPointsSpawnsZombiesAndDiesAfterItsHitsOpeningBossCondition()
        {
            Random.InitState(11);
            // Fire triggers move their object onto this layer, so the layer must exist first.
            Host.DeclareLayer("Fireable");
            var level = LookingBack(Vector3.zero);
            var condition = new GameObject("BossFight").AddComponent<BossCondition>();
            var stage = Stage("Stage", Vector3.zero, new Vector3(0, 0, 4));
            stage.startCondition = condition;
            // The boss sits at local zero under a holder at z 15, so it starts at world (0, 0,
            // 15).
            var boss = Go("Boss", Vector3.zero, Go("BossHolder", new Vector3(0, 0, 15)).transform);
            var fat = boss.AddComponent<FatBossController>();
            fat._agent = boss.AddComponent<NavMeshAgent>();
            fat._agent.speed = 2;
            fat._animator = boss.AddComponent<Animator>();
            fat.healthBar = Go("Bar", Vector3.zero, Go("BarHolder", Vector3.zero, boss.transform).transform).AddComponent<HealthBar>();
            fat.healthBar.fill = Put<SpriteRenderer>("Fill");
            fat.girlPrefab = Level.ZombiePrefab();
            fat.life = 5;
            // Points at (-4, 0, 15), (4, 0, 15), (4, 0, 20) and (-4, 0, 20): the first two at z
            // 15, the others at z 20.
            fat.points = new[] { -4, 4, 4, -4 }.Select((x, i) => Go("Point", new Vector3(x, 0, i < 2 ? 15 : 20))).ToList();
            var body = Go("BossBody", Vector3.zero, boss.transform);
            body.tag = "Zombie";
            // The body box is 2 by 3 by 2 with its centre 1.5 up, so it spans 0 to 3 in height;
            // hits on it send OnFireBoss to the boss.
            Level.Box(body, new Vector3(2, 3, 2)).center = new Vector3(0, 1.5f, 0);
            var hits = body.AddComponent<ObjectFireTrigger>();
            hits.triggerObjList.Add(boss);
            hits.triggerMethod = "OnFireBoss";
            Host.Step();
            stage.Activate();
            // Within 8 s exactly one EnemyAI exists, and the boss has reached its first point.
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<EnemyAI>().Length == 1, 8));
            Assert.True(Vector3.Distance(boss.transform.position, fat.points[0].transform.position) <= 1);
            Assert.True(Host.RunUntil(() => fat._agent.destination == fat.points[1].transform.position, 8));
            Host.Run(1);
            // Still 5 lives, because the gaze is turned back.
            Assert.Equal(5, fat.life);
            Assert.False(condition.OpenRequest());
            Assert.True(Host.RunUntil(() => {
                // Aims 1 unit up the body, inside its box; the condition opens once the five lives
                // are gone.
                level.Head.transform.LookAt(body.transform.position + Vector3.up);
                return condition.OpenRequest();
            }, 5));
            Assert.Equal(0, fat.life);
            // Once the boss falls, the player walks on.
            Assert.True(Host.RunUntil(() => level.Player.GetComponent<NavMeshAgent>().speed > 0, 3));
        }

        [Fact]
        public void CapturingAPathChoiceMakesItTheNextStageAndEndsTheChoice()
        {
            var level = LookingBack(Vector3.zero);
            var agent = level.Player.GetComponent<NavMeshAgent>();
            var stage = Stage("Fork", Vector3.zero, new Vector3(0, 0, 4));
            var left = Stage("Left", new Vector3(-5, 0, 4), new Vector3(-5, 0, 10));
            var right = Stage("Right", new Vector3(5, 0, 4), new Vector3(5, 0, 10));
            var choice = stage.gameObject.AddComponent<ChooseNextCondition>();
            choice.goals = new List<ViewCapturer> { left.gameObject.AddComponent<ViewCapturer>(), right.gameObject.AddComponent<ViewCapturer>() };
            stage.startCondition = choice;
            Host.Step();
            stage.Activate();
            // Held by the choice: speed 0.
            Host.Run(2);
            Assert.Equal(0, agent.speed);
            // Lowering the right capturer's life captures it: right becomes next and the player
            // moves.
            choice.goals[1].life--;
            Host.Run(2);
            Assert.Same(right, stage.next);
            Assert.True(agent.speed > 0);
            // A later capture of the left path changes nothing.
            choice.goals[0].life--;
            Host.Run(1);
            Assert.Same(right, stage.next);
        }

        [Fact]
        public void EachTriggerKindCallsBackAndSendsItsMethod()
        {
            Host.DeclareLayer("Fireable");
            var level = Level.BuildPlayer(Vector3.zero);
            var got = new List<string>();
            // Built inactive, as in a scene file, so Awake sees the fields set.
            T Trigger<T>(string name, Vector3 at, string method, GameObject receiver, System.Action<T> set = null) where T : ObjectTrigger
            {
                var go = Go(name, at);
                go.SetActive(false);
                Level.Box(go, Vector3.one, true);
                var t = go.AddComponent<T>();
                // Each firing is recorded as the trigger's name, a colon, and the name of the
                // object that set it off.
                t.triggerList.Add(g => got.Add(name + ":" + g.name));
                t.triggerMethod = method;
                t.triggerObjList.Add(receiver);
                set?.Invoke(t);
                go.SetActive(true);
                return t;
            }
            var door = Put<NetDoor>("Door", new Vector3(0, 0, -20));
            door.obst = door.gameObject.AddComponent<NavMeshObstacle>();
            door.obst.enabled = false;
            Trigger<ObjectCollisionTrigger>("Step", new Vector3(0, 0.5f, 3), "StopAllZombies", door.gameObject);
            // Same spot as Step but disabled, so it must never fire.
            Trigger<ObjectCollisionTrigger>("Muted", new Vector3(0, 0.5f, 3), "StopAllZombies", door.gameObject, t => t.enabled = false);
            var wave = Level.Wave("Wave", new Vector3(0, 0, -40), Level.ZombiePrefab(), 1);
            wave.followPlayer = false;
            // The timer sends OnTimerDone to the wave, which then follows the player.
            Trigger<ObjectTimerTrigger>("Timer", new Vector3(0, 0, -30), "OnTimerDone", wave.gameObject, t => t.destroyTime = 2.5f);
            // No receiver; it is tagged Zombie and sits straight ahead of the gaze at head height,
            // so it gets shot.
            var target = Trigger<ObjectFireTrigger>("Target", new Vector3(0, 1.7f, 10), "Hide", null);
            target.tag = "Zombie";
            var eye = Put<ViewAction>("Eye", new Vector3(10, 0.5f, 0));
            // -1 sets every bit, so every layer is seen.
            eye.viewMask = -1;
            eye.fieldOfViewRadius = 5;
            // 3 units from the eye, inside its 5 unit radius.
            Trigger<ObjectViewTrigger>("Sign", new Vector3(10, 0.5f, 3), "OnView", null);
            Host.Run(1.1f);
            // In the first 1.1 s the target is shot by an object named Pistol and moved onto the
            // Fireable layer, and the sign is seen by the eye.
            Assert.Contains("Target:Pistol", got);
            Assert.Equal(LayerMask.NameToLayer("Fireable"), target.gameObject.layer);
            Assert.Contains("Sign:Eye", got);
            // Turns the gaze back and steps into the collision triggers at z 3.
            level.Head.transform.rotation = Quaternion.LookRotation(Vector3.back);
            level.Player.transform.position = new Vector3(0, 0, 3);
            Host.Run(3);
            // Over 3 s, Step fires once for the Player and Muted never fires, and Step's method
            // reaches the door.
            Assert.Equal(1, got.Count(g => g == "Step:Player"));
            Assert.DoesNotContain("Muted:Player", got);
            Assert.True(door.obst.enabled);
            // Two timer callbacks within 4.1 s, each naming the timer's own object, and the wave
            // now follows the player.
            Assert.Equal(2, got.Count(g => g == "Timer:Timer"));
            Assert.True(wave.followPlayer);
        }

        static TaskUI Panel()
        {
            var go = new GameObject("Task");
            var ui = go.AddComponent<TaskUI>();
            // Text goes to a TextMesh on the same object; the restart button starts hidden.
            ui.taskText = go.AddComponent<TextMesh>();
            ui.restartButton = new GameObject("Restart");
            ui.restartButton.SetActive(false);
            return ui;
        }

        [Fact]
        public void TaskUIScoresTheRoundAndStoresItAsTheLastGame()
        {
            var ui = Panel();
            ui.SetStartText();
            Assert.Equal("...", ui.taskText.text);
            ui.zombiesKilled = 4;
            ui.headShots = 2;
            ui.grenadeKills = 1;
            var score = PlayerState.Score;
            // 12.5 s of play is what gets stored as the game's time.
            Host.Run(12.5f);
            ui.SetFinishText();
            // 4 kills, 2 head shots and 1 grenade kill give a total of 7 and a score of 11; the
            // score is saved as the last game and added to the running Score, both in PlayerState
            // and in PlayerPrefs.
            Assert.Contains("Total: 7\n", ui.taskText.text);
            Assert.Equal(7, PlayerPrefs.GetInt("l_kills"));
            Assert.Equal(11, PlayerPrefs.GetInt("l_score"));
            Assert.Equal(12.5f, PlayerPrefs.GetFloat("l_time"), 1);
            Assert.Equal(score + 11, PlayerState.Score);
            Assert.Equal(score + 11, PlayerPrefs.GetInt("Score"));
            // Finishing shows the restart button.
            Assert.True(ui.restartButton.activeSelf);
        }

        [Fact]
        public void TheBestGameIsKeptUntilALaterGameScoresHigher()
        {
            foreach (var kills in new[] { 5, 2, 8 }) {
                // Host.Reset runs between finishing a game and building the next panel, and the
                // asserts expect the stored last and best games to show on the new panel.
                Host.Reset();
                var ui = Panel();
                ui.zombiesKilled = kills;
                ui.SetFinishText();
                Host.Reset();
                ui = Panel();
                ui.SetStartText();
                // With only kills set, the score equals the kills; the best is 5, stays 5 when 2
                // is scored, then becomes 8.
                var best = kills == 2 ? 5 : kills;
                Assert.Contains("Last game.\nKilled: " + kills + "\nScore:" + kills, ui.taskText.text);
                Assert.Contains("Best game.\nKilled: " + best + "\nScore:" + best, ui.taskText.text);
            }
        }
    }
}
