// Stands in for the app's API server: the endpoints under /api that NetworkCom calls, and the
// biometric terms text, over an in-memory store seeded from data.json with its dates moved so
// that the bookings fall around today. Start it with --urls http://127.0.0.1:PORT.
using System.Text.Json.Nodes;

// Builds a minimal ASP.NET Core app whose handlers answer from one Store, and most handlers lock
// the store while they use it, so their requests reach its data one at a time. A middleware checks
// the auth-token header on every path under /api/ except /api/auth. When Store.UserForToken finds
// no user, it answers 401; otherwise it keeps the user in HttpContext.Items for the permission
// checks in Can and records the request's scheme and host as the store's BaseUrl.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var web = builder.Build();
string folder = AppContext.BaseDirectory;
var store = new Store(Path.Combine(folder, "data.json"), Environment.GetEnvironmentVariable("OBTEMEX_SERVER_DATA") ?? Path.Combine(folder, "state"));

IResult Json(JsonNode node) => Results.Text(node?.ToJsonString() ?? "null", "application/json");
async Task<JsonObject> Body(HttpContext c) => JsonNode.Parse(await new StreamReader(c.Request.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
int Q(HttpContext c, string key, int otherwise) => int.TryParse(c.Request.Query[key], out int v) ? v : otherwise;
string Qs(HttpContext c, string key) => c.Request.Query[key].ToString();
string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}";
JsonObject User(HttpContext c) => (JsonObject)c.Items["user"];
bool Can(HttpContext c, string permission) => User(c)["permissions"].AsArray().Any(p => (string)p == permission);
IResult Forbidden(string permission) => Results.Text($"This needs the permission {permission}.", statusCode: 403);
string DashboardPermission(string type) => "canAccess" + char.ToUpperInvariant(type[0]) + type.Substring(1);

web.Use(async (c, next) =>
{
    string path = c.Request.Path.Value ?? "";
    if (path.StartsWith("/api/") && path != "/api/auth")
    {
        var user = store.UserForToken(c.Request.Headers["auth-token"].ToString());
        if (user == null)
        {
            c.Response.StatusCode = 401;
            await c.Response.WriteAsync("Your session is not valid, please sign in again.");
            return;
        }
        c.Items["user"] = user;
        store.BaseUrl = Base(c);
    }
    await next();
});

web.MapGet("/bioauthtos.txt", () => Results.Text(File.ReadAllText(Path.Combine(folder, "bioauthtos.txt"))));
web.MapGet("/images/{name}", (string name) => store.Photo(name) is byte[] bytes ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound());

web.MapPost("/api/auth", async (HttpContext c) =>
{
    var body = await Body(c);
    lock (store)
    {
        string token = body["token"] != null ? store.SignInWithToken((string)body["token"]) : store.SignIn((string)body["userName"], (string)body["password"]);
        return token != null ? Results.Text(token) : Results.Text("Incorrect user name or password.", statusCode: 401);
    }
});

web.MapGet("/api/me", (HttpContext c) => Json(new JsonObject { ["id"] = (int)User(c)["id"], ["name"] = (string)User(c)["name"], ["permissions"] = User(c)["permissions"].DeepClone() }));
web.MapGet("/api/account", (HttpContext c) => { lock (store) return Json(store.Account()); });
web.MapGet("/api/home", (HttpContext c) => { lock (store) return Json(store.Hub((int)User(c)["id"])); });
web.MapGet("/api/dashboard", (HttpContext c) =>
{
    string type = Qs(c, "type");
    if (type.Length == 0 || !Can(c, DashboardPermission(type))) return Forbidden(type.Length == 0 ? "of a booking type" : DashboardPermission(type));
    lock (store) return Json(store.Dashboard(type));
});

web.MapGet("/api/bookings/{id:int}", (int id) => { lock (store) return store.Find("bookings", id) is JsonObject b ? Json(store.Booking(b)) : Results.NotFound(); });
web.MapPut("/api/bookings/{id:int}", async (HttpContext c, int id) =>
{
    var body = await Body(c);
    lock (store) return store.UpdateBooking(id, body) ? Results.Ok() : Results.NotFound();
});
web.MapPost("/api/bookings", async (HttpContext c) =>
{
    var body = await Body(c);
    lock (store) return store.ConvertGhost(body) is JsonObject answer ? Json(answer) : Results.BadRequest("Nothing to convert");
});

web.MapGet("/api/customers", (HttpContext c) => { lock (store) return Json(store.Customers(Q(c, "page", 0), Q(c, "pagesize", Q(c, "pageSize", 25)), Qs(c, "search"))); });
web.MapGet("/api/customers/{id:int}", (int id) => { lock (store) return store.Find("customers", id) is JsonObject cu ? Json(store.CustomerProfile(cu)) : Results.NotFound(); });
web.MapGet("/api/customers/{id:int}/bookings", (int id) => { lock (store) return Json(store.CustomerBookings(id)); });
web.MapGet("/api/customers/{id:int}/galleries", (int id) => { lock (store) return Json(store.Galleries(id)); });
web.MapPost("/api/customers/{id:int}/galleries", async (HttpContext c, int id) =>
{
    var body = await Body(c);
    if (string.IsNullOrWhiteSpace((string)body["name"])) return Results.BadRequest("A gallery needs a name");
    lock (store) return Json(store.NewGallery(id, (string)body["name"]));
});
web.MapGet("/api/customers/{id:int}/galleries/{gid:int}", (int id, int gid) => { lock (store) return store.Gallery(id, gid) is JsonObject g ? Json(g) : Results.NotFound(); });
web.MapPost("/api/customers/{id:int}/galleries/{gid:int}", async (HttpContext c, int id, int gid) =>
{
    var form = await c.Request.ReadFormAsync();
    var file = form.Files["file"];
    if (file == null) return Results.BadRequest("The photo goes in the part named file");
    using var ms = new MemoryStream();
    await file.CopyToAsync(ms);
    lock (store) return store.AddPhoto(id, gid, ms.ToArray()) ? Results.Ok() : Results.NotFound();
});
web.MapDelete("/api/customers/{id:int}/galleries/{gid:int}", (int id, int gid) => { lock (store) return store.Remove("galleries", gid) ? Results.Ok() : Results.NotFound(); });

web.MapGet("/api/pets/{id:int}", (int id) => { lock (store) return store.Find("pets", id) is JsonObject p ? Json(store.PetProfile(p)) : Results.NotFound(); });

web.MapGet("/api/requests", (HttpContext c) => { lock (store) return Json(store.Requests(Qs(c, "status"))); });
web.MapGet("/api/requests/{id:int}", (int id) => { lock (store) return store.Find("requests", id) is JsonObject r ? Json(store.RequestDetails(r)) : Results.NotFound(); });
web.MapPut("/api/requests/{id:int}", async (HttpContext c, int id) =>
{
    if (!Can(c, "canConfirmRequests")) return Forbidden("canConfirmRequests");
    var body = await Body(c);
    lock (store) return store.UpdateRequest(id, body) ? Results.Ok() : Results.NotFound();
});

web.MapGet("/api/messages", (HttpContext c) => { lock (store) return Json(store.Messages(Q(c, "page", 0), Q(c, "pageSize", 25))); });
web.MapGet("/api/messages/{id:int}", (int id) => { lock (store) return store.Find("messages", id) is JsonObject m ? Json(store.Message(m)) : Results.NotFound(); });
web.MapPut("/api/messages/{id:int}", async (HttpContext c, int id) =>
{
    var body = await Body(c);
    lock (store) return store.ReadMessage(id, (bool?)body["read"] ?? true) ? Results.Ok() : Results.NotFound();
});
web.MapDelete("/api/messages/{id:int}", (int id) => { lock (store) return store.Remove("messages", id) ? Results.Ok() : Results.NotFound(); });
web.MapPost("/api/messages", async (HttpContext c) =>
{
    if (!Can(c, "canMessageCustomer")) return Forbidden("canMessageCustomer");
    var body = await Body(c);
    lock (store) return Json(store.SendMessage(User(c), body));
});

web.MapGet("/api/notes/{id:int}", (int id) => { lock (store) return store.Find("notes", id) is JsonObject n ? Json(n) : Results.NotFound(); });
web.MapPost("/api/notes", async (HttpContext c) =>
{
    var body = await Body(c);
    lock (store) return Json(store.SaveNote(null, body));
});
web.MapPut("/api/notes/{id:int}", async (HttpContext c, int id) =>
{
    var body = await Body(c);
    lock (store) return store.SaveNote(id, body) != null ? Results.Ok() : Results.NotFound();
});
web.MapDelete("/api/notes/{id:int}", (int id) => { lock (store) return store.Remove("notes", id) ? Results.Ok() : Results.NotFound(); });

web.MapGet("/api/notifications", (HttpContext c) => { lock (store) return Json(store.Notifications(Q(c, "page", 0), Q(c, "pageSize", 25), Qs(c, "type"))); });
web.MapGet("/api/notifications/{id:int}", (int id) => { lock (store) return store.Find("notifications", id) is JsonObject n ? Json(store.Notification(n)) : Results.NotFound(); });
web.MapPut("/api/notifications/{id:int}", async (HttpContext c, int id) =>
{
    var body = await Body(c);
    lock (store) return store.ReadNotification(id, (int?)body["read"] ?? 1) ? Results.Ok() : Results.NotFound();
});
web.MapDelete("/api/notifications/{id:int}", (int id) => { lock (store) return store.Remove("notifications", id) ? Results.Ok() : Results.NotFound(); });
web.MapGet("/api/notificationsHub", () => { lock (store) return Json(store.NotificationHub()); });

web.MapGet("/api/tasks", (HttpContext c) => { lock (store) return Json(store.Tasks(Q(c, "page", 0), Q(c, "pageSize", 25), Qs(c, "status"), Qs(c, "assignedTo"))); });
web.MapGet("/api/tasks/{id:int}", (int id) => { lock (store) return store.Find("tasks", id) is JsonObject t ? Json(store.Task(t, true)) : Results.NotFound(); });
web.MapPost("/api/tasks", async (HttpContext c) =>
{
    if (!Can(c, "canCreateTask")) return Forbidden("canCreateTask");
    var body = await Body(c);
    lock (store) return Json(store.SaveTask(null, body));
});
web.MapPut("/api/tasks/{id:int}", async (HttpContext c, int id) =>
{
    var body = await Body(c);
    lock (store) return store.SaveTask(id, body) != null ? Results.Ok() : Results.NotFound();
});
web.MapDelete("/api/tasks/{id:int}", (HttpContext c, int id) =>
{
    if (!Can(c, "canCreateTask")) return Forbidden("canCreateTask");
    lock (store) return store.Remove("tasks", id) ? Results.Ok() : Results.NotFound();
});

web.MapPost("/api/log", async (HttpContext c) =>
{
    var body = await Body(c);
    lock (store) return Json(store.Log(body));
});

web.Run();
