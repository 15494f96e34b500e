// UI effects: the gradient and invisible touch target, the white fade, the menu pulses and arrows,
// HSB colours, the tween extension methods and the hierarchy lookups of Extentions.
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Build;

namespace Tests
{
    /// <summary>
    /// An empty behaviour that only hosts the tween extension methods and their coroutines.
    /// </summary>
    public class Tweener : MonoBehaviour { }

    public class UiEffectTests : WorldTest
    {
        /// <summary>
        /// Created on first use by Picture; each test clears it inside World so that a canvas from
        /// an earlier world is not reused.
        /// </summary>
        private static Transform canvas;

        private static Image Picture(string name)
        {
            if (canvas == null) canvas = Common.Panel("Canvas", null).transform;
            return Common.Image(name, canvas);
        }

        [Fact]
        public void GradientBlendsTopAndBottomColoursWithTheMainColourAndTheTouchTargetDrawsNothing()
        {
            Image image = null;
            Gradient gradient = null;
            ButtonCollider target = null;
            World(() =>
            {
                canvas = null;
                image = Picture("Background");
                gradient = Decor.Gradient(image, Color.red, Color.blue);
                target = Decor.TouchTarget("TouchArea", canvas);
            });
            image.color = Color.grey;                                   // any change rebuilds through the effect
            List<UIVertex> v = image.vertices;
            // Vertices above the rect's centre carry the top colour and those below carry the
            // bottom colour, each blended with the grey main colour.
            Color32 top = v.First(x => x.position.y > 0f).color, bottom = v.First(x => x.position.y < 0f).color;
            Assert.Equal(new byte[] { 255, 127, 127 }, new[] { top.r, top.g, top.b });
            Assert.Equal(new byte[] { 127, 127, 255 }, new[] { bottom.r, bottom.g, bottom.b });
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Gradient.CombineColors(Color.white, Color.black));
            // With the effect disabled, every vertex is back to the plain image colour.
            gradient.enabled = false;
            Assert.All(image.vertices, x => Assert.Equal((Color32)Color.grey, x.color));

