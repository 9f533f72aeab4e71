// The start's commands: each typed line becomes what a player does (a click, a tap, typing, an
// answer to a native dialog) or prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
    const float FrameTime = 1 / 60f;
    /// <summary>Frames at about 60 a second; without it they run at once with a fixed frame time.</summary>
    public static bool realTime;

    public static void Boot(string dataFolder) {
        Engine.Reset(dataFolder);
        DialogManager.Instance.open.Clear();
        Scenes.Register();
        Application.LoadLevel(0);
        Frame();
    }

    public static void Frame() {
        // Without real time a frame waits for the requests in flight, so that a run does not
        // depend on the network's speed.
        while (!realTime && WWW.Pending > 0) Thread.Sleep(1);
        Engine.Frame(FrameTime);
        if (realTime) Thread.Sleep(16);
    }

    public static void Wait(float seconds) {
        for (float t = 0; t < seconds && !Engine.quit; t += FrameTime) Frame();
    }

    public static void Do(string line) {
        var words = line.Trim().Split(' ', 2);
        var arg = words.Length > 1 ? words[1] : "";
        try {
            switch (words[0]) {
            case "press":
                var button = Find<Button>().FirstOrDefault(b => b.gameObject.name == arg);
                if (button == null) Console.WriteLine("no button " + arg + " to press");
                else button.onClick.Invoke();
                break;
            case "tap":
                var xy = arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1], 0);
                Input.tapped = true;
                UnityEngine.Object.FindObjectOfType<Player>()?.OnUserTap();
                break;
            case "type":
                var field = Find<InputField>().FirstOrDefault();
                if (field == null) Console.WriteLine("no input field is open");
                else field.text = arg.Replace("\\n", "\n");
                break;
            case "yes":
            case "no":
                if (DialogManager.Instance.open.Count == 0) Console.WriteLine("no dialog is open");
                else DialogManager.Instance.Answer(words[0] == "yes");
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                break;
            case "wait":
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "look":
                Console.WriteLine(Look());
                break;
            default:
                Console.WriteLine("commands: press NAME, tap X Y, type TEXT, yes, no, pause, resume, wait SECONDS, look, exit");
                break;
            }
        } catch (Exception e) {
            Debug.Log(e);
        }
    }

    static T[] Find<T>() where T : class => Engine.Live().Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>What is on the screen, a line each: texts, buttons, dialogs and panels, the pet,
    /// food and dirt, the fade colour and the ads.</summary>
    public static string Look() {
        var lines = new System.Collections.Generic.List<string> {
            "texts: " + string.Join(" | ", Find<Text>().Where(t => t.text != "").Select(t => t.gameObject.name + "=" + t.text.Replace("\n", " "))),
            "buttons: " + string.Join(" ", Find<Button>().Select(b => b.gameObject.name)),
        };
        lines.AddRange(Find<InputField>().Select(f => "input: " + f.text));
        lines.AddRange(DialogManager.Instance.open.Select(d => "dialog: " + d.title + " " + d.message.Replace("\n", " ") + " [" + string.Join("] [", d.buttons) + "]"));
        lines.Add("panels: " + string.Join(" ", Engine.Live().Where(g => g.name.Contains("panel") || g.name.Contains("dialog")).Select(g => g.name)));
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player) lines.Add("pet: " + (Vector2)player.transform.position + " " + player.GetComponentInChildren<Animator>().state);
        lines.Add("food: " + Find<Food>().Length + " dirt: " + Engine.Live().Count(g => g.name == "dirt(Clone)"));
        var fade = UnityEngine.Object.FindObjectOfType<CameraFade>();
        if (fade && fade.color.a > 0) lines.Add("fade: " + fade.color);
        lines.Add("ads: " + string.Join(" ", Engine.Live().Where(g => g.name.StartsWith("ad_") && g.name.EndsWith("(Clone)")).Select(g => g.name)));
        return string.Join("\n", lines);
    }
}
