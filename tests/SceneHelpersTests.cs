/*
 * Tests smaller scene scripts: bars and HUD widgets, objects that follow the camera, timed effect
 * sequences, and test-scene scripts driven by input and contact. Each test builds objects with the
 * Put and Go helpers, fills in their fields and advances time through Host. It then checks
 * transforms, which objects are active, mesh sizes and logged lines.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static EffectOnOffController;
using static Tests.LevelTests;

namespace Tests
{
    public class SceneHelpersTests : SceneTest
    {
        [Fact]
        public void BarsIconsAndTheRadialImageShowTheirValues()
        {
            var zombie = (GameObject)Object.Instantiate(Level.ZombiePrefab());
            var bar = zombie.GetComponent<EnemyAI>().healthBar;
            // 0.25 scales the fill to x = 0.25; 0 hides the bar; a negative value hides the bar's
            // parent while the zombie itself stays active.
            bar.SetValue(0.25f);
            Assert.Equal(0.25f, bar.fill.transform.localScale.x);
            bar.SetValue(0);
            Assert.False(bar.gameObject.activeSelf);
            bar.SetValue(-1);
            Assert.False(bar.transform.parent.gameObject.activeSelf);
            Assert.True(zombie.activeSelf);
            var section = Put<BarSection>("Section");
            section.black = Go("Black");
            section.red = Go("Red");
            section.yellow = Go("Yellow");
            section.green = Go("Green");
            // State Yellow leaves only the yellow object active.
            section.state = BarSection.State.Yellow;
            Assert.Equal(new[] { false, false, true, false }, new[] { section.black, section.red, section.yellow, section.green }.Select(g => g.activeSelf));
            var icons = Put<IconState>("Icons");
            icons.bulletIconPrefab = Host.Prefab("Icon");
            var radial = Put<MeshFilter>("Radial");
            var image = radial.gameObject.AddComponent<ScrollRadialImage>();
            image.range = 0.3f;
            Host.Step();
            // With the icons built on the first step, a value of 0 leaves the first icon child
            // inactive.
            icons.SetValue(0);
            Assert.False(icons.transform.GetChild(0).gameObject.activeSelf);
            // A range of 0.3 gives a 4-vertex mesh; after 0.8 and another step there are 12
            // triangle indices, which make four triangles.
            Assert.Equal(4, radial.mesh.vertices.Length);
            image.range = 0.8f;
            Host.Step();
            Assert.Equal(12, radial.mesh.triangles.Length);
        }

        [Fact]
        public void ViewFollowersTurnWithTheCamera()
        {
            var cam = Put<Camera>("Dive_Camera");
            // Tagged MainCamera so the scripts that follow the view can find it.
            cam.tag = "MainCamera";
            var label = Put<MeshRenderer>("Label", new Vector3(0, 0, 5));
            label.gameObject.AddComponent<LookAtCamera>();
            // The label at 5 units turns its forward to Vector3.back; the one only 1 unit away has
            // its renderer turned off.
            var near = Put<MeshRenderer>("Near", new Vector3(0, 0, 1));
            near.gameObject.AddComponent<LookAtCamera>();
            var room = Go("Room", Vector3.zero, Go("RoomParent").transform).AddComponent<Room>();
            var aim = Put<SlowAimModeController>("Aim");
            aim.Camera = cam.gameObject;
            // With speed 10, the aim turns about 5° in 0.5 s toward the camera's 12° yaw.
            aim.speed = 10;
            Put<Camera>("ArCamera").tag = "Ar";
            // The marker at (2, 1, 5) gives atan(2/5) ≈ 21.8° and atan(1/5) ≈ 11.3°, the angles
            // checked below.
            var marker = Put<MeshRenderer>("Marker", new Vector3(2, 1, 5)).gameObject.AddComponent<Marker>();
            var gun = Put<WeaponController>("Gun");
            gun.mrk = marker;
            gun.cam = cam;
            // Built 50 units away so the player does not touch the objects under test.
            Level.BuildPlayer(new Vector3(50, 0, 0));
            var walker = Put<TestWalk>("Walker");
            walker.CameraGO = Go("Pitch");
            // A 30° pitch looks downward, yet the walker must stay at y = 0.
            walker.CameraGO.transform.localEulerAngles = new Vector3(30, 0, 0);
            Host.Step();
            Assert.True(label.transform.forward == Vector3.back);
            Assert.False(near.enabled);
            // The camera yaws 12°, which the room, the aim and the gun follow over the next 0.5 s.
            cam.transform.eulerAngles = new Vector3(0, 12, 0);
            Host.Run(0.5f);
            Assert.Equal(4, room.transform.localPosition.x, 3);
            Assert.Equal(5, aim.transform.eulerAngles.y, 1);
            Assert.Equal(21.8f, marker.xAngle, 1);
            Assert.Equal(11.3f, marker.yAngle, 1);
            // The Ar-tagged camera's depth is expected to be 2 by now.
            Assert.Equal(2, GameObject.FindGameObjectWithTag("Ar").GetComponent<Camera>().depth);
            Assert.True(cam.transform.forward == gun.transform.forward);
            // Looking down walks level ground.
            Assert.Equal(0, walker.transform.position.y, 3);
            Assert.True(walker.transform.position.z > 0.8f);
        }

        [Fact]
        public void TimedEffectsPlayInTurnThenEnd()
        {
            var effects = Put<EffectOnOffController>("Effects");
            var animator = Put<Animator>("Boom");
            animator.AddState("Idle");
            animator.AddState("Boom");
            animator.AddTransition("Idle", "Boom", "go");
            var shown = new GameObject("Shown");
            shown.SetActive(false);
            var sound = Put<AudioSource>("Sound");
            // Delays of 0.5, 1 and 1.5 s put the animation, the object and the sound in turn.
            effects.AnimationItems = new List<AnimationControllerItem> { new AnimationControllerItem { animator = animator, trigger = "go", delay = 0.5f } };
            effects.ObjectsOnOff = new List<ObjectOnOff> { new ObjectOnOff { gameObject = shown, on = true, delay = 1 } };
            effects.AudioItem = new List<AudioOnOff> { new AudioOnOff { audioObject = sound, on = true, delay = 1.5f } };
            var text = Put<GUIText>("Text");
            var flash = text.gameObject.AddComponent<GUIHighLight>();
            flash.textField = text;
            flash.defaultColor = Color.white;
            flash.highLightColor = Color.red;
            var shake = Put<ShakeIt>("Shake");
            Host.Step();
            flash.SetText("10");
            shake.Shake(Vector3.right, 1);
            // At 0.6 s only the 0.5 s animator trigger has fired; SetText has turned the text red,
            // and the shake has moved its object.
            Host.Run(0.6f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Boom"));
            Assert.False(shown.activeSelf || sound.isPlaying);
            Assert.Equal(Color.red, text.color);
            Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
            // By 1.6 s the 1 s and 1.5 s delays have passed, and the 1 s shake has returned to
            // zero.
            Host.Run(1);
            Assert.True(shown.activeSelf && sound.isPlaying);
            Assert.Equal(Vector3.zero, shake.transform.localPosition);
            // At 2.1 s the controller has destroyed itself, and the text is white again.
            Host.Run(0.5f);
            Assert.True(effects == null);
            Assert.Equal(Color.white, text.color);
        }

        [Fact]
        public void TestSceneObjectsFollowInputAndTouch()
        {
            Input.acceleration = new Vector3(0.1f, -0.5f, 0.2f);
            var tester = Put<AccelerTester>("Tester");
            var axis = Put<AccelerTestNum>("Axis");
            // setY makes the axis copy the acceleration's y into its y scale: -0.5.
            axis.setY = true;
            var templates = Enumerable.Range(0, 2).Select(i => Host.Prefab("Template" + i).AddComponent<TemplateObject>()).ToList();
            // Only the second template has a Way child carrying ZombiePointWay.
            Host.Prefab("Way", templates[1].gameObject).AddComponent<ZombiePointWay>();
            var rotator = new GameObject("Rotator");
            rotator.SetActive(false);
            // The list is set while the rotator is inactive, so it is in place when the rotator's
            // startup runs.
            rotator.AddComponent<TemplateRotator>().templateList = templates;
            rotator.SetActive(true);
            var player = new GameObject("Dive FPS Player Game 1(Clone)");
            // Placed at z = 10, clear of the brain at 5 and the loose box at 3 until it moves.
            player.transform.position = new Vector3(0, 0, 10);
            var brain = Put<ZombiBrain>("Brain", new Vector3(0, 0, 5));
            Level.Box(brain.gameObject, Vector3.one, true);
            var loose = Put<DisablePhysics>("Loose", new Vector3(0, 0, 3));
            loose.player = player;
            loose.gameObject.AddComponent<Rigidbody>();
            Level.Box(loose.gameObject, Vector3.one);
            Put<LibTest>("Lib");
            Host.Step();
            Assert.Equal(new Vector3(0, -2, 0), tester.transform.position);
            Assert.Equal(-0.5f, axis.transform.localScale.y);
            // LibTest's start logs a notification call that includes "Test title".
            Assert.Contains(Host.Logs, l => l.Contains("NotificationGenerator.generateNotification(") && l.Contains("Test title"));
            Host.Run(1);
            // After 1 s the tester has risen from y = -2 to about -1.
            Assert.InRange(tester.transform.position.y, -1.1f, -0.9f);
            // A key held over two frames swaps the template once.
            Input.SetKey("2", true);
            Host.Step();
            Host.Step();
            Input.SetKey("2", false);
            Input.SetKey("1", true);
            Host.Step();
            var shown = Object.FindObjectOfType<TemplateObject>();
            // The test expects the second template to show with its Way child active.
            Assert.Equal("Template1(Clone)", shown.name);
            Assert.True(shown.GetComponentInChildren<ZombiePointWay>().gameObject.activeSelf);
            // A unit box at z = 4 spans 3.5–4.5 and so touches the brain's box (4.5–5.5) and the
            // loose box (2.5–3.5).
            player.transform.position = new Vector3(0, 0, 4);
            Level.Box(player, Vector3.one);
            Host.Step();
            // On contact the brain's speed becomes 4.5 and the pain warning is logged; the loose
            // box turns kinematic and its collider is disabled.
            Assert.Equal(4.5f, brain.speed);
            Assert.Contains("Warning: get pain", Host.Logs);
            Assert.True(loose.GetComponent<Rigidbody>().isKinematic);
            Assert.False(loose.GetComponent<Collider>().enabled);
            // Multiply by 0.5 turns 4 into 2; once disabled, Apply returns 4 unchanged.
            var slower = new Modificator(Modificator.Type.Speed, Modificator.Action.Multiply, 0.5f, 3);
            Assert.Equal(2, slower.Apply(4));
            slower.enabled = false;
            Assert.Equal(4, slower.Apply(4));
        }
    }
}
