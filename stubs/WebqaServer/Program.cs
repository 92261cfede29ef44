// Stands in for the WEBQA server: it serves the client's HTTP calls (account login, user and monitor upsert,
// QA history, schedule tasks) from memory with ids it assigns, and its websocket (login, relayed messages).
// Two operator calls drive the clients: POST /api/execute sends an Execute command to every logged-in socket,
// POST /api/close-sockets closes them. Start it with: dotnet WebqaServer.dll --urls http://127.0.0.1:5000
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

const int Message = 0, Execute = 1, Error = 2;  // the client's MessageType values

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
app.UseWebSockets();

var gate = new object();
long nextId = 1;
var organizationUnits = new Dictionary<string, long>();
var users = new List<JsonObject>();
var monitors = new List<JsonObject>();
var histories = new List<JsonObject>();
var scheduleTasks = new List<JsonObject>();
var sockets = new ConcurrentDictionary<WebSocket, (SemaphoreSlim SendLock, string User)>();

// Stores the item under its own Id when that Id is known, else under the item matching on the key fields,
// else under a new Id; returns the stored item.
JsonObject Upsert(List<JsonObject> items, JsonObject item, params string[] keys)
{
    lock (gate)
    {
        var id = (long?)item["Id"];
        var old = items.FirstOrDefault(o => id != null && (long?)o["Id"] == id)
            ?? items.FirstOrDefault(o => keys.All(k => (string?)o[k] == (string?)item[k]));
        item["Id"] = old != null ? (long?)old["Id"] : nextId++;
        if (old != null)
        {
            items.Remove(old);
        }
        items.Add(item);
        return item;
    }
}

async Task Send(WebSocket socket, int messageType, string content)
{
    if (!sockets.TryGetValue(socket, out var entry))
    {
        return;
    }
    var json = new JsonObject { ["MessageType"] = messageType, ["Content"] = content }.ToJsonString();
    await entry.SendLock.WaitAsync();
    try
    {
        if (socket.State == WebSocketState.Open)
        {
            await socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None);
        }
    }
    finally
    {
        entry.SendLock.Release();
    }
}

async Task<string?> Receive(WebSocket socket)
{
    var buffer = new byte[4096];
    using var text = new MemoryStream();
    WebSocketReceiveResult result;
    do
    {
        result = await socket.ReceiveAsync(buffer, CancellationToken.None);
        if (result.MessageType == WebSocketMessageType.Close)
        {
            return null;
        }
        text.Write(buffer, 0, result.Count);
    }
    while (!result.EndOfMessage);
    return Encoding.UTF8.GetString(text.ToArray());
}

// Account login of a client installation: any non-empty ClientName gets its organisation unit.
app.MapPost("/api/account/login", (JsonObject body) =>
{
    var clientName = (string?)body["ClientName"];
    if (string.IsNullOrWhiteSpace(clientName))
    {
        return Results.Unauthorized();
    }
    lock (gate)
    {
        if (!organizationUnits.TryGetValue(clientName, out var unitId))
        {
            organizationUnits[clientName] = unitId = nextId++;
        }
        return Results.Json(new JsonObject { ["OrganizationUnitId"] = unitId });
    }
});

app.MapPost("/api/users", (JsonObject user) =>
    string.IsNullOrWhiteSpace((string?)user["Name"]) ? Results.BadRequest() : Results.Json(Upsert(users, user, "Name", "Organization")));

app.MapPost("/api/monitors", (JsonObject body) =>
{
    if (body["Monitor"] is not JsonObject monitor || string.IsNullOrWhiteSpace((string?)monitor["Sn"]))
    {
        return Results.BadRequest();
    }
    monitor["OrganizationUnitId"] = body["OrganizationUnitId"]?.DeepClone();
    monitor["UserId"] = body["UserId"]?.DeepClone();
    return Results.Json(Upsert(monitors, monitor, "Sn"));
});

app.MapPost("/api/qa-histories", (JsonObject body) =>
{
    if (body["Record"] is not JsonObject)
    {
        return Results.BadRequest();
    }
    lock (gate)
    {
        body["Id"] = nextId++;
        histories.Add(body);
        return Results.Json(new JsonObject { ["Id"] = body["Id"]!.DeepClone() });
    }
});

app.MapPost("/api/schedule-tasks", (JsonObject body) =>
{
    if (body["ScheduleTask"] is not JsonObject task)
    {
        return Results.BadRequest();
    }
    lock (gate)
    {
        task["Id"] = nextId++;
        task["MonitorId"] = body["MonitorId"]?.DeepClone();
        scheduleTasks.Add(task);
        return Results.Json(new JsonObject { ["Id"] = task["Id"]!.DeepClone() });
    }
});

app.MapGet("/api/schedule-tasks", () =>
{
    lock (gate)
    {
        return Results.Json(new JsonArray(scheduleTasks.Select(t => (JsonNode)t.DeepClone()).ToArray()));
    }
});

// Remote QA command: the body is the ExecuteCommandDto ({SelectedUsers, ActionType}); every logged-in
// socket gets it, each client decides whether it is among the selected users. Answers the count reached.
app.MapPost("/api/execute", async (JsonObject command) =>
{
    var targets = sockets.Where(s => s.Value.User != null).Select(s => s.Key).ToList();
    await Task.WhenAll(targets.Select(s => Send(s, Execute, command.ToJsonString())));
    return Results.Json(new JsonObject { ["Sent"] = targets.Count });
});

app.MapPost("/api/close-sockets", async () =>
{
    var targets = sockets.ToArray();
    foreach (var (socket, (sendLock, _)) in targets)
    {
        await sendLock.WaitAsync();
        try
        {
            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Closed by server", CancellationToken.None);
        }
        catch (Exception ex) when (ex is WebSocketException || ex is ObjectDisposedException)
        {
        }
        finally
        {
            sendLock.Release();
        }
    }
    return Results.Json(new JsonObject { ["Closed"] = targets.Length });
});

// The websocket: the first message is the UserLoginDto; a login naming a user and an organisation is
// answered with a Message greeting that user, any other with an Error. Later messages are relayed to the
// other logged-in sockets.
app.Map("/ws", async (HttpContext context) =>
{
    if (!context.WebSockets.IsWebSocketRequest)
    {
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        return;
    }
    using var socket = await context.WebSockets.AcceptWebSocketAsync();
    sockets[socket] = (new SemaphoreSlim(1), null!);
    try
    {
        var text = await Receive(socket);
        var login = text == null ? null : JsonNode.Parse(text) as JsonObject;
        var userName = (string?)login?["UserName"];
        var organization = (string?)login?["OrganizationName"];
        if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(organization))
        {
            await Send(socket, Error, "Login_Failed");
        }
        else
        {
            sockets[socket] = (sockets[socket].SendLock, userName);
            await Send(socket, Message, $"Welcome {userName} ({organization})");
            while ((text = await Receive(socket)) != null)
            {
                var content = (string?)JsonNode.Parse(text)?["Content"] ?? "";
                var others = sockets.Where(s => s.Key != socket && s.Value.User != null).Select(s => s.Key).ToList();
                await Task.WhenAll(others.Select(s => Send(s, Message, content)));
            }
        }
        if (socket.State == WebSocketState.CloseReceived)
        {
            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
        }
    }
    catch (Exception ex) when (ex is WebSocketException || ex is System.Text.Json.JsonException)
    {
    }
    finally
    {
        sockets.TryRemove(socket, out _);
    }
});

app.Run();
