/*
 * GameHost plays a scripted player against the engine's simulated frame loop. Start clears the
 * static state of the engine, prefs, packs and localization, registers the five scene builders,
 * loads "preload" and runs one second of frames. Every command works through the engine: Tap
 * invokes a button's onClick, Back presses Escape, and Pause broadcasts OnApplicationPause. Most
 * commands then call Wait(1), so the game reacts before the next command is read. Tap and Show
 * walk the same tree of active objects under Engine.Roots. Execute turns text lines into these
 * calls and saves prefs through Quit when the run ends, either by the quit command or because the
 * game asked to quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game as the engine would: registers the scene builders, starts in "preload", and
/// plays a player's commands (tap, back, pause, resume, wait, show, quit). Program drives it from
/// the console, the tests drive it directly.
/// </summary>
public class GameHost
{
    private readonly TextWriter output;

    public GameHost(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>A new run of the game, as a new process would start it, with prefs kept in prefsFile.</summary>
    public void Start(string prefsFile)
    {
        // The resets run before the builders are registered and preload is loaded, so a second
        // Start in the same process, as in the tests, does not see state left by the first run.
        Engine.Reset();
        PlayerPrefs.UseFile(prefsFile);
        PacksLoader.Reset();
        LocalizationManager.Reset();
        Engine.sceneBuilders["preload"] = PreloadScene.Build;
        Engine.sceneBuilders["menu"] = MenuScene.Build;
        Engine.sceneBuilders["packs"] = PacksScene.Build;
        Engine.sceneBuilders["levels"] = LevelsScene.Build;
        Engine.sceneBuilders["gameplay"] = GameplayScene.Build;
        // Every scene change is echoed as "scene: NAME", which is how the console or a test sees
        // the game move between screens.
        Engine.sceneLoaded = name => output.WriteLine("scene: " + name);
        Engine.LoadSceneNow("preload");
        // One second of frames lets the preload scene run before the first command is played.
        Wait(1);
    }

    public bool IsRunning { get { return !Engine.quitRequested; } }

    public void Wait(float seconds)
    {
        // Seconds are rounded to whole frames. For example, with a frame time of 0.02 s, "wait
        // 0.5" runs 25 frames, and a wait shorter than half a frame runs none. The loop also stops
        // as soon as quit is requested.
        int frames = (int)Math.Round(seconds / Engine.FRAME_TIME);
        for (int i = 0; i < frames && !Engine.quitRequested; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Clicks the index-th active button named name, if it is interactable.</summary>
    public bool Tap(string name, int index = 0)
    {
        // Matches are gathered depth first across the roots, so the index counts same-named
        // buttons in tree order. The coin shop has five "buyCoins" rows, and "tap buyCoins 2"
        // clicks the third one that is active.
        List<Button> found = new List<Button>();
        foreach (GameObject root in Engine.Roots())
        {
            FindButtons(root, name, found);
        }
        bool clicked = false;
        // A missing or disabled button only prints a message and returns false; the one-second
        // Wait below still runs.
        if (index >= found.Count)
        {
            output.WriteLine("no button " + name + (index > 0 ? " " + index : ""));
        }
        else if (!found[index].interactable)
        {
            output.WriteLine(name + " is off");
        }
        else
        {
            found[index].onClick.Invoke();
            clicked = true;
        }
        Wait(1);
        return clicked;
    }

    private static void FindButtons(GameObject go, string name, List<Button> found)
    {
        // Returning at an inactive object skips its whole subtree, so the buttons of a closed
        // dialog can neither be found nor tapped.
        if (!go.activeSelf)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        // Only objects that carry a Button count. SceneKit.Press gives a button a child label of
        // the same name, and that label is skipped because it has no Button.
        if (go.name == name && button != null)
        {
            found.Add(button);
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            FindButtons(go.transform.GetChild(i).gameObject, name, found);
        }
    }

    public void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Wait(1);
    }

    public void Pause(bool paused)
    {
        Engine.Broadcast("OnApplicationPause", paused);
        Wait(1);
    }

    public string Show()
    {
        StringBuilder text = new StringBuilder("scene: " + Engine.currentScene + "\n");
        foreach (GameObject root in Engine.Roots())
        {
            Describe(root, text);
        }
        return text.ToString();
    }

    private static void Describe(GameObject go, StringBuilder text)
    {
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        // An active object whose CanvasGroup alpha is 0 is left out, together with its children.
        // This covers a dialog that has just been shown at alpha 0 and not yet faded in.
        if (!go.activeSelf || (group != null && group.alpha == 0))
        {
            return;
        }
        Text label = go.GetComponent<Text>();
        Button button = go.GetComponent<Button>();
        Image image = go.GetComponent<Image>();
        string line = null;
        // A visible Text wins over the button form, and a Text with zero alpha falls through to
        // the button form. A level mark with no Text shows as "[mark] <glass>", and "(off)" is
        // added after a disabled button.
        if (label != null && label.color.a > 0)
        {
            line = go.name + ": " + label.text;
        }
        else if (button != null)
        {
            line = "[" + go.name + "]" + (button.interactable ? "" : " (off)");
        }
        if (image != null && image.sprite != null && image.sprite.name != null)
        {
            line = (line ?? go.name) + " <" + image.sprite.name + ">";
        }
        if (line != null)
        {
            text.Append(line).Append('\n');
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Describe(go.transform.GetChild(i).gameObject, text);
        }
    }

    public void Quit()
    {
        // Quit only saves the prefs. It does not stop the engine, and Execute and Program decide
        // when to stop reading commands.
        PlayerPrefs.Save();
    }

    /// <summary>Plays one command line; false once the run has ended.</summary>
    public bool Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces act as one separator. A blank line does
        // nothing and keeps the run going.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "tap":
                if (words.Length < 2)
                {
                    output.WriteLine("usage: tap NAME [N]");
                    break;
                }
                Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                break;
            case "back":
                Back();
                break;
            case "pause":
                Pause(true);
                break;
            case "resume":
                Pause(false);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same way under any locale. "wait"
                // with no number waits one second.
                Wait(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1);
                break;
            case "show":
                output.Write(Show());
                Wait(1);
                break;
            case "quit":
                Quit();
                // "quit" saves and ends at once, without going through the IsRunning check below.
                return false;
            default:
                output.WriteLine("commands: tap NAME [N], back, pause, resume, wait S, show, quit");
                break;
        }
        // A command can make the game request quit itself. In that case prefs are saved here and
        // false is returned, so the caller stops reading.
        if (!IsRunning)
        {
            Quit();
        }
        return IsRunning;
    }
}
