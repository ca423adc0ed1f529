/*
 * The example host does the engine's part: it loads the scene that Scene builds, runs frames at
 * 60 a second, takes one command a line for the buttons and drags, and prints the screen as text.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    const string Help = "commands: play, drag DX, wait S, sound, vibration, day, night, settings, dontshow, done, rate, retry, key X, key R, quit";

    public static void Main()
    {
        // Index 0 is the only scene registered. Engine.Load(0) here and any later
        // SceneManager.LoadScene(0) both run Scene.Build, and each load gives a fresh set of
        // objects.
        Engine.scenes[0] = Scene.Build;
        Engine.Load(0);
        Console.WriteLine(Help);
        PrintScreen();
        string line;
        // The loop ends at end of input, when ReadLine gives null, or on quit with any spaces
        // around it.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // An empty or unknown command, or a key that does not parse, returns false before any
            // frame runs. Help is printed and nothing in the game advances.
            if (Do(line))
                PrintScreen();
            else
                Console.WriteLine(Help);
        }
        // The stub PlayerPrefs reach their file only on Save, so values set during the run are
        // kept only when the loop ends here.
        PlayerPrefs.Save();
    }

    // Runs one command, then its frames: one, or S seconds' worth for wait.
    public static bool Do(string line)
    {
        // Runs of spaces are dropped, and any words after the second are ignored.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return false;
        string arg = words.Length > 1 ? words[1] : "";
        int frames = 1;
        LevelManager lm = Object.FindObjectOfType<LevelManager>();
        DayNight dn = Object.FindObjectOfType<DayNight>();
        GameSettigns gs = Object.FindObjectOfType<GameSettigns>();
        switch (words[0])
        {
            case "play": Object.FindObjectOfType<UIManager>().OnLevelStart(); break;
            case "drag": Drag(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            // This counts 60 frames to a second of game time: wait 0.5 runs 30 frames, and wait 0
            // runs none.
            case "wait": frames = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * 60); break;
            case "sound": gs.OnSoundButtonPressed(); break;
            case "vibration": gs.OnVibrationButtonPressed(); break;
            case "day": dn.LightOn(); break;
            case "night": dn.LightOff(); break;
            case "settings": dn.OnSettings(); break;
            case "dontshow": dn.dontShow.isOn = !dn.dontShow.isOn; break;
            case "done": dn.DoneButton(); break;
            case "rate": Object.FindObjectOfType<ExtLinks>().onRate(); break;
            case "retry": lm.Retry(); break;
            case "key":
                // Upper-casing lets key r match KeyCode.R. A missing argument fails the parse and
                // returns false.
                if (!Enum.TryParse(arg.ToUpperInvariant(), out KeyCode key))
                    return false;
                // Frame clears the held keys at its end, so GetKeyDown sees this key only during
                // the single frame that follows.
                Engine.Press(key);
                break;
            default: return false;
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        return true;
    }

    // Pointer down at the screen's centre, dragged dx pixels across, up; only on a shown input panel.
    static void Drag(float dx)
    {
        PlayerInput input = Object.FindObjectOfType<PlayerInput>();
        if (input == null)
            return;
        // With the stub's 1080 by 1920 screen the centre is (540, 960), so drag 100 ends at (640,
        // 960), and all three events arrive before the frame runs.
        Vector2 centre = new Vector2(Screen.currentResolution.width / 2f, Screen.currentResolution.height / 2f);
        Vector2 end = new Vector2(centre.x + dx, centre.y);
        input.OnPointerDown(new PointerEventData { position = centre });
        input.OnDrag(new PointerEventData { position = end });
        input.OnPointerUp(new PointerEventData { position = end });
    }

    static void PrintScreen()
    {
        Console.WriteLine("---- open: " + string.Join(", ", Scene.panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        // Parent and label names are printed together because several panels reuse names such as
        // Score and Target. Newlines are escaped to keep each label on one line.
        foreach (Text t in Scene.canvas.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy))
            Console.WriteLine("  " + t.transform.parent.name + "/" + t.name + ": \"" + t.text.Replace("\n", "\\n") + "\" " + t.color);
        Console.WriteLine("  camera background: " + Object.FindObjectOfType<Camera>().backgroundColor);
        LevelManager lm = Object.FindObjectOfType<LevelManager>();
        Vector3 player = lm.player.transform.position;
        Console.WriteLine("  player: " + player);
        Transform level = lm.levelParent;
        // Stairs are grouped into rows by rounding z over blockZSeparation, and rows from the
        // player's row forward are kept. With a separation of 2 and the player at z 3.9, the
        // cutoff is 2.9: key 2 (z 4) stays and key 1 (z 2) is dropped. Take keeps the first five
        // groups in the order their first stair appears among the children.
        var rows = Enumerable.Range(0, level.childCount).Select(i => level.GetChild(i).GetComponent<StairObject>())
            .GroupBy(s => Mathf.RoundToInt(s.transform.localPosition.z / lm.blockZSeparation))
            .Where(g => g.Key * lm.blockZSeparation > player.z - lm.blockZSeparation / 2f).Take(5);
        foreach (var row in rows)
            Console.WriteLine("  row " + row.Key + ": " + string.Join(" | ", row.OrderBy(s => s.transform.localPosition.x).Select(Cell)));
    }

    static string Cell(StairObject s)
    {
        // An inactive stair shows gone. A shown PerfectPoint, which Scene gives only to Normal
        // stairs, adds *; otherwise the score sprite's name, such as +3, is added. PadRight keeps
        // the columns aligned.
        string shown = !s.gameObject.activeSelf ? "gone" : s.stairType.ToString();
        if (s.perfectPoint != null && s.perfectPoint.activeSelf)
            shown += " *";
        else if (s.dispScoreImage.sprite != null)
            shown += " " + s.dispScoreImage.sprite.name;
        return shown.PadRight(14);
    }
}
