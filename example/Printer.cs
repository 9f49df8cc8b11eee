using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Prints the screen as a player reads it: the scene, each open window (active BaseWindow, in
    /// hierarchy order) with its visible texts, buttons and images, what shows outside the windows,
    /// then a line for the 3D view.
    /// </summary>
    static class Printer
    {
        /// <summary>Images the scenes draw as filled bars (Image type Filled): their fill is shown.</summary>
        public static readonly HashSet<Image> FilledImages = new HashSet<Image>();

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Print(TextWriter o)
        {
            int index = SceneManager.GetActiveScene().buildIndex;
            o.WriteLine(index == 0 ? "== menu ==" : "== level " + index + " ==");
            var loose = new List<string>();
            foreach (GameObject root in EngineHost.Roots())
            {
                if (root != null)
                    Walk(root.transform, o, loose);
            }
            if (loose.Count > 0)
                o.WriteLine("(screen)\n" + string.Join("\n", loose));
            string view = index == 0 ? Platform() : LevelView();
            if (view != null)
                o.WriteLine("view: " + view);
        }

        /// <summary>Finds the windows; UI outside any window goes to the "(screen)" block.</summary>
        static void Walk(Transform t, TextWriter o, List<string> loose)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            if (t.GetComponent<BaseWindow>() != null)
            {
                var lines = new List<string>();
                Describe(t, lines, true);
                // An open window showing nothing (the level's backdrop, BackWindow) is left out.
                if (lines.Count > 0)
                    o.WriteLine(t.name + Faded(t) + "\n" + string.Join("\n", lines));
            }
            else if (t.GetComponent<Graphic>() != null || IsPointerTarget(t))
                Describe(t, loose, false);
            else
            {
                foreach (Transform child in Children(t))
                    Walk(child, o, loose);
            }
        }

        static void Describe(Transform t, List<string> lines, bool isWindow)
        {
            if (!t.gameObject.activeInHierarchy || Alpha(t) < 0.01f)
                return;
            string mark = Size(t) + (isWindow ? "" : Faded(t));
            if (IsPointerTarget(t))
            {
                var parts = new List<string>();
                Inline(t, parts);
                var button = t.GetComponent<Button>();
                string kind = button != null ? "button" : t.GetComponent<Pedal>() != null ? "pedal" : "touch";
                lines.Add("  " + kind + " " + t.name + mark + (parts.Count > 0 ? " [" + string.Join(" | ", parts) + "]" : "")
                    + (button != null && !button.enabled ? " (off)" : ""));
                return;
            }
            if (!isWindow)
            {
                var text = t.GetComponent<Text>();
                if (Shows(text))
                    lines.Add("  text " + t.name + mark + ": " + TextOf(text));
                var image = t.GetComponent<Image>();
                if (Shows(image))
                    lines.Add("  image " + t.name + mark + ": " + image.sprite.name + Fill(image, " fill "));
            }
            foreach (Transform child in Children(t))
                Describe(child, lines, false);
        }

        /// <summary>The texts and icons a button shows, written inside its line.</summary>
        static void Inline(Transform t, List<string> parts)
        {
            if (!t.gameObject.activeInHierarchy || Alpha(t) < 0.01f)
                return;
            var image = t.GetComponent<Image>();
            if (Shows(image))
                parts.Add("<" + image.sprite.name + Size(t) + Fill(image, " ") + ">");
            var text = t.GetComponent<Text>();
            if (Shows(text))
                parts.Add(TextOf(text));
            foreach (Transform child in Children(t))
                Inline(child, parts);
        }

        static bool Shows(Graphic g)
        {
            if (g == null || !g.enabled || g.color.a <= 0.01f)
                return false;
            return g is Text text ? text.text.Trim().Length > 0 : ((Image)g).sprite != null;
        }

        static string TextOf(Text text)
        {
            Color c = text.color;
            string red = c.r > 0.8f && c.g < 0.3f && c.b < 0.3f ? " (red)" : "";
            return string.Join(" / ", text.text.Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0)) + red;
        }

        static string Fill(Image image, string prefix)
        {
            return FilledImages.Contains(image) ? prefix + image.fillAmount.ToString("0.00", Inv) : "";
        }

        /// <summary>Drawn bigger or smaller than normal (a pulse, a wobble): " x1.08".</summary>
        static string Size(Transform t)
        {
            float x = t.localScale.x;
            return Math.Abs(x - 1) > 0.02f ? " x" + x.ToString("0.00", Inv) : "";
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
        }

        public static bool IsPointerTarget(Transform t)
        {
            return t.GetComponent<Button>() != null || t.GetComponent<Pedal>() != null || t.GetComponent<SwipeController>() != null;
        }

        /// <summary>Alpha of every CanvasGroup on the way up, multiplied.</summary>
        static float Alpha(Transform t)
        {
            float alpha = 1;
            for (; t != null; t = t.parent)
                alpha *= t.GetComponent<CanvasGroup>()?.alpha ?? 1;
            return alpha;
        }

        static string Faded(Transform t) => Alpha(t) < 0.99f ? " (faded)" : "";

        /// <summary>In the garage, the car model standing on the platform.</summary>
        static string Platform()
        {
            GameObject mount = EngineHost.Find("CarMount");
            if (EngineHost.Find("GarageWindow") == null || mount == null || mount.transform.childCount == 0)
                return null;
            return "platform shows " + string.Join(", ", Children(mount.transform).Select(t => t.name.Replace("(Clone)", "")));
        }

        /// <summary>
        /// The level's 3D view: the camera and its field of view, slow motion, where the car is
        /// heading, the thrown dummy, the nitro streaks, the engine's pitch, the broken glass.
        /// </summary>
        static string LevelView()
        {
            var cameras = CameraController.current;
            if (cameras == null || cameras.listCamera[0] == null)
                return null;
            var parts = new List<string>();
            parts.Add(string.Format(Inv, "camera {0} fov {1:0}", cameras.main.name, cameras.main.fieldOfView));
            if (Time.timeScale > 0.01f && Time.timeScale < 0.99f)
                parts.Add(string.Format(Inv, "slow motion x{0:0.00}", Time.timeScale));
            var car = UnityEngine.Object.FindObjectOfType<CarController>();
            if (car != null)
            {
                float side = car.transform.position.x / 6f, heading = Angle(car.transform.eulerAngles.y);
                if (Math.Abs(side) >= 0.1f || Math.Abs(heading) >= 0.5f)
                    parts.Add(string.Format(Inv, "car {0:0.0} m {1} of the road's centre, heading {2:0}° {3}",
                        Math.Abs(side), side < 0 ? "left" : "right", Math.Abs(heading), heading < 0 ? "left" : "right"));
            }
            var manikin = UnityEngine.Object.FindObjectOfType<ManikinScript>();
            GameObject goal = EngineHost.Find("Goal");
            if (manikin != null && manikin.transform.parent == null && goal != null)
            {
                Vector3 p = manikin.transform.position;
                parts.Add(string.Format(Inv, "dummy {0:0.0} m up, {1:0.0} m past the goal", p.y / 6f, (p.z - goal.transform.position.z) / 6f));
            }
            var streak = EngineHost.Find("NitroLeft")?.GetComponent<RectTransform>();
            if (streak != null && streak.anchoredPosition.x > 1f)
                parts.Add(string.Format(Inv, "nitro streaks {0:0}%", 100f * streak.anchoredPosition.x / (Screen.width / 2f)));
            var engine = EngineHost.Find("Engine")?.GetComponent<AudioSource>();
            if (engine != null && engine.isPlaying)
                parts.Add(string.Format(Inv, "engine pitch {0:0.00}", engine.pitch));
            if (EngineHost.Find("GlassParticle") != null)
                parts.Add("glass broken");
            return string.Join(", ", parts);
        }

        /// <summary>The menu camera's turn (pitch, yaw of the rotation centre) and zoom (arm distance).</summary>
        public static void PrintCamera(TextWriter o)
        {
            var move = UnityEngine.Object.FindObjectOfType<CameraMove>();
            if (move == null)
                return;
            Vector3 e = move.CenterCameraRotation.eulerAngles;
            o.WriteLine(string.Format(Inv, "camera turn pitch {0:0.0} yaw {1:0.0}, zoom {2:0.0}",
                Angle(e.x), Angle(e.y), move.transform.localPosition.z));
        }

        /// <summary>
        /// The inspector's view of an object after an editor action: each object of its tree with
        /// position, scale and scripts.
        /// </summary>
        public static void PrintInspector(TextWriter o, Transform t, string indent = "  ")
        {
            var names = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
            Vector3 p = t.position, s = t.localScale;
            o.WriteLine(string.Format(Inv, "{0}{1} at ({2:0.0}, {3:0.0}, {4:0.0}) scale ({5:0.0}, {6:0.0}, {7:0.0}): {8}",
                indent, t.name, p.x, p.y, p.z, s.x, s.y, s.z, string.Join(", ", names)));
            foreach (Transform child in Children(t))
                PrintInspector(o, child, indent + "  ");
        }

        static float Angle(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }

        /// <summary>
        /// Debug.Log output, each message prefixed with "log: "; an exception keeps only the game's
        /// own frames of its trace, at most three.
        /// </summary>
        public sealed class LogWriter : TextWriter
        {
            readonly TextWriter inner;

            public LogWriter(TextWriter inner)
            {
                this.inner = inner;
            }

            public override Encoding Encoding => inner.Encoding;

            public override void WriteLine(string value)
            {
                string[] lines = (value ?? "").Replace("\r", "").Split('\n');
                inner.WriteLine("log: " + lines[0]);
                foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0 && !l.Contains(" System.")
                    && !l.Contains(" UnityEngine.") && !l.Contains(" DG.Tweening.")).Take(3))
                    inner.WriteLine("log:   " + line.Trim());
            }

            public override void Write(char value)
            {
                inner.Write(value);
            }
        }
    }
}
