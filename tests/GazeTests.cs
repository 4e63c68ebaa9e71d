/*
 * Checks gaze-driven behaviour against the player rig that the constructor builds anew for every
 * test, because xUnit makes a fresh instance per test. Look turns the rig's Head at a target, and
 * Host.Run or Host.Step then advances the scene so the gaze can act. Buttons are checked through
 * their renderers' materials and the level name that gets loaded. The bonus box is checked through
 * its capturer's life and its swapped objects, the path choice through the stage's next and the
 * logs, and the radial image through the mesh its filter holds.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Job 11 and issue 5: gaze buttons, capture by shooting, the radial mesh.
    public class GazeTests : SceneTest
    {
        readonly Level level;

        public GazeTests()
        {
            level = Level.BuildPlayer(Vector3.zero);
        }

        // A button face on the Default layer.
        static GameObject Face(string name, float x)
        {
            var go = new GameObject(name);
            // Left inactive so each caller can add its button and set its fields first; every
            // caller switches it on itself.
            go.SetActive(false);
            go.transform.position = new Vector3(x, 1.7f, 5);
            Level.Box(go, Vector3.one);
            return go;
        }

        MainMenuButton MenuButton()
        {
            var go = Face("Play", 0);
            // The face's own material carries _Cutoff, the fill the tests read; the child named
            // Inner is the renderer that gets the idle or enter material.
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Cutout"));
            var inner = new GameObject("Inner");
            inner.transform.SetParent(go.transform, false);
            inner.AddComponent<MeshRenderer>();
            var button = go.AddComponent<MainMenuButton>();
            button.idle = new Material(Shader.Find("Idle"));
            button.enter = new Material(Shader.Find("Enter"));
            button.LoadLevelName = "Level1";
            // With a fill time of 2 s, one second of gaze reads as half filled, and the level
            // loads once 2 s have passed.
            button.fillTime = 2;
            go.SetActive(true);
            return button;
        }

        void Look(Component at)
        {
            level.Head.transform.LookAt(at.transform.position);
        }

        [Fact]
        public void LookingAtAMenuButtonForItsFillTimeLoadsItsLevel()
        {
            var button = MenuButton();
            Look(button);
            Host.Run(1);
            // After 1 s of the 2 s fill the cutoff is 1 / 2 = 0.5, compared to one decimal place.
            Assert.Equal(0.5f, button.GetComponent<Renderer>().material.GetFloat("_Cutoff"), 1);
            Assert.Same(button.enter, button.transform.GetChild(0).GetComponent<Renderer>().material);
            Assert.Equal("", Application.loadedLevelName);
            // 1 + 1.1 = 2.1 s of gaze in total, past the fill time.
            Host.Run(1.1f);
            Assert.Equal("Level1", Application.loadedLevelName);
        }

        [Fact]
        public void LookingAwayResetsAGazeButton()
        {
            var button = MenuButton();
            Look(button);
            Host.Run(1.5f);
            level.Head.transform.LookAt(new Vector3(0, 1.7f, -5));
            // One frame of looking away resets the fill to 1 and puts the idle material back on
            // the inner face.
            Host.Step();
            Assert.Equal(1, button.GetComponent<Renderer>().material.GetFloat("_Cutoff"));
            Assert.Same(button.idle, button.transform.GetChild(0).GetComponent<Renderer>().material);
            Look(button);
            // 1.5 s alone loads nothing, so the earlier 1.5 s did not carry over; 1.5 + 0.6 = 2.1
            // s does load the level.
            Host.Run(1.5f);
            Assert.Equal("", Application.loadedLevelName);
            Host.Run(0.6f);
            Assert.Equal("Level1", Application.loadedLevelName);
        }

        [Fact]
        public void InGameAndLevelSelectButtonsRunTheirActionOnce()
        {
            var inGame = Face("Resume", -1).AddComponent<InGameButton>();
            inGame.fillTime = 1;
            int runs = 0;
            // Counts each run of the callback; the level select button has no action set and is
            // expected to log a warning instead.
            inGame.onButtonAction = () => runs++;
            inGame.gameObject.SetActive(true);
            var select = Face("Select", 1).AddComponent<LevelSelectButton>();
            select.fillTime = 1;
            select.gameObject.SetActive(true);
            Look(inGame);
            Host.Run(0.9f);
            Assert.Equal(0, runs);
            // 0.9 + 2 s of held gaze is well past the 1 s fill, yet the action runs only once.
            Host.Run(2);
            Assert.Equal(1, runs);
            Look(select);
            Host.Run(2);
            // Exactly one such warning after 2 s of gaze on the level select button.
            Assert.Single(Host.Logs, "Warning: ButtonAction!");
        }

        [Fact]
        public void ShootingTheGlassOfABonusBoxCapturesItAndItIsSwappedThenRemoved()
        {
            // The head's shooting acts on objects tagged Glass.
            level.Head.interestedFireTags.Add("Glass");
            var box = new GameObject("BonusBox");
            box.transform.position = new Vector3(0, 1.7f, 6);
            var capturer = box.AddComponent<ViewCapturer>();
            // One life per pane: each shot pane takes one off, and at 0 the box counts as
            // captured.
            capturer.life = 2;
            var swap = box.AddComponent<ReplaceDeleteTimeouter>();
            swap.ToggleOff = new GameObject("Closed");
            swap.ToggleOn = new GameObject("Open");
            swap.ToggleOn.SetActive(false);
            swap.Timeout = 3;
            var glass = new List<BreakingGlass>();
            foreach (var x in new[] { -0.3f, 0.3f }) {
                var pane = Face("Glass", x);
                pane.tag = "Glass";
                // The world position is kept, so the panes sit at z 5, in front of the box at z 6,
                // at x -0.3 and 0.3.
                pane.transform.SetParent(box.transform, true);
                var bg = pane.AddComponent<BreakingGlass>();
                bg.next = new GameObject("Shards");
                bg.next.SetActive(false);
                pane.SetActive(true);
                glass.Add(bg);
            }
            new GameObject("Collector").AddComponent<BonusCollector>().list = new List<ViewCapturer> { capturer };

            Look(glass[0]);
            Host.Run(0.1f);
            // Unity's null comparison: a destroyed component equals null, so the first pane is
            // gone.
            Assert.True(glass[0] == null);
            Assert.Equal(1, capturer.life);
            Assert.False(swap.ToggleOn.activeSelf);
            Look(glass[1]);
            Host.Run(0.3f);
            Assert.Equal(0, capturer.life);
            Assert.True(swap.ToggleOn.activeSelf);
            Assert.False(swap.ToggleOff.activeSelf);
            // The swap's Timeout of 3 s after the capture has passed, so the whole box is
            // destroyed.
            Host.Run(3);
            Assert.True(box == null);
        }

        [Fact]
        public void CapturingOnePathChoiceMakesItsStageNextAndSwitchesTheOtherOff()
        {
            var left = new GameObject("LeftPath").AddComponent<ViewCapturer>();
            var right = new GameObject("RightPath").AddComponent<ViewCapturer>();
            left.gameObject.AddComponent<StageController>();
            right.gameObject.AddComponent<StageController>();
            var stage = new GameObject("Crossing").AddComponent<StageController>();
            var choose = stage.gameObject.AddComponent<ChooseNextCondition>();
            choose.goals = new List<ViewCapturer> { left, right };
            // The first frame lets the components start before any capture.
            Host.Step();
            right.life = 0;
            // Capturing the right path sets the stage's next to the StageController on that path's
            // object.
            Host.Step();
            Assert.Same(right.gameObject, stage.next.gameObject);
            left.life = 0;
            // A later capture of the left path leaves next unchanged, and only one capture log is
            // written.
            Host.Step();
            Assert.Same(right.gameObject, stage.next.gameObject);
            Assert.Single(Host.Logs, "Log: start OnCaptured");
        }

        [Fact]
        public void TheRadialMeshOfRange03EndsAt108Degrees()
        {
            var go = new GameObject("Radial");
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            var radial = go.AddComponent<ScrollRadialImage>();
            radial.range = 0.3f;
            Host.Step();
            // Read once; the later checks expect the radial to rewrite this same mesh in place on
            // every step.
            var mesh = go.GetComponent<MeshFilter>().mesh;
            // Centre, top, top-right corner, then 108 degrees: 63 of the 90 between 45 and 135.
            Assert.Equal<Vector3>(new[] { Vector3.zero, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.2f, 0) }, mesh.vertices, (a, b) => a == b);
            // A fan from the centre: one triangle for each pair of neighbouring outline points.
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
            // The UV is the vertex shifted by 0.5: (0.5 + 0.5, -0.2 + 0.5) = (1, 0.3).
            Assert.True(new Vector2(1, 0.3f) == mesh.uv[3]);
            radial.range = 1;
            Host.Step();
            // Full range gives 7 vertices: the centre, the top, the four corners at 45, 135, 225
            // and 315 degrees, and the end back at the top.
            Assert.Equal(7, mesh.vertices.Length);
            Assert.Equal(new Vector3(0, 0.5f, 0), mesh.vertices[6]);
            radial.range = 0.1f;
            Host.Step();
            // 36 degrees stops short of the first corner at 45, so only the centre, the top and
            // the end point remain: one triangle.
            Assert.Equal(new[] { 0, 1, 2 }, mesh.triangles);
        }
    }
}
