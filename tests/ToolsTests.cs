/*
 * Runs the example as a separate process through Play and checks its printed output: the Tab
 * screenshot, the editor helpers' menu commands, gizmo drawing, the debug log and the animated
 * menu widgets. Each test uses a new Play with its own folder, so saves and screenshots from other
 * tests cannot mix in.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The tools and widgets: screenshot, the editor helpers' context menus, gizmos and UI effects.</summary>
    public class ToolsTests
    {
        [Fact]
        public void TabTakesAScreenshotFile()
        {
            var play = new Play();
            string output = play.Run("key Tab");
            Assert.Contains("screenshot saved", output);
            // The folder is new for this test, so exactly one png means this key press wrote it.
            Assert.Single(Directory.GetFiles(play.Folder, "*.png"));
        }

        [Fact]
        public void EditorHelpersRunFromTheirMenusAndDebugLogWritesAfterInit()
        {
            string output = new Play().Run("menu MainCamera Create", "menu MainCamera Remove", "menu CopyTransform Copy",
                "gizmos", "menu DebugLog Init", "menu DebugLog Log hello");
            // After keeps only the lines printed after that command, so each assert sees one
            // command's effect.
            Assert.Contains("BloomOptimized", Play.After(output, "menu MainCamera Create"));
            Assert.DoesNotContain("BloomOptimized", Play.After(output, "menu MainCamera Remove"));
            // The copy takes the example's transforms, child by child.
            Assert.Contains("CopyTransformPart1 at (6.0, 4.0, 2.0) scale (1.3, 1.2, 1.1)", Play.After(output, "menu CopyTransform Copy"));
            // The gizmo line is searched in the whole output, since no single command sets it
            // apart.
            Assert.Contains("gizmo: sphere (0.0, 1.0, 0.0) r=0.2 RGBA(1.000, 0.000, 0.000, 1.000)", output);
            Assert.Contains("text DebugLog: hello", Play.After(output, "menu DebugLog Log hello"));
        }

        [Fact]
        public void WidgetsWobblePulseAndMirrorText()
        {
            string output = new Play().Run("tap bFastOpen", "wait 2", "tap bStart", "wait 0.3", "wait 0.4", "tap bGarage");
            // Two samples a short time apart must show different scales while the widgets pulse.
            string first = Play.After(output, "wait 0.3"), second = Play.After(output, "wait 0.4");
            // Returns the " xN" scale suffix, or an empty string when the element is printed
            // unscaled.
            string Scale(string screen, string pattern) => Regex.Match(screen, pattern).Groups[1].Value;
            Assert.NotEqual(Scale(first, @"bPlay( x[\d.]+)? \[PLAY\]"), Scale(second, @"bPlay( x[\d.]+)? \[PLAY\]"));
            Assert.NotEqual(Scale(first, @"<Important( x[\d.]+)?>"), Scale(second, @"<Important( x[\d.]+)?>"));
            string garage = Play.After(output, "tap bGarage");
            Assert.Contains("text CarName: Hatchback", garage);
            // The shadow text must match the car name.
            Assert.Contains("text CarNameShadow: Hatchback", garage);
        }
    }
}
