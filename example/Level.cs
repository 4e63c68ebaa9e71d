// The host's part of one level: what the level's scene file would hold, built in code from the
// project's classes, and the headset that turns the player's head.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Holds references to the objects one level is built from, so the host loop and the headset
    /// can reach them; the static builders make those objects, and BuildPlayer and Build fill these
    /// fields.
    /// </summary>
    public class Level
    {
        public PlayerHero Player;
        public FireColliderSystem Head;
        public HUDManager Hud;
        public SimpleWeapon Weapon;
        public StageController First, Second;
        public StageTriggerWave FirstWave, SecondWave;
        public KillAllCondition KillAll;

        /// <summary>
        /// Returns the new collider so callers can adjust it further: ZombiePrefab sets its center
        /// to (0, 1, 0), so a box 2 high spans from the feet at 0 up to 2.
        /// </summary>
        public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        // The player rig: body with agent, rigidbody and collider, HUD, weapon holder, gaze head.
        public static Level BuildPlayer(Vector3 at)
        {
            var level = new Level();
            var body = new GameObject("Player");
            // The body stays inactive while its components are added. Unity then holds back their
            // Awake and OnEnable until SetActive(true) at the end, when fields such as
            // weaponHolder are already set.
            body.SetActive(false);
            body.tag = "Player";
            body.transform.position = at;
            var agent = body.AddComponent<NavMeshAgent>();
            agent.speed = 1;
            // A Unity trigger only reports contacts when at least one side has a rigidbody. Making
            // it kinematic leaves the movement to the NavMeshAgent and not to physics.
            body.AddComponent<Rigidbody>().isKinematic = true;
            Box(body, new Vector3(1, 2, 1), true);

            var hud = new GameObject("HUD");
            hud.transform.SetParent(body.transform, false);
            level.Hud = hud.AddComponent<HUDManager>();
            level.Hud.AmmoText = hud.AddComponent<Text>();
            level.Hud.AmmoFill = new GameObject("AmmoFill").AddComponent<Image>();
            level.Hud.AmmoFill.transform.SetParent(hud.transform, false);
            level.Hud.HealthFill = new GameObject("HealthFill").AddComponent<Image>();
            level.Hud.HealthFill.transform.SetParent(hud.transform, false);
            level.Hud.HealthText = level.Hud.HealthFill.gameObject.AddComponent<Text>();

            var holder = new GameObject("WeaponHolder");
            holder.transform.SetParent(body.transform, false);
            var weaponHolder = holder.AddComponent<WeaponHolder>();
            // The pistol is kept on the level so that Program can subscribe to its ammo events.
            level.Weapon = AddWeapon(weaponHolder, "Pistol", WeaponType.Pistol);

            var head = new GameObject("Head");
            head.transform.SetParent(body.transform, false);
            // Puts the head 1.7 above the body's origin; LookAtNearestZombie aims from this point.
            head.transform.localPosition = new Vector3(0, 1.7f, 0);
            level.Head = head.AddComponent<FireColliderSystem>();
            // Physics.DefaultRaycastLayers leaves out Unity's Ignore Raycast layer (layer 2). The
            // end triggers sit on that layer, so neither the gaze nor the shots stop on them.
            level.Head.RaycastLayermask = Physics.DefaultRaycastLayers;
            level.Head.ShootingLayerMask = Physics.DefaultRaycastLayers;
            // Matches the tag that ZombiePrefab gives every zombie.
            level.Head.interestedFireTags.Add("Zombie");
            level.Head.crosshairGo = new GameObject("Crosshair");
            level.Head.crosshairGo.transform.SetParent(head.transform, false);

            level.Player = body.AddComponent<PlayerHero>();
            level.Player.StandaloneDebug = true;
            level.Player.weaponHolder = weaponHolder;
            body.SetActive(true);
            // This runs after activation, so the stages receive the agent of a fully set-up
            // player.
            StageController.SetPlayerAgent(agent);
            return level;
        }

        // A gun in the holder, with its muzzle particles.
        public static SimpleWeapon AddWeapon(WeaponHolder holder, string name, WeaponType type)
        {
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform, false);
            var weapon = go.AddComponent<SimpleWeapon>();
            weapon.Type = type;
            // TryFire plays every ParticleSystem in psList, so this one flashes on each shot.
            weapon.View.psList.Add(go.AddComponent<ParticleSystem>());
            holder.weapons.Add(weapon);
            return weapon;
        }

        // A zombie prefab: EnemyAI with its agent, collider, animator and health bar.
        public static GameObject ZombiePrefab()
        {
            var zombie = Host.Prefab("Zombie");
            zombie.tag = "Zombie";
            Box(zombie, new Vector3(1, 2, 1)).center = new Vector3(0, 1, 0);
            var agent = zombie.AddComponent<NavMeshAgent>();
            // The inner call runs first: BarHolder is made under the zombie and passed as the
            // parent of HealthBar. Fill is built under the bar the same way.
            var bar = Host.Prefab("HealthBar", Host.Prefab("BarHolder", zombie));
            var fill = Host.Prefab("Fill", bar);
            var healthBar = bar.AddComponent<HealthBar>();
            healthBar.fill = fill.AddComponent<SpriteRenderer>();
            var ai = zombie.AddComponent<EnemyAI>();
            ai.agent = agent;
            ai.healthBar = healthBar;
            ai.activeInStart = true;
            ai.animator = zombie.AddComponent<Animator>();
            ai.interestList = new List<ObjectOfInterest.Type>();
            return zombie;
        }

        /// <summary>
        /// The waves array is copied into a new list. With no waves, as for Stage3, ztwList is
        /// empty but not null.
        /// </summary>
        public static StageController Stage(string name, Vector3 at, Vector3 destination, params StageTriggerWave[] waves)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            var dest = new GameObject(name + "Destination");
            dest.transform.position = destination;
            var stage = go.AddComponent<StageController>();
            stage.destination = dest.transform;
            stage.ztwList = new List<StageTriggerWave>(waves);
            return stage;
        }

        public static StageTriggerWave Wave(string name, Vector3 at, GameObject prefab, float spawnTime)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            var wave = go.AddComponent<StageTriggerWave>();
            wave.ZombiePrefab = prefab;
            // The only start point is the wave's own object, so zombies start from the wave's
            // position.
            wave.StartPoints = new List<ZombiePointWay> { go.AddComponent<ZombiePointWay>() };
            wave.zombiMas = new Vector2(30, 70);
            wave.minTime = wave.maxTime = spawnTime;
            wave.zombieSpeed = 1.5f;
            return wave;
        }

        // The route: three stages. The first walks to its end trigger while its wave spawns and
        // refills on kills; the trigger stops that wave and hands over to the second, whose kill-all
        // holds the player until its own wave (no refill on kills) is cleared. Then the player walks
        // to the second end trigger, which hands over to the last stage: it loads the next level.
        public static Level Build()
        {
            // The layout along z is: the player at 0, Wave1 at 14 past Stage1's end at 12, and
            // Wave2 at 26 past Stage2's end at 24. Stage3 both starts and ends at 24.
            var level = BuildPlayer(Vector3.zero);
            var prefab = ZombiePrefab();
            level.FirstWave = Wave("Wave1", new Vector3(0, 0, 14), prefab, 3);
            level.SecondWave = Wave("Wave2", new Vector3(0, 0, 26), prefab, 3);
            level.SecondWave.createOnKill = 0;
            level.First = Stage("Stage1", Vector3.zero, new Vector3(0, 0, 12), level.FirstWave);
            // The first stage creates 3 zombies and the second stage creates 2.
            level.First.zombiesToCreate = 3;
            level.Second = Stage("Stage2", new Vector3(0, 0, 12), new Vector3(0, 0, 24), level.SecondWave);
            level.Second.zombiesToCreate = 2;
            level.First.next = level.Second;
            // KillAll lives on Stage2's object and points back at it, and it is also Stage2's
            // start condition. Both links are needed.
            level.KillAll = level.Second.gameObject.AddComponent<KillAllCondition>();
            level.KillAll.stageCont = level.Second;
            level.Second.startCondition = level.KillAll;
            level.Second.next = Stage("Stage3", new Vector3(0, 0, 24), new Vector3(0, 0, 24));
            level.Second.next.loadLevel = "Level2";
            // Only the first two stages get end triggers, because Stage3 has no route left to
            // walk.
            EndTrigger(level.First);
            EndTrigger(level.Second);
            return level;
        }

        // A trigger at the stage's destination that hands over to its next stage.
        static void EndTrigger(StageController stage)
        {
            // Example: Stage1's destination is (0, 0, 12), so the trigger sits at (0, 1, 12). It
            // is 4 wide, spans y 0 to 2 and z 11.5 to 12.5, and the player's path runs through it.
            var end = new GameObject(stage.name + "End");
            end.transform.position = stage.destination.position + Vector3.up;
            end.layer = 2;
            Box(end, new Vector3(4, 2, 1), true);
            var trigger = end.AddComponent<ObjectCollisionTrigger>();
            trigger.triggerObjList.Add(stage.gameObject);
            // The method is given by name as a string, so renaming the target method is not caught
            // at compile time.
            trigger.triggerMethod = "StopAllZombies";
        }

        // The headset: the player looks at the nearest living zombie.
        public void LookAtNearestZombie()
        {
            // A linear scan over every EnemyAI that skips any with health at or below 0. A zombie
            // replaces the current pick only when it is strictly closer, so on a tie the first one
            // found stays. Example: living zombies 5 and 3 away give the one at 3. With none
            // alive, the head keeps its last rotation.
            EnemyAI nearest = null;
            foreach (var z in Object.FindObjectsOfType<EnemyAI>()) {
                if (z.health > 0 && (nearest == null ||
                    Vector3.Distance(z.transform.position, Head.transform.position) <
                    Vector3.Distance(nearest.transform.position, Head.transform.position))) {
                    nearest = z;
                }
            }
            if (nearest != null) {
                // Aims one unit above the zombie's origin, at the center of its box collider, so
                // the gaze ray meets the box.
                Head.transform.LookAt(nearest.transform.position + Vector3.up);
            }
        }
    }
}