            // The touch target makes no vertices yet stays active, so it takes up space without
            // drawing.
            Assert.Empty(target.vertices);
            Assert.True(target.IsActive());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WhiteOverlayFadesOutAndMenuButtonsPulseAndSwing()
        {
            Image white = null;
            RectTransform tap = null, arrow = null;
            World(() =>
            {
                canvas = null;
                white = Picture("WhiteFade");
                // The overlay starts hidden; after 0.76 seconds it is shown at about half alpha,
                // and within 50 more frames its object is switched off.
                white.enabled = false;
                Set(Add<FadeOutEffect>(white.gameObject), "_whiteScreen", white);
                tap = Picture("TapToEnter").rectTransform;
                Add<TapToEnter>(tap.gameObject);
                arrow = Picture("MoveRightButton").rectTransform;
                Add<UIArrows>(arrow.gameObject).endPosition = new Vector2(20f, 0f);
            });
            Host.Run(0.76f);
            Assert.True(white.enabled);
            Assert.Equal(0.5f, white.color.a, 1);
            Assert.InRange(tap.localScale.x, 1.05f, 1.15f);             // shrinking back from 1.2
            Assert.InRange(arrow.anchoredPosition.x, 5f, 15f);          // half a second out, then back
            float widest = 0f, farthest = 0f;
            // Peaks are tracked frame by frame because the pulse and the swing move back and
            // forth; they must reach 1.2 and the arrow's endPosition of 20.
            for (int i = 0; i < 50; i++)
            {
                Host.Frame();
                widest = Mathf.Max(widest, tap.localScale.x);
                farthest = Mathf.Max(farthest, arrow.anchoredPosition.x);
            }
            Assert.False(white.gameObject.activeSelf);
            Assert.Equal(1.2f, widest, 2);
            Assert.Equal(20f, farthest, 1);

            arrow.GetComponent<UIArrows>().Pause();
            Vector2 held = arrow.anchoredPosition;
            // The arrow is still held after 0.9 seconds but moving by 1.2, so the pause lasts
            // somewhere between the two.
            Host.Run(0.9f);
            Assert.Equal(held, arrow.anchoredPosition);
            Host.Run(0.3f);
            Assert.NotEqual(held, arrow.anchoredPosition);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HsbColoursConvertBothWaysAndLerpTheShortWayRound()
        {
            // Grey and black have no hue and one colour has alpha 0.5; each must still round-trip
            // within 1e-5 summed over the four channels.
            foreach (Color c in new[] { Color.red, new Color(1f, 0f, 0.5f), new Color(0.2f, 0.6f, 0.4f, 0.5f), Color.grey, Color.black })
            {
                Color back = new HSBColor(c).ToColor();
                Assert.True(Mathf.Abs(c.r - back.r) + Mathf.Abs(c.g - back.g) + Mathf.Abs(c.b - back.b) + Mathf.Abs(c.a - back.a) < 1e-5f);
            }
            // For (1, 0, 0.5), red is the maximum and blue is half of it, so the hue is 360 - 60 x
            // 0.5 = 330 degrees, kept as a fraction of a turn.
            Assert.Equal(330f / 360f, HSBColor.FromColor(new Color(1f, 0f, 0.5f)).h, 5);
            HSBColor mid = HSBColor.Lerp(new HSBColor(0.9f, 1f, 1f), new HSBColor(0.1f, 1f, 1f), 0.5f);
            Assert.True(mid.h < 1e-5f || mid.h > 1f - 1e-5f);           // through red, not through cyan
            // A black end adds no hue, so the blend keeps 0.9 from the other end.
            Assert.Equal(0.9f, HSBColor.Lerp(new HSBColor(0.9f, 1f, 1f), new HSBColor(0.3f, 1f, 0f), 0.5f).h, 5);
            // HSV360ToRGB takes the hue in degrees and saturation and value in percent; HSVToRGB
            // takes all three from 0 to 1, and zero saturation gives grey at the value.
            Assert.Equal(Color.green, ExtensionMethods.HSV360ToRGB(120f, 100f, 100f));
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), ExtensionMethods.HSVToRGB(0.3f, 0f, 0.5f));
        }

