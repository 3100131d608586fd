/*
 * Drives the game from a console. Start builds the scene with Scene.Build, sends a focus gain and
 * advances one frame. Main then reads lines until input ends or a quit is requested, and hands
 * each line to Execute. Run dispatches on the first word of the line. Every command that changes
 * state ends by advancing Host, so its effects are visible before the next command is read. Click,
 * type, key and mouse act on objects found through Scene.Find, while show and table read state
 * back as text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.SimpleAndroidNotifications;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, sends the first focus as a phone does, then turns typed commands
/// into taps, keys and frames, and prints what the screen would show.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // A path given after --prefs selects the preferences file; otherwise prefs.txt is opened
        // relative to the working directory.
        int prefs = Array.IndexOf(args, "--prefs");
        Start(prefs >= 0 ? args[prefs + 1] : "prefs.txt");
        Console.WriteLine("Ready. Commands: click, type, key, mouse, wait, focus, pause, show, table, quit.");
        string line;
        // The quitRequested check comes before ReadLine, so a quit command ends the loop without
        // reading another line; end of input (ReadLine returning null) ends it too.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
    }

    public static void Start(string prefsPath)
    {
        Scene.Build(prefsPath);
        // Focus is sent before the first frame, so scripts that handle OnApplicationFocus have
        // received it by the time the frame runs.
        Host.Send("OnApplicationFocus", true);
        Host.Frame();
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Splitting with empty entries removed means repeated spaces do not create empty words,
        // and a blank line prints nothing.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            // Run also receives the whole trimmed line, because type needs the text with its inner
            // spaces intact.
            string output = Run(w, line.Trim());
            // Commands that return an empty string print nothing at all, not even a newline.
            return output == "" ? "" : output + "\n";
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            return "error: " + e.Message + "\n";
        }
    }

    static GameObject Object(string name)
    {
        // Find is tried by full path first and then by bare name; when nothing matches, the
        // ArgumentException is reported by Execute.
        return Scene.Find(name) ?? throw new ArgumentException("no object named " + name);
    }

    static string Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "click":
                // "click name" presses the object's Button. "click name Method [arg]" calls a
                // public method on one of the object's scripts instead.
                return w.Length == 2 ? Press(Object(w[1])) : Call(Object(w[1]), w[2], w.Length > 3 ? w[3] : null);
            case "type":
                // The typed text is whatever follows the first occurrence of the object name in
                // the line. For example, "type avSel_inputField Sam Lee" sets the field to "Sam
                // Lee".
                Object(w[1]).GetComponent<InputField>().text = line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim();
                Host.Frame();
                return "";
            case "key":
                // The key must be a KeyCode member name such as Escape. Enum.Parse is
                // case-sensitive here, so "escape" raises ArgumentException.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                Host.Frame();
                return "";
            case "mouse":
                return Mouse(w);
            case "wait":
                // The seconds are parsed with the invariant culture, so "0.5" means half a second
                // in any locale.
                Host.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return "";
            case "focus":
            case "pause":
                // bool.Parse accepts true or false in any letter case; any other word raises
                // FormatException.
                Host.Send(w[0] == "focus" ? "OnApplicationFocus" : "OnApplicationPause", bool.Parse(w[1]));
                Host.Frame();
                return "";
            case "show":
                // With an object name this shows that one object; without it, this shows every
                // visible text, the pending notifications and the music state.
                return w.Length > 1 ? ShowObject(Object(w[1])) : Show();
            case "table":
                return TableState();
            case "quit":
                // Quit only requests the exit; Main's loop condition is what stops reading.
                Application.Quit();
                return "";
        }
        throw new ArgumentException("unknown command " + w[0]);
    }

    static string Press(GameObject go)
    {
        Button button = go.GetComponent<Button>() ?? throw new ArgumentException(go.name + " is not a button");
        // An inactive or non-interactable button returns a message and no frame runs. A component
        // that is not a button at all throws instead.
        if (!go.activeInHierarchy || !button.interactable) return go.name + " is not interactable";
        button.onClick.Invoke();
        Host.Frame();
        return "";
    }

    /// <summary>A button the scripts don't hold: its method on the object's scripts, with the argument parsed.</summary>
    static string Call(GameObject go, string method, string arg)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            // Each script on the object is searched in component order. The first public method
            // with this name whose parameter count matches (0 without an argument, 1 with one) is
            // the one called.
            MethodInfo m = mb.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] parameters = null;
            if (arg != null)
            {
                Type type = m.GetParameters()[0].ParameterType;
                // For a component parameter, the argument names another object and that object's
                // component of the parameter type is passed. Any other parameter type is
                // converted, for example "3" becomes 3 for an int.
                parameters = new[] { typeof(Component).IsAssignableFrom(type) ? Object(arg).GetComponent(type)
                    : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
            }
            try
            {
                m.Invoke(mb, parameters);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method is recorded in Host.Errors and
                // reported, and no frame runs after it.
                Host.Errors.Add(e.InnerException);
                return "error: " + e.InnerException.Message;
            }
            Host.Frame();
            return "";
        }
        throw new ArgumentException(go.name + " has no method " + method);
    }

    /// <summary>The pointer at world point X Y (or on the object) sent to that object, then one frame.</summary>
    static string Mouse(string[] w)
    {
        GameObject go = Object(w[2]);
        Vector3 point = w.Length > 4 ? new Vector3(float.Parse(w[3], CultureInfo.InvariantCulture), float.Parse(w[4], CultureInfo.InvariantCulture), 0)
            : go.transform.position;
        // The pointer's screen position is set before the message is sent, so OnMouse handlers
        // that read Input.mousePosition see this point.
        Input.mousePosition = Camera.main.WorldToScreenPoint(point);
        string message = w[1] switch { "down" => "OnMouseDown", "drag" => "OnMouseDrag", "up" => "OnMouseUp", "exit" => "OnMouseExit", _ => throw new ArgumentException("mouse down|drag|up|exit") };
        go.SendMessage(message);
        Host.Frame();
        return "";
    }

    static string Text(GameObject go)
    {
        // TextMeshPro text is preferred over legacy Text. Null means the object has neither
        // component, and Show uses that to skip the object.
        return go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<Text>()?.text;
    }

    static string Show()
    {
        var sb = new StringBuilder();
        // Only active objects that carry text are listed. Newlines are flattened so each object
        // stays on one output line.
        foreach (GameObject go in GameObject.All.Where(g => g.activeInHierarchy && Text(g) != null))
        {
            sb.AppendLine(Scene.Path(go) + ": " + Text(go).Replace("\n", " "));
        }
        foreach (PendingNotification n in NotificationManager.Pending)
        {
            sb.AppendLine("notification: " + n.Title + " / " + n.Message + " at " + n.DueTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
        }
        AudioSource music = Scene.Game.soundManager.musicSource;
        // Volume uses "0.##", so 0.5 prints as 0.5 and 1 prints as 1.
        sb.Append("music: " + (music.isPlaying ? "playing" : "stopped") + ", volume " + music.volume.ToString("0.##", CultureInfo.InvariantCulture));
        return sb.ToString();
    }

    static string ShowObject(GameObject go)
    {
        var sb = new StringBuilder(Scene.Path(go) + ": active " + go.activeInHierarchy + ", position " + go.transform.position);
        Image image = go.GetComponent<Image>();
        // The sprite comes from the Image when one exists, otherwise from a SpriteRenderer.
        Sprite sprite = image != null ? image.sprite : go.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null) sb.Append(", sprite " + sprite.name);
        if (image != null) sb.Append(", fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + ", alpha " + image.color.a.ToString("0.##", CultureInfo.InvariantCulture));
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        // A CanvasGroup adds its own alpha after the Image's alpha, so an object with both
        // components prints two alpha values.
        if (group != null) sb.Append(", alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null) sb.Append(", interactable " + selectable.interactable);
        if (Text(go) != null) sb.Append(", text " + Text(go));
        return sb.ToString();
    }

    static string TypeName(int type)
    {
        switch (type)
        {
            case Utils.CUE_BALL: return "cue";
            case Utils.FULL_BALL: return "full";
            case Utils.STRIPED_BALL: return "striped";
            case Utils.BLACK_BALL: return "black";
            // Any value other than the four ball constants prints as open.
            default: return "open";
        }
    }

    static string TableState()
    {
        var sb = new StringBuilder();
        // The cue ball is listed first, followed by the numbered balls in table order.
        foreach (Ball ball in new[] { Scene.Table.cueBall }.Concat(Scene.Table.balls))
        {
            // Positions are taken relative to the game root, so they read as table coordinates
            // whatever the root's world position is.
            Vector2 p = ball.transform.position - Scene.UI.game.transform.position;
            // A ball counts as potted when it is inactive or sits on layer 13.
            bool potted = !ball.gameObject.activeInHierarchy || ball.gameObject.layer == 13;
            sb.AppendLine("ball " + ball.ballNumber + " " + TypeName(ball.ballType) + " " + p + (potted ? " potted" : " on table"));
        }
        GameController game = Scene.Game;
        // When actualPlayer is neither the human nor the AI constant, the turn prints as balls
        // rolling.
        string turn = game.actualPlayer == Utils.PLAYER_HUMAN ? "human" : game.actualPlayer == Utils.PLAYER_AI ? "ai" : "balls rolling";
        sb.AppendLine("turn: " + turn + (game.isGameStarted ? "" : " (no match running)"));
        sb.AppendLine("groups: human " + TypeName(game.userBallType) + ", ai " + TypeName(game.aiBallType));
        sb.Append("foul: " + (game.isFaul ? "yes, ball in hand" : "no"));
        return sb.ToString();
    }
}
