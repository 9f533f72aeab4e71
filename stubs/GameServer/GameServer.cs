// Stands in for the game's notice server (it is not here): the notices and the ad types come
// from data files that a user edits, and data-transfer codes are kept while it runs. The game
// reaches it through its http_proxy setting, so Define's URLs stay as they are.
using System.Collections.Concurrent;

public static class GameServer {
    /// <summary>Usage: GameServer [url, default http://127.0.0.1:8080] [data folder, default data/ beside it].</summary>
    public static void Main(string[] args) =>
        Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8080", args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data")).WaitForShutdown();

    public static WebApplication Start(string url, string dataFolder) {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add(url);
        var kept = new ConcurrentDictionary<string, (string name, string date)>();
        IResult DataFile(string file) => Results.Text(File.ReadAllText(Path.Combine(dataFolder, file)), "application/json");

        app.MapGet("/", () => DataFile("notices.json"));
        app.MapGet("/adType_index", () => DataFile("adtype.json"));
        app.MapGet("/dataTransfer_add", (string name, string date_text) => {
            string code;
            do code = Random.Shared.Next(100000, 1000000).ToString(); while (!kept.TryAdd(code, (name, date_text)));
            return Results.Json(new { title = "Save code", text = "Your code is " + code + ". Enter it on the new phone.", code });
        });
        // An unknown code gets an answer that is not JSON.
        app.MapGet("/dataTransfer_get", (string code) =>
            kept.TryGetValue(code, out var data) ? Results.Json(new { name = data.name, date_text = data.date }) : Results.Text("unknown code"));
        app.Start();
        return app;
    }
}
