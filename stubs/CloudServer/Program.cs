/*
 * Stand-in for the company's cloud account service, for running CynoTo on this machine. It signs
 * users in against users.json in this folder, registers simulators under a new ID each time, and
 * keeps each simulator's registration and last posted setup record in sims.json, also here.
 * It listens on http://127.0.0.1:5080, the address in CynoTo's App.config, or on the URL given
 * as its first argument.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
string folder = app.Environment.ContentRootPath;
string simsPath = Path.Combine(folder, "sims.json");
var simsLock = new object();

JsonObject LoadSims() => File.Exists(simsPath) ? JsonNode.Parse(File.ReadAllText(simsPath)).AsObject() : new JsonObject();
void SaveSims(JsonObject sims) => File.WriteAllText(simsPath, sims.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));

// The user's LoginInfo, or 401 for a wrong username or password
app.MapPost("/login", (JsonObject login) =>
{
    JsonArray users = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "users.json"))).AsArray();
    JsonNode user = users.FirstOrDefault(u => (string)u["Username"] == (string)login["username"] && (string)u["Password"] == (string)login["password"]);
    return user == null ? Results.Unauthorized() : Results.Text(user["LoginInfo"].ToJsonString(), "application/json");
});

// Registers a simulator and answers its new ID, one above the highest kept
app.MapPost("/sims", (JsonObject registration) =>
{
    if (string.IsNullOrWhiteSpace((string)registration["simName"])) { return Results.BadRequest(); }
    lock (simsLock)
    {
        JsonObject sims = LoadSims();
        int simId = sims.Select(sim => int.TryParse(sim.Key, out int id) ? id : 0).DefaultIfEmpty(1000).Max() + 1;
        registration["registered"] = DateTime.UtcNow.ToString("o");
        sims[simId.ToString()] = new JsonObject { ["registration"] = registration };
        SaveSims(sims);
        return Results.Text(simId.ToString());
    }
});

// Keeps the posted setup record of a simulator
app.MapPost("/sims/{simId}/config", (string simId, JsonObject record) =>
{
    lock (simsLock)
    {
        JsonObject sims = LoadSims();
        if (sims[simId] is not JsonObject sim)
        {
            sim = new JsonObject();
            sims[simId] = sim;
        }
        record["saved"] = DateTime.UtcNow.ToString("o");
        sim["config"] = record;
        SaveSims(sims);
    }
    return Results.Ok();
});

app.Run(args.FirstOrDefault() ?? "http://127.0.0.1:5080");
