// The start: builds the scenes, runs the frames at about 60 a second, and takes the typed
// commands between frames (README.md lists them). The end of input ends it, as does the game's Quit.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

Host.realTime = true;
Host.Boot(Application.persistentDataPath);
var lines = new BlockingCollection<string>();
new Thread(() => {
    string typed;
    while ((typed = Console.ReadLine()) != null) lines.Add(typed);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();
while (!Engine.quit && !lines.IsCompleted) {
    if (lines.TryTake(out var line)) {
        Console.WriteLine("> " + line);
        if (line.Trim() == "exit") break;
        Host.Do(line);
    }
    Host.Frame();
}