        [Fact]
        public void TweensMoveFadeAndBlendOverTheirDurations()
        {
            Tweener t = null;
            Transform a = null, b = null, c = null, d = null;
            Image fadeIn = null, fadeOut = null, blend = null, flash = null;
            MeshRenderer box = null;
            World(() =>
            {
                canvas = null;
                t = Add<Tweener>(Obj("Tweener"));
                a = Obj("A").transform; b = Obj("B").transform; c = Obj("C").transform; d = Obj("D").transform;
                fadeIn = Picture("FadeIn"); fadeOut = Picture("FadeOut"); blend = Picture("Blend"); flash = Picture("Flash");
                box = Add<MeshRenderer>(Obj("Box"));
            });
            Vector3 end = new Vector3(10f, 0f, 0f);
            // Every tween starts on the same frame and is checked halfway, at 0.5 seconds, and
            // again after all have ended, at 1.1 seconds.
            t.MovePosition(a, end, 1f);
            t.MovePositionAndReset(b, end, 1f);
            t.SinLerpSlowDown(c, end, 1f);
            t.SinLerpSpeedUp(d, end, 1f);
            t.FadeInGraphic(fadeIn, 1f, 0.5f);
            t.FadeOutGraphic(fadeOut, 1f);
            t.FadeOutObject(box, 1f);
            t.BlendColor(blend, Color.red, 0.2f, 0.5f, 0.2f);
            t.StartCoroutine(flash.FadeInFadeOut(0.2f, 0.5f, 0.2f));
            Host.Run(0.5f);
            // A linear move is halfway at half the time.
            Assert.Equal(5f, a.position.x, 0);
            Assert.Equal(7.07f, c.position.x, 0);                       // sin(45°) of the way: fast, then slow
            Assert.Equal(2.93f, d.position.x, 0);                       // from the end back, slow, then fast
            // Fading in to 0.5 over one second gives about a quarter at the halfway point.
            Assert.InRange(fadeIn.color.a, 0.24f, 0.26f);
            Assert.Equal(0.5f, box.material.GetFloat("_Alpha"), 1);
            // The blend and the flash go in over 0.2 seconds and hold for 0.5, so at 0.5 seconds
            // both are fully in; by 1.1 seconds both have gone back out.
            Assert.Equal(Color.red, blend.canvasRenderer.GetColor());
            Assert.Equal(1f, flash.canvasRenderer.GetAlpha());
            Host.Run(0.6f);
            Assert.Equal(end, a.position);
            // The move with reset and the speed-up lerp both finish at the origin rather than at
            // end.
            Assert.Equal(Vector3.zero, b.position);
            Assert.Equal(end, c.position);
            Assert.Equal(Vector3.zero, d.position);
            Assert.Equal(0.5f, fadeIn.color.a, 3);
            // Fading out ends by switching the object off, and the renderer's _Alpha goes to
            // exactly zero.
            Assert.False(fadeOut.gameObject.activeSelf);
            Assert.Equal(0f, box.material.GetFloat("_Alpha"));
            Assert.Equal(Color.white, blend.canvasRenderer.GetColor());
            Assert.False(flash.gameObject.activeSelf);

            List<int> list = Enumerable.Range(0, 20).ToList();
            list.Shuffle();
            Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));
            // A shuffle that leaves all twenty in their places would fail this check.
            Assert.NotEqual(Enumerable.Range(0, 20), list);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ExtentionsFindChildrenByNameAndTagSkippingInactiveOnesUnlessAsked()
        {
            GameObject root = null, a = null, hidden = null, deep = null, body = null, high = null;
            World(() =>
            {
                root = Obj("Root");
                a = Obj("A", root.transform, Vector3.zero, "Player");
                hidden = Obj("Hidden", root.transform, Vector3.zero, "Player");
                Add<Light>(hidden);
                hidden.SetActive(false);
                deep = Obj("Deep", Obj("C", root.transform).transform, Vector3.zero, "Player");
                Add<BoxCollider>(Obj("Floor", null, new Vector3(0f, -1f, 0f))).size = new Vector3(10f, 1f, 10f);
                body = Obj("Crate", null, new Vector3(0f, 0.05f, 0f));
                high = Obj("Flying", null, new Vector3(0f, 5f, 0f));
                foreach (GameObject g in new[] { body, high }) { Add<BoxCollider>(Obj("Shape", g.transform)); Add<Rigidbody>(g).isKinematic = true; }
            });
            // The search goes down through nested children and matches the object it starts from.
            Assert.Same(deep, root.FindChild("Deep"));
            Assert.Same(root, root.FindChild("Root"));
            // An inactive child is not found by name.
            Assert.Null(root.FindChild("Hidden"));
            Assert.Same(a, root.FindChildByTag("Player"));
            // Tag matches come in hierarchy order and leave out the inactive child; no match gives
            // an empty result, not null.
            Assert.Equal(new[] { a, deep }, root.FindChildrenByTag("Player"));
            Assert.Empty(root.FindChildrenByTag("MainCamera"));
            // Passing true lets the inactive child's Light be found, while false skips it.
            Assert.Null(root.GetComponentInChildren<Light>(false));
            Assert.Same(hidden.GetComponent<Light>(), root.GetComponentInChildren<Light>(true));
            Assert.Same(hidden.GetComponent<Light>(), a.GetComponentInSiblings<Light>(true));
            Assert.Single(a.transform.GetComponentsInSiblings<Light>(true));
            // The root has no parent and so no siblings: the result is null, not empty.
            Assert.Null(root.GetComponentsInSiblings<Light>(true));
            // The floor's top is at -0.5; the crate's unit box bottoms at -0.45, 0.05 above it,
            // while the flying box bottoms at 4.5.
            Assert.True(body.rigidbody.IsGrounded());
            Assert.False(high.rigidbody.IsGrounded());
            // ToVector3 sets z to zero and ToVector2 drops it.
            Assert.Equal(new Vector3(1f, 2f, 0f), new Vector2(1f, 2f).ToVector3());
            Assert.Equal(new Vector2(1f, 2f), new Vector3(1f, 2f, 3f).ToVector2());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
