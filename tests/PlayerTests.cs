/*
 * Tests the player rig that Level.BuildPlayer puts at the origin: its health, gaze shooting, ammo
 * and HUD, the gun cabinet, and objects that react to being shot. Each test adds scene objects and
 * turns level.Head toward them with LookAt. It then advances simulated time with Host.Step,
 * Host.Run or Host.RunUntil and checks health, HUD text and fills, the current weapon and which
 * objects are active. xUnit makes a new class instance for every test, so the constructor gives
 * each test its own player, head, weapon and HUD. Timing checks usually sample just before and
 * just after the expected moment, such as 4.9 s and then 5.1 s.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Jobs 1-4 and 9: the player's health, gaze shooting, ammo and HUD, the gun cabinet, shot objects.
    public class PlayerTests : SceneTest
    {
        /// <summary>
        /// Holds the player, its head, the default weapon and the HUD that the tests and helpers
        /// read.
        /// </summary>
        readonly Level level;

        public PlayerTests()
        {
            // Built at the origin, so objects placed at z = 5 and height 1.7 lie straight ahead of
            // the head.
            level = Level.BuildPlayer(Vector3.zero);
        }

        // An inactive object with a unit box collider: add scripts, set their fields, then activate.
        static GameObject Thing(string name, Vector3 at, string tag = "Zombie")
        {
            var go = new GameObject(name);
            // Unity runs Awake and OnEnable for components added to an active object at once, so
            // deactivating first lets callers set fields before those run.
            go.SetActive(false);
            // Tests pass "Untagged" for objects that should draw no fire; the teleport test
            // instead adds that tag to the head's interestedFireTags.
            go.tag = tag;
            go.transform.position = at;
            Level.Box(go, Vector3.one);
            return go;
        }

        /// <summary>
        /// Puts a DefaultObject with the given maxHealth 5 units ahead at height 1.7 and aims the
        /// head at it, so the next step starts firing; tests count hits through its health.
        /// </summary>
        DefaultObject LookAtDummy(float health = 100)
        {
            var dummy = Thing("Dummy", new Vector3(0, 1.7f, 5)).AddComponent<DefaultObject>();
            dummy.maxHealth = health;
            dummy.gameObject.SetActive(true);
            // Aiming comes after activation, so the dummy's collider is live when the gaze first
            // looks.
            level.Head.transform.LookAt(dummy.transform.position);
            return dummy;
        }

        /// <summary>
        /// Adds a Rifle-type weapon to the given level's holder; its 30-round clip shows as 30/30
        /// on the HUD, which tells it apart from the default 10-round weapon.
        /// </summary>
        SimpleWeapon AddRifle(Level to)
        {
            var rifle = Level.AddWeapon(to.Player.weaponHolder, "Rifle", WeaponType.Rifle);
            rifle.Stats.ClipSize = 30;
            return rifle;
        }

        [Fact]
        public void HitsTakeHealthWithBloodAndHudAndHealthRegenerates()
        {
            // Assigned before the first Host.Step so the player starts with an overlay whose alpha
            // the hits can raise.
            level.Player.bloodImage = new GameObject("Blood").AddComponent<Image>();
            Host.Step();
            // Each null-source hit takes one of the 10 health points: three hits give 10 - 3 = 7,
            // shown as "7/10", with the blood alpha at 0.3.
            level.Player.Hit(null);
            level.Player.Hit(null);
            level.Player.Hit(null);
            Assert.Equal(7, level.Player.Health);
            Assert.Equal("7/10", level.Hud.HealthText.text);
            Assert.Equal(0.3f, level.Player.bloodImage.color.a, 3);
            // At 4.9 s health is still 7 but the fill already reads 0.71, just above the 0.7 of
            // 7/10; by 5.1 s it is 8, and 5 s more give 9.
            Host.Run(4.9f);
            Assert.Equal(0.71f, level.Hud.HealthFill.fillAmount, 2);
            Assert.Equal(7, level.Player.Health);
            Host.Run(0.2f);
            Assert.Equal(8, level.Player.Health);
            Host.Run(5f);
            Assert.Equal(9, level.Player.Health);
        }

        [Fact]
        public void DeathTurnsTheBodyLooseAndLoadsTheHideoutFiveSecondsLater()
        {
            Host.Step();
            // Ten hits use up all 10 points.
            for (int i = 0; i < 10; i++) level.Player.Hit(null);
            Assert.True(level.Player.IsDead);
            // A dead body has a non-kinematic rigidbody and a disabled NavMeshAgent, so physics
            // moves it instead of navigation.
            Assert.False(level.Player.GetComponent<Rigidbody>().isKinematic);
            Assert.False(level.Player.GetComponent<NavMeshAgent>().enabled);
            // The scene name is unchanged at 4.9 s, and at 5.1 s the Hideout level has loaded.
            Host.Run(4.9f);
            Assert.Equal("", Application.loadedLevelName);
            Host.Run(0.2f);
            Assert.Equal(Loader.Hideout, Application.loadedLevelName);
        }

        [Fact]
        public void LookingAtAZombieShootsItDeadWithARedLaser()
        {
            // The head needs a line renderer with a Laser material, whose _EmisColor the test
            // later expects to be red while a zombie is targeted.
            level.Head.laserRender = level.Head.gameObject.AddComponent<LineRenderer>();
            level.Head.laserRender.sharedMaterial = new Material(Shader.Find("Laser"));
            // Spawns a zombie from the shared prefab 8 units ahead.
            var zombie = ((GameObject)Object.Instantiate(Level.ZombiePrefab(), new Vector3(0, 0, 8), Quaternion.identity)).GetComponent<EnemyAI>();
            Host.Step();
            level.LookAtNearestZombie();
            Host.Step();
            Assert.Equal(Color.red, level.Head.laserRender.sharedMaterial.GetColor("_EmisColor"));
            Assert.True(level.Weapon.View.psList[0].isPlaying);
            // LookAtNearestZombie runs inside the condition so the aim follows the zombie for up
            // to 3 s; the later "7/10" shows the kill took three shots of the 10-round clip.
            Assert.True(Host.RunUntil(() => { level.LookAtNearestZombie(); return zombie.health <= 0; }, 3));
            Assert.Equal("7/10", level.Hud.AmmoText.text);
        }

        [Fact]
        public void AViewTaggedObjectGetsOnViewAndNoShot()
        {
            // Adding the Sign tag to interestedViewTags makes the gaze notify the object's
            // ObjectViewTrigger listeners, which receive the head's GameObject.
            level.Head.interestedViewTags.Add("Sign");
            var sign = Thing("Sign", new Vector3(0, 1.7f, 5), "Sign");
            var seen = new List<GameObject>();
            // The list's Add method serves as the listener, so seen records each object passed in.
            sign.AddComponent<ObjectViewTrigger>().triggerList.Add(seen.Add);
            sign.SetActive(true);
            level.Head.transform.LookAt(sign.transform.position);
            Host.Run(0.5f);
            Assert.Equal(level.Head.gameObject, seen[0]);
            // "10/10" proves that looking at a view-tagged object fires no shot.
            Assert.Equal("10/10", level.Hud.AmmoText.text);
        }

        [Fact]
        public void NoSecondShotBeforeTheFireInterval()
        {
            var dummy = LookAtDummy();
            // The first step fires once: one round used, leaving "9/10".
            Host.Step();
            Assert.Equal("9/10", level.Hud.AmmoText.text);
            // At 0.2 s only that first 1-damage hit has landed (99); by 0.3 s a second has (98,
            // "8/10"), so the fire interval ends between 0.2 and 0.3 s.
            Host.Run(0.2f);
            Assert.Equal(99, dummy.health);
            Host.Run(0.1f);
            Assert.Equal(98, dummy.health);
            Assert.Equal("8/10", level.Hud.AmmoText.text);
        }

        [Fact]
        public void AnEmptyClipReloadsAndRefillsAfterItsTimeWithTheHudFollowing()
        {
            // Clip of 2, a 1 s reload and a 0.6 s interval, so two shots empty the clip within the
            // first second.
            level.Weapon.Stats.ClipSize = 2;
            level.Weapon.Stats.ReloadTime = 1;
            level.Weapon.Stats.FireInterval = 0.6f;
            var dummy = LookAtDummy();
            Host.Step();
            Assert.Equal("1/2", level.Hud.AmmoText.text);
            Host.Run(0.55f);
            // Midway through the interval, at 0.55 s after the first shot, the ammo fill is
            // expected at about 0.51.
            Assert.Equal(0.51f, level.Hud.AmmoFill.fillAmount, 2);
            // The second shot empties the clip, and the text switches to "R" for the reload.
            Assert.True(Host.RunUntil(() => level.Hud.AmmoText.text == "R", 1));
            // Sampled when "R" first shows, so the reload's length can be checked against
            // ReloadTime = 1 to within 0.05 s.
            float reloadStart = Time.time;
            Assert.Equal(98, dummy.health);
            Host.Run(0.45f);
            // Early in the reload the fill is near empty.
            Assert.True(level.Hud.AmmoFill.fillAmount < 0.1f);
            // Health staying at 98 shows no shot landed during the reload; the fill is almost full
            // again when "2/2" returns.
            Assert.True(Host.RunUntil(() => level.Hud.AmmoText.text == "2/2", 2));
            Assert.InRange(Time.time - reloadStart, 0.95f, 1.05f);
            Assert.Equal(98, dummy.health);
            Assert.True(level.Hud.AmmoFill.fillAmount > 0.9f);
        }

        [Fact]
        public void LookingAtACabinetSwitchArmsThePlayerWithThatGunForTheNextLevelToo()
        {
            var rifle = AddRifle(level);
            var cabinet = new GameObject("Cabinet").AddComponent<GunCabinet>();
            cabinet.pickWeaponAudio = cabinet.gameObject.AddComponent<AudioSource>();
            // Two cabinet switches at x = -2 and x = 2, both 5 units ahead at height 1.7.
            var pistolSwitch = Switch(cabinet, WeaponType.Pistol, -2);
            var rifleSwitch = Switch(cabinet, WeaponType.Rifle, 2);
            Host.Step();
            // Before any switch is chosen, the player holds the level's default weapon.
            Assert.Same(level.Weapon, level.Player.currentWeapon);

            level.Head.transform.LookAt(pistolSwitch.transform.position);
            // Gazing at the pistol switch must turn its SightToggle Active within 2 s.
            Assert.True(Host.RunUntil(() => pistolSwitch.GetComponent<SightToggle>().Active, 2));

            // A second switch turns the first off.
            level.Head.transform.LookAt(rifleSwitch.transform.position);
            // Half a second on the rifle switch is not yet enough, and the weapon is unchanged.
            Host.Run(0.5f);
            Assert.Same(level.Weapon, level.Player.currentWeapon);
            // Once GameConfig records the rifle, the pistol switch is off, the player holds the
            // rifle, the old weapon is hidden, the pick sound plays and the HUD shows the rifle's
            // clip.
            Assert.True(Host.RunUntil(() => GameConfig.CurrentWeapon == WeaponType.Rifle, 2));
            Assert.False(pistolSwitch.GetComponent<SightToggle>().Active);
            Assert.Same(rifle, level.Player.currentWeapon);
            Assert.False(level.Weapon.gameObject.activeSelf);
            Assert.True(cabinet.pickWeaponAudio.isPlaying);
            Assert.Equal("30/30", level.Hud.AmmoText.text);

            Level next = null;
            // LoadLevel makes the host call this loader, which builds the next level's player and
            // gives it a rifle of its own.
            Host.LevelLoader = name => { next = Level.BuildPlayer(Vector3.zero); AddRifle(next); };
            Application.LoadLevel("Level2");
            Host.Run(0.1f);
            // The new player is expected to start with the rifle chosen in the previous level.
            Assert.Equal(WeaponType.Rifle, next.Player.currentWeapon.Type);
        }

        // A cabinet switch as WeaponToggle sets it up; its animator table stands in for the controller.
        static GameObject Switch(GunCabinet cabinet, WeaponType type, float x)
        {
            // Untagged so the gaze does not shoot it; x places it left or right of centre.
            var go = Thing(type + "Switch", new Vector3(x, 1.7f, 5), "Untagged");
            go.layer = Host.DeclareLayer("Switches");
            var animator = go.AddComponent<Animator>();
            // Idle goes to Fill when Focus is set, and Fill goes to On after 1 s; the On state
            // carries Active.
            animator.AddState("Idle");
            animator.AddState("Fill");
            animator.AddState("On", "Active");
            animator.AddTransition("Idle", "Fill", "Focus");
            animator.AddTransition("Fill", "On", 1f);
            // Added after the animator, and its fields are set before activation, so the toggle
            // finds its cabinet and weapon type when enabled.
            var toggle = go.AddComponent<WeaponToggle>();
            toggle.GunCabinet = cabinet;
            toggle.WeaponType = type;
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void AShotCrateDropsItsItemAndAShotBarrelBurnsThenTurnsDamaged()
        {
            // The Medkit prefab gets a Rigidbody so the dropped copy can fall.
            var item = Host.Prefab("Medkit");
            item.AddComponent<Rigidbody>();
            var crate = Thing("Crate", new Vector3(-1, 1.7f, 5)).AddComponent<ContainerObject>();
            crate.maxHealth = 1;
            // A chance of 1 makes the drop certain; the Medkit is the only candidate, and
            // nothingItems is empty.
            crate.getItemChance = 1;
            crate.itemsCanGet = new List<GameObject> { item };
            crate.nothingItems = new List<GameObject>();
            crate.gameObject.SetActive(true);
            // The barrel sits at x = 1, mirroring the crate at x = -1, so each needs its own aim.
            var barrel = Thing("Barrel", new Vector3(1, 1.7f, 5)).AddComponent<ExplosingBarrel>();
            barrel.maxHealth = 1;
            barrel.explosionTime = 2;
            barrel.defaultState = new GameObject("Whole");
            barrel.damagedState = new GameObject("Burnt");
            barrel.fireObject = new GameObject("Fire");
            // Only the whole state starts visible; the test then watches fire and then the burnt
            // state take over.
            barrel.damagedState.SetActive(false);
            barrel.fireObject.SetActive(false);
            barrel.gameObject.SetActive(true);

            level.Head.transform.LookAt(crate.transform.position);
            // One shot kills the 1-health crate, and a Medkit(Clone) exists in the same step.
            Host.Step();
            Assert.NotNull(GameObject.Find("Medkit(Clone)"));
            level.Head.transform.LookAt(barrel.transform.position);
            // Within 0.3 s the shot barrel shows its fire and turns its collider off.
            Host.Run(0.3f);
            Assert.True(barrel.fireObject.activeSelf);
            Assert.False(barrel.GetComponent<Collider>().enabled);
            // After the 2 s explosionTime the burnt state replaces the whole one and the fire goes
            // out.
            Host.Run(2f);
            Assert.True(barrel.damagedState.activeSelf);
            Assert.False(barrel.defaultState.activeSelf);
            Assert.False(barrel.fireObject.activeSelf);

            // A blast with no weapon item of its own sets a barrel off too.
            var blasted = Thing("Barrel2", new Vector3(3, 0, 5)).AddComponent<ExplosingBarrel>();
            blasted.fireObject = new GameObject("Fire2");
            blasted.gameObject.SetActive(true);
            // OnFireTrigger is called directly with an object carrying Explosion, and the barrel's
            // collider must switch off at once.
            blasted.OnFireTrigger(new GameObject("Blast").AddComponent<Explosion>().gameObject);
            Assert.False(blasted.GetComponent<Collider>().enabled);
        }

        [Fact]
        public void WalkingIntoAFireTriggerLightsTheFireBarrelUntilItsTimeThenItReloads()
        {
            var go = Thing("FireBarrel", new Vector3(0, 1, 2), "Untagged");
            // A trigger collider, so the player walks through it rather than being blocked.
            go.GetComponent<BoxCollider>().isTrigger = true;
            var barrel = go.AddComponent<Barrel>();
            barrel.fire = go.AddComponent<ParticleSystem>();
            barrel.viewTrigger = go.AddComponent<ObjectViewTrigger>();
            barrel.bar = new GameObject("Bar").AddComponent<HealthBar>();
            barrel.bar.transform.SetParent(go.transform, false);
            barrel.bar.fill = new GameObject("Fill").AddComponent<SpriteRenderer>();
            // Both 2 s, so burning and reloading take equal spans.
            barrel.fireTime = barrel.reloadTime = 2;
            var trigger = go.AddComponent<ObjectCollisionTrigger>();
            trigger.triggerObjList.Add(go);
            // The collision trigger calls OnFireTrigger on the barrel's own object when something
            // enters it.
            trigger.triggerMethod = "OnFireTrigger";
            go.SetActive(true);
            // Walking to z = 2 carries the player into the trigger, which must light the fire
            // within 3 s.
            level.Player.NavAgent.SetDestination(new Vector3(0, 0, 2));
            Assert.True(Host.RunUntil(() => barrel.fire.isPlaying, 3));
            Assert.True(barrel.viewTrigger.enabled);
            // After the 2 s fireTime the fire stops, but the barrel and its bar stay active.
            Host.Run(2.1f);
            Assert.False(barrel.fire.isPlaying);
            Assert.True(go.activeSelf && barrel.bar.gameObject.activeSelf);
            // A trigger just after burning ends does nothing while the barrel reloads.
            barrel.OnFireTrigger(level.Player.gameObject);
            Assert.False(barrel.fire.isPlaying);
            Host.Run(2f);
            // After the 2 s reloadTime the same call lights it again.
            barrel.OnFireTrigger(level.Player.gameObject);
            Assert.True(barrel.fire.isPlaying);
            Host.Run(1f);
            Assert.True(go.activeSelf && barrel.bar.gameObject.activeSelf);
        }

        [Fact]
        public void ABearTrapBitesThePlayerOnceAndShotTrapsCloseOrFall()
        {
            var bear = Thing("BearTrap", new Vector3(0, 0.5f, 2), "Untagged").AddComponent<Trap>();
            bear.bearTrapOpen = new GameObject("Open");
            bear.bearTrapClosed = new GameObject("Closed");
            bear.gameObject.SetActive(true);
            // The walk to z = 4 crosses the trap at z = 2.
            level.Player.NavAgent.SetDestination(new Vector3(0, 0, 4));
            Host.Run(4f);
            // One bite only: 10 - 1 = 9 after 4 s, and the trap shows its closed model.
            Assert.Equal(9, level.Player.Health);
            Assert.True(bear.bearTrapClosed.activeSelf);
            Assert.False(bear.bearTrapOpen.activeSelf);

            // Shot traps sit 9 units ahead at height 1.7, on either side of the centre line.
            var shotBear = Thing("ShotBearTrap", new Vector3(-1, 1.7f, 9)).AddComponent<Trap>();
            shotBear.maxHealth = 1;
            shotBear.bearTrapOpen = new GameObject("Open2");
            shotBear.bearTrapClosed = new GameObject("Closed2");
            shotBear.gameObject.SetActive(true);
            var net = Thing("Net", new Vector3(1, 1.7f, 9)).AddComponent<NetTrap>();
            net.maxHealth = 3;
            // The emitter is playing from the start, so the test can see defeat stop it.
            net.listEmitters = new List<ParticleSystem> { net.gameObject.AddComponent<ParticleSystem>() };
            net.listEmitters[0].Play();
            net.gameObject.SetActive(true);
            level.Head.transform.LookAt(shotBear.transform.position);
            // One shot closes the 1-health bear trap and turns off its collider.
            Host.Step();
            Assert.True(shotBear.bearTrapClosed.activeSelf);
            Assert.False(shotBear.GetComponent<Collider>().enabled);
            level.Head.transform.LookAt(net.transform.position);
            // Each shot takes one point: 3 → 2 → 1, with the emitter still playing.
            Assert.True(Host.RunUntil(() => net.health < 3, 1));
            Assert.Equal(2, net.health);
            Assert.True(Host.RunUntil(() => net.health < 2, 1));
            Assert.Equal(1, net.health);
            Assert.True(net.listEmitters[0].isPlaying);
            // The third shot defeats the net: the warning is logged exactly once, the emitter
            // stops and canDamagePlayer is cleared.
            Host.Run(0.5f);
            Assert.Single(Host.Logs, "Warning: NetTrap OnDefeat");
            Assert.False(net.listEmitters[0].isPlaying);
            Assert.False(net.canDamagePlayer);
        }

        [Fact]
        public void HitPartsPassDamageOnAndAHeadShotKillsTheZombie()
        {
            var zombie = ((GameObject)Object.Instantiate(Level.ZombiePrefab(), new Vector3(0, 0, 8), Quaternion.identity)).GetComponent<EnemyAI>();
            var arm = Thing("Arm", Vector3.zero);
            arm.transform.SetParent(zombie.transform, false);
            // Local offsets put the arm left and the head right of the zombie's centre, 1 unit
            // toward the player, so each is aimed at separately.
            arm.transform.localPosition = new Vector3(-0.6f, 1.7f, -1);
            var part = arm.AddComponent<HitPart>();
            part.root = zombie;
            // The part has 2 health of its own and passes hits on to its root zombie.
            part.health = 2;
            part.helmet = new GameObject("Helmet");
            part.helmet.transform.SetParent(arm.transform, false);
            var helmet = part.helmet;
            arm.SetActive(true);
            var head = Thing("Head", Vector3.zero);
            head.transform.SetParent(zombie.transform, false);
            head.transform.localPosition = new Vector3(0.6f, 1.7f, -1);
            head.AddComponent<HeadShotObject>().target = zombie;
            head.SetActive(true);
            // The first shot on the arm leaves the zombie at 3, and the helmet is knocked loose:
            // it is unparented and given a Rigidbody.
            level.Head.transform.LookAt(arm.transform.position);
            Host.Step();
            Assert.Equal(3, zombie.health);
            Assert.Null(helmet.transform.parent);
            Assert.NotNull(helmet.GetComponent<Rigidbody>());
            // The next arm shot brings the zombie to 2.
            Host.Run(0.3f);
            Assert.Equal(2, zombie.health);
            // A shot on the head object drops it straight to 0.
            level.Head.transform.LookAt(head.transform.position);
            Host.Run(0.3f);
            Assert.Equal(0, zombie.health);
        }

        [Fact]
        public void AShotTeleportMovesThePlayerThereOnce()
        {
            var teleport = Thing("Teleport", new Vector3(0, 1.7f, 5), "Untagged");
            teleport.AddComponent<Teleport>();
            teleport.SetActive(true);
            // Untagged is added to the fire tags so the gaze shoots the teleport.
            level.Head.interestedFireTags.Add("Untagged");
            level.Head.transform.LookAt(teleport.transform.position);
            // Within 0.1 s the player stands at the teleport's position, and the teleport has been
            // destroyed, which Unity's overloaded == reports as null.
            Host.Run(0.1f);
            Assert.Equal(new Vector3(0, 1.7f, 5), level.Player.transform.position);
            Assert.True(teleport == null);
        }

        [Fact]
        public void TimedScriptsDamageAndRemoveOnTime()
        {
            var crate = Thing("Crate", new Vector3(5, 0, 0), "Untagged");
            var obj = crate.AddComponent<DefaultObject>();
            obj.maxHealth = 10;
            obj.animator = crate.AddComponent<Animator>();
            var auto = crate.AddComponent<AutoDamage>();
            auto.damage = 1;
            auto.duration = 2;
            // Frequency 2 acts as two ticks per second: 1.01 s gives two ticks (10 → 8), and the 2
            // s duration caps it at four (6).
            auto.frequency = 2;
            crate.SetActive(true);
            Host.Run(1.01f);
            Assert.Equal(8, obj.health);
            Host.Run(2f);
            Assert.Equal(6, obj.health);
            // Once its duration ends, the AutoDamage component has removed itself.
            Assert.Null(crate.GetComponent<AutoDamage>());
            // Another 6 damage takes health to 0; the object is gone between 2.9 and 3.1 s later.
            obj.ReceiveDamage(6);
            Host.Run(2.9f);
            Assert.False(crate == null);
            Host.Run(0.2f);
            Assert.True(crate == null);

            var timed = new GameObject("Timed");
            timed.SetActive(false);
            var timer = timed.AddComponent<ObjectTimerTrigger>();
            // Starts disabled on an inactive object, so nothing counts until ActivateTimer is
            // sent.
            timer.enabled = false;
            timer.triggerObjList.Add(timed);
            timer.triggerMethod = "OnTimerDone";
            // DestroyThis is linked to the timer, which calls OnTimerDone on this same object.
            timed.AddComponent<DestroyThis>().ott = timer;
            timed.SetActive(true);
            // Two idle seconds leave the object alive; after ActivateTimer it is gone within 1.1
            // s.
            Host.Run(2f);
            Assert.False(timed == null);
            timed.SendMessage("ActivateTimer", timed);
            Host.Run(1.1f);
            Assert.True(timed == null);
        }
    }
}
