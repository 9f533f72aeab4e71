using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, frames at a fixed time and no sleeping, in a new data folder,
/// with the server stand-in on 127.0.0.1 reached through http_proxy.
/// </summary>
public abstract class GameTest {
    static readonly string serverData = Directory.CreateTempSubdirectory().FullName;
    static readonly string proxy = StartServer();
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();

    static string StartServer() {
        ServerData("[]", AdTypes("admob", "admob", "imobile", "imobile"));
        return GameServer.Start("http://127.0.0.1:0", serverData).Urls.First();
    }

    protected GameTest() {
        Console.SetOut(output);
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        ServerData("[]", AdTypes("admob", "admob", "imobile", "imobile"));
    }

    protected static void ServerData(string notices, string adTypes) {
        File.WriteAllText(Path.Combine(serverData, "notices.json"), notices);
        File.WriteAllText(Path.Combine(serverData, "adtype.json"), adTypes);
    }

    protected static string AdTypes(string banner, string inst, string native, string dialog) =>
        $"{{\"banner_type\":\"{banner}\",\"inst_type\":\"{inst}\",\"nativead_type\":\"{native}\",\"dialogad_type\":\"{dialog}\"}}";

    /// <summary>PlayerPrefs of a pet named Bun, first saved days ago and last run a day ago.</summary>
    protected void Pet(double days = 2, double waterDays = 1, int food = 80, double foodDays = 0) =>
        Prefs(("INIT_BOOT_SAVE_KEY", "1"), ("firstBootFlag", "1"), ("playerType", "1"), ("playerName", "Bun"),
            ("firstSaveDate", Ago(days)), ("lastSaveDate", Ago(1)), ("lastWaterChangeDate", Ago(waterDays)),
            ("hungryParam", food.ToString()), ("lastHungryParamUpdateDate", Ago(foodDays)));

    protected void Prefs(params (string key, string value)[] prefs) =>
        File.AppendAllLines(Path.Combine(data, "PlayerPrefs.txt"), prefs.Select(p => p.key + "=" + p.value));

    protected static string Ago(double days) => DateTime.Now.AddDays(-days).ToBinary().ToString();

    protected void Boot(float seconds = 1) => Boot(data, seconds);

    protected static void Boot(string folder, float seconds = 1) {
        Host.Boot(folder);
        Run(seconds);
    }

    protected static void Run(float seconds) => Host.Wait(seconds);

    /// <summary>Typed commands, a frame after each, as the host's loop takes them.</summary>
    protected static void Do(params string[] commands) {
        foreach (var command in commands) {
            Host.Do(command);
            Host.Frame();
        }
    }

    protected static bool Until(Func<bool> condition, float seconds = 10) {
        for (float t = 0; t < seconds && !condition(); t += 1 / 60f) Host.Frame();
        return condition();
    }

    protected static string Look => Host.Look();
    protected string Out => output.ToString();
    protected static string[] Dialogs => DialogManager.Instance.open.Select(d => d.title + " " + d.message).ToArray();
    protected static string Anim => Find<Player>().GetComponentInChildren<Animator>().state;
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>A seed whose first draw passes the check.</summary>
    protected static int Seed(Func<System.Random, bool> firstDraw) => Enumerable.Range(0, 1000).First(s => firstDraw(new System.Random(s)));
}
