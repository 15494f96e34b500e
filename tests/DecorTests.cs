// Decor as example/Scenes/Decor.cs places it, the crystal and ring builders and the hourglass debug screen.
using System;
using Example;
using UnityEngine;
using Xunit;
using static Example.Build;

namespace Tests
{
    public class DecorTests : WorldTest
    {
        /// <summary>
        /// Returns the material of the named object's renderer. GameObject.Find returns null for a
        /// missing or inactive object, so a wrong name fails with a null reference rather than an
        /// assertion message.
        /// </summary>
        private static Material Mat(string name) { return GameObject.Find(name).renderer.material; }

        [Fact]
        public void TempleAndCaveDecorTileTheirWallsDriftTheFogSpinTheSnakeAndColourTheTorches()
        {
            // Declared outside the World callback so objects built inside it can be checked once
            // the simulation has run.
            Torch torch = null;
            ParticleSystem effect = null;
            World(() =>
            {
                Decor.Temple(Obj("Temple").transform, Color.red);
                Decor.Cave(Obj("Cave").transform);
                torch = Add<Torch>(Obj("Torch"));
                torch._flames = Add<ParticleSystem>(Obj("Flames", torch.transform));
                torch._light = Add<SpriteRenderer>(Obj("Light", torch.transform));
                Decor.Rope(new Vector3(0f, 20f, 0f), Obj("Phero").transform);
                effect = Common.Effect("CutEffect");
                Decor.FrontParticles(effect);
            });
            // Ten simulated seconds drive both time-based checks below: the cave fog offset and
            // the snake statue's spin.
            Host.Run(10f);
            Assert.Equal(new Vector2(4f, 2f), Mat("TempleBackground").mainTextureScale);
            Assert.Equal(new Vector2(4f, 2f), Mat("CaveBackground").mainTextureScale);
            Assert.Equal(new Vector2(1f, 6f), Mat("WallRight").mainTextureScale);
            Assert.Equal(0.5f, Mat("CaveBackground").mainTextureOffset.x, 2);          // 10 s of a 20 s period
            Transform snake = GameObject.Find("SnakeStatue").transform;
            // Quaternion.Angle compares orientations, so 700 degrees about x is the same as 340.
            // The half-degree tolerance absorbs frame-step error over ten seconds of turning.
            Assert.True(Quaternion.Angle(Quaternion.Euler(700f, 0f, 0f), snake.rotation) < 0.5f);

            // TorchLeft is made by the Temple builder, so its flames start in the red passed to
            // Decor.Temple.
            StaticTorch left = GameObject.Find("TorchLeft").GetComponent<StaticTorch>();
            Assert.Equal(Color.red, left.GetComponentInChildren<ParticleSystem>().startColor);
            left.SetColour(Color.blue);
            Assert.Equal(Color.blue, left.GetComponentInChildren<Light>().color);
            // The Torch's flame and light fields were assigned by hand above, so SetColour and
            // SetLightRadius act on those two children.
            torch.SetColour(Color.green);
            torch.SetLightRadius(3f);
            Assert.Equal(Color.green, torch._flames.startColor);
            Assert.Equal(Color.green, torch._light.color);
            // A radius of 3 scales the light sprite's x and y to 3 and leaves z at 1.
            Assert.Equal(new Vector3(3f, 3f, 1f), torch._light.transform.localScale);

            // Moving the rope's end object and stepping one frame shows the rope follows it. Point
            // 0 stays at the anchor given to Decor.Rope, and point 1 takes the new position.
            GameObject.Find("Phero").transform.position = new Vector3(2f, 3f, 0f);
            Host.Frame();
            LineRenderer rope = GameObject.Find("Rope").GetComponent<LineRenderer>();
            Assert.Equal(new[] { new Vector3(0f, 20f, 0f), new Vector3(2f, 3f, 0f) }, new[] { rope.GetPosition(0), rope.GetPosition(1) });

            // The clone is made after FrontParticles ran on the effect, so its renderer carries
            // the changed sorting layer.
            ParticleSystem shown = (ParticleSystem)UnityEngine.Object.Instantiate(effect);
            Assert.Equal("UIFrontRender", shown.renderer.sortingLayerName);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CrystalsFadeTogetherToARandomHueAndCirclesRebuildTheirRings()
        {
            CrystalController crystals = null;
            Circle circle = null;
            World(() =>
            {
                GameObject go = Obj("Crystals");
                crystals = Add<CrystalController>(go);
                // Two renderers under one parent. The fade is checked to end on one material that
                // both renderers share.
                crystals._crystals = new Renderer[] { Add<MeshRenderer>(Obj("A", go.transform)), Add<MeshRenderer>(Obj("B", go.transform)) };
                circle = Add<Circle>(Obj("Ring", null, new Vector3(5f, 1f, 0f)));
                Obj("Old", circle.transform);
                circle._points = 4;
                circle._radius = 2f;
                circle._angleOffset = 45f;
                circle._rotation = new Vector3(0f, 0f, 90f);
                circle._prefabAtPoint = Prefab(Obj("Spike"));
            });
            // The colour is sampled part-way, after 1 s, and compared with the colour 1.1 s later
            // to show it keeps changing.
            crystals.SetRandomColor();
            Host.Run(1f);
            Color half = crystals._crystals[1].material.color;
            Host.Run(1.1f);
            Assert.Same(crystals._crystals[0].sharedMaterial, crystals._crystals[1].sharedMaterial);
            HSBColor hsb = HSBColor.FromColor(crystals._crystals[0].material.color);
            // Only the hue is random: saturation ends at 0.40 and brightness at 0.85, to two
            // decimals.
            Assert.Equal(0.40f, hsb.s, 2);
            Assert.Equal(0.85f, hsb.b, 2);
            Assert.NotEqual(half, crystals._crystals[0].material.color);

            // Drawing twice shows that a redraw replaces the earlier points instead of adding to
            // them. Four points give four children, not eight, and the hand-made child Old is
            // removed too.
            circle.DrawCircle();
            circle.DrawCircle();
            Assert.Equal(4, circle.transform.childCount);
            Assert.True(GameObject.Find("Old") == null);
            // With 4 points the step is 90 degrees, so point 1 sits at 45 + 90 = 135 degrees. On
            // radius 2 that is (−√2, √2) from the centre (5, 1), the position asserted here.
            float r = Mathf.Sqrt(2f);
            Assert.True(Vector3.Distance(new Vector3(5f - r, 1f + r, 0f), circle.transform.GetChild(1).position) < 1e-4f);
            // Each spawned point carries the 90 degree z rotation from _rotation.
            Assert.Equal(90f, circle.transform.GetChild(3).eulerAngles.z, 3);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HourglassFollowsKeysOnePercentAtATimeAndIgnoresLowerTargets()
        {
            Hourglass glass = null;
            World(() =>
            {
                glass = Add<Hourglass>(Obj("Hourglass"));
                glass.hourglass = Add<Animator>(glass.gameObject);
                glass.progress = Common.Text("Progress", glass.transform);
            });
            // The normalized time of animator layer 0 is what these checks read as the hourglass
            // fill.
            Func<float> frame = () => glass.hourglass.GetCurrentAnimatorStateInfo(0).normalizedTime;
            Host.Frame();
            // Key 3 aims for 50 %. After 0.2 s the animation is only 5–20 % along, so it climbs
            // towards the target instead of jumping.
            Host.Key(KeyCode.Alpha3);
            Host.Run(0.2f);
            Assert.InRange(frame(), 0.05f, 0.2f);
            Host.Run(1f);
            Assert.Equal("50 %", glass.progress.text);
            Assert.Equal(0.5f, frame(), 3);
            // Key 2 asks for less than the 50 % already reached, so the text stays at 50 %.
            Host.Key(KeyCode.Alpha2);
            Host.Run(0.5f);
            Assert.Equal("50 %", glass.progress.text);
            Host.Key(KeyCode.Alpha5);
            Host.Run(1.2f);
            Assert.Equal("100 %", glass.progress.text);
            // Key 1 goes straight to zero: within 0.1 s both the text and the animation time read
            // 0.
            Host.Key(KeyCode.Alpha1);
            Host.Run(0.1f);
            Assert.Equal("0 %", glass.progress.text);
            Assert.Equal(0f, frame());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
