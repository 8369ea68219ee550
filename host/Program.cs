// The start: does Unity's part. Loads scene 1 (main menu) or the scene given as first argument (scene 2 takes
// the boss as second argument), runs frames at a fixed step and passes on the player's input, one command a
// line from standard input: click NAME, key NAME, wait SECONDS, show.
using System;
using System.Linq;
using GameScripts;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every frame the host runs, whether at start-up or after click, key or wait, advances game time
/// by this fixed step of one sixtieth of a second.
/// </summary>
public static class Program {
    public const float Step = 1f / 60;

    public static void Main(string[] args) {
        // Register throws ArgumentException on an unknown boss name before any scene loads, even
        // when scene 1 is asked for. It must run before LoadScene because the builder for scene 2
        // is what Register installs.
        Scenes.Register(args.Length > 1 ? args[1] : "Slender");
        // int.Parse throws on a first argument that is not a whole number, so a bad scene number
        // ends the program before any command is read.
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 1);
        // One frame runs before the first command is read, so even an immediate show reports the
        // scene after a frame.
        Engine.Frame(Step);
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Splitting into at most two parts keeps everything after the first space as the
            // argument, so names with spaces such as "Main Camera" stay whole; for "click  btPlay"
            // the parts are "click" and " btPlay", and the trim gives "btPlay".
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0]) {
                case "click":
                    if (!Click(arg)) Console.WriteLine("nothing to click named " + arg);
                    break;
                case "key":
                    if (!Enum.TryParse<KeyCode>(arg, out var key)) Console.WriteLine("no key named " + arg);
                    Input.Press(key);
                    Engine.Frame(Step);
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse the same on any system locale; a
                    // value that is not a number throws out of Main, and then the preferences
                    // below are not saved.
                    Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                // A blank or all-space line trims to an empty command and is skipped without
                // running a frame.
                case "":
                    break;
                default:
                    Console.WriteLine("commands: click NAME, key NAME, wait SECONDS, show");
                    break;
            }
        }
        // Preferences are saved once, only after standard input ends.
        PlayerPrefs.Save();
    }

    public static void Wait(float seconds) {
        // The loop adds Step to t while t is below seconds, so wait 1 runs about 60 frames, and
        // wait 0 or a negative value runs none.
        for (var t = 0f; t < seconds; t += Step) Engine.Frame(Step);
    }

    // Clicks the shown Button, or flips the shown Toggle, of that name; then a frame runs.
    public static bool Click(string name) {
        // Both lookups need the control to be interactable. When a Button and a Toggle share the
        // name the Button wins, and among duplicates the first one FindObjectsOfType lists is
        // used.
        var button = Shown<Button>().FirstOrDefault(b => b.name == name && b.interactable);
        var toggle = Shown<Toggle>().FirstOrDefault(t => t.name == name && t.interactable);
        if (button) button.onClick.Invoke();
        else if (toggle) toggle.isOn = !toggle.isOn;
        else return false;
        // A frame runs only when something was clicked; a failed click leaves game time where it
        // was.
        Engine.Frame(Step);
        return true;
    }

    /// <summary>
    /// Lists the shown objects in a fixed order: texts, buttons, toggles, image fills, sprites,
    /// Spine skeletons, then lines. Positions are cast to Vector2, so z never appears.
    /// </summary>
    public static string Show() {
        var screen = new System.Text.StringBuilder();
        foreach (var text in Shown<Text>()) screen.AppendLine(text.name + ": " + text.text);
        foreach (var button in Shown<Button>()) screen.AppendLine("[" + button.name + "]");
        foreach (var toggle in Shown<Toggle>()) screen.AppendLine("[" + toggle.name + "] " + (toggle.isOn ? "on" : "off"));
        foreach (var image in Shown<Image>()) screen.AppendLine(image.name + " fill " + image.fillAmount);
        foreach (var sprite in Shown<SpriteRenderer>()) {
            var animator = sprite.GetComponent<SpriteAnimator>();
            // A sprite gets animation and frame details only while its SpriteAnimator is playing.
            var playing = animator && animator.isPlaying ? " plays " + animator.currentAnimation.name + " frame " + animator.currentFrame : "";
            screen.AppendLine(sprite.name + " at " + (Vector2)sprite.transform.position + playing);
        }
        foreach (var skeleton in Shown<SkeletonAnimation>()) {
            // Only track 0 is reported; when nothing plays there GetCurrent gives null and just
            // the position is printed.
            var entry = skeleton.state.GetCurrent(0);
            screen.AppendLine(skeleton.name + " at " + (Vector2)skeleton.transform.position + (entry != null ? " plays " + entry.animation.name : ""));
        }
        // Lines whose start colour has zero alpha are left out, and only the first two points of
        // each line are printed.
        foreach (var line in Shown<LineRenderer>().Where(l => l.startColor.a > 0))
            screen.AppendLine(line.name + " from " + (Vector2)line.GetPosition(0) + " to " + (Vector2)line.GetPosition(1));
        return screen.ToString();
    }

    // Active objects that no hidden CanvasGroup above them hides.
    static T[] Shown<T>() where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().Where(c => {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha <= 0) return false;
            return true;
        }).ToArray();
}
