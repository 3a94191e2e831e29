// Stands in for the app's API server: the in-memory store behind the endpoints, seeded from
// data.json; issued tokens and the kept log messages go to files in the state folder.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

public class Store
{
    readonly JsonObject data;
    readonly string stateFolder;
    readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
    readonly Dictionary<string, byte[]> photos = new Dictionary<string, byte[]>();
    public string BaseUrl = "";

    static readonly Regex IsoDate = new Regex(@"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}");
    const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

    public Store(string dataFile, string stateFolder)
    {
        data = (JsonObject)JsonNode.Parse(File.ReadAllText(dataFile));
        this.stateFolder = stateFolder;
        Directory.CreateDirectory(stateFolder);
        int days = (DateTime.Today - DateTime.Parse((string)data["baseDate"], CultureInfo.InvariantCulture)).Days;
        MoveDates(data, days);
        string tokenFile = Path.Combine(stateFolder, "tokens.json");
        if (File.Exists(tokenFile))
            foreach (var pair in JsonNode.Parse(File.ReadAllText(tokenFile)).AsObject())
                tokens[pair.Key] = (int)pair.Value;
    }

    static void MoveDates(JsonNode node, int days)
    {
        if (node is JsonObject obj)
        {
            foreach (var key in obj.Select(p => p.Key).ToList())
            {
                if (obj[key] is JsonValue v && v.TryGetValue(out string s) && IsoDate.IsMatch(s))
                    obj[key] = DateTime.Parse(s, CultureInfo.InvariantCulture).AddDays(days).ToString(DateFormat, CultureInfo.InvariantCulture);
                else
                    MoveDates(obj[key], days);
            }
        }
        else if (node is JsonArray arr)
            foreach (var item in arr) MoveDates(item, days);
    }

    #region helpers
    JsonArray List(string name) => (JsonArray)data[name];
    IEnumerable<JsonObject> All(string name) => List(name).Cast<JsonObject>();
    static int Id(JsonNode n) => (int)n["id"];
    static string Now => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
    static DateTime? Date(JsonNode n, string key) => n[key] is JsonValue v && v.TryGetValue(out string s) && s.Length > 0 ? DateTime.Parse(s, CultureInfo.InvariantCulture) : null;
    static JsonArray Array(IEnumerable<JsonNode> items) => new JsonArray(items.Select(i => i?.DeepClone()).ToArray());
    static JsonNode Copy(JsonNode n) => n?.DeepClone();
    string Url(JsonNode path) => path == null ? null : ((string)path).StartsWith("http") ? (string)path : BaseUrl + (string)path;

    public JsonObject Find(string list, int id) => All(list).FirstOrDefault(o => Id(o) == id);

    public bool Remove(string list, int id)
    {
        var item = Find(list, id);
        return item != null && List(list).Remove(item);
    }

    int NextId(string list) => All(list).Select(Id).DefaultIfEmpty(0).Max() + 1;

    static JsonObject Paged(List<JsonObject> all, int page, int size)
    {
        size = size < 1 ? 25 : size;
        return new JsonObject
        {
            ["total"] = all.Count,
            ["prevPage"] = page > 0 ? page - 1 : null,
            ["nextPage"] = (page + 1) * size < all.Count ? page + 1 : null,
            ["items"] = new JsonArray(all.Skip(page * size).Take(size).ToArray()),
        };
    }

    static JsonObject RenmerenDate(DateTime? when) => when == null ? null : new JsonObject
    {
        ["date"] = when.Value.ToString("yyyy-MM-dd HH:mm:ss.000000", CultureInfo.InvariantCulture),
        ["timezone_type"] = 3,
        ["timezone"] = TimeZoneInfo.Local.Id,
    };
    #endregion

    #region sign-in
    public string SignIn(string userName, string password)
    {
        var user = All("users").FirstOrDefault(u => string.Equals((string)u["userName"], userName, StringComparison.OrdinalIgnoreCase) && (string)u["password"] == password);
        if (user == null) return null;
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        tokens[token] = Id(user);
        File.WriteAllText(Path.Combine(stateFolder, "tokens.json"), new JsonObject(tokens.Select(t => KeyValuePair.Create(t.Key, (JsonNode)t.Value))).ToJsonString());
        return token;
    }

    public string SignInWithToken(string token) => token != null && tokens.ContainsKey(token) ? token : null;

    public JsonObject UserForToken(string token)
    {
        lock (this) return token != null && tokens.TryGetValue(token, out int id) ? Find("users", id) : null;
    }
    #endregion

    #region account
    JsonObject StaffInfo(int? id) => id == null ? null : All("staff").FirstOrDefault(s => Id(s) == id) is JsonObject s ? (JsonObject)s.DeepClone() : null;

    public JsonObject Account()
    {
        var account = (JsonObject)data["account"].DeepClone();
        account["staff"] = Copy(data["staff"]);
        account["logo"] = Url(account["logo"]);
        return account;
    }

    public JsonObject Hub(int userId) => new JsonObject
    {
        ["UnredNotifications"] = All("notifications").Count(n => (int)n["read"] != 1),
        ["NewRequests"] = All("requests").Count(r => (string)r["status"] == "request"),
        ["NewUsers"] = All("customers").Count(c => (string)c["status"] == "new"),
        ["UnreadMessages"] = All("messages").Count(m => (bool)m["inbox"] && !(bool)m["read"]),
        ["TaskCount"] = All("tasks").Count(t => !(bool)t["complete"] && (int?)t["assignedTo"]?["id"] == userId),
    };
    #endregion

    #region customers and pets
    IEnumerable<JsonObject> NotesWhere(string key, int id) => All("notes").Where(n => (int?)n[key] == id);
    bool HighNote(string key, int id) => NotesWhere(key, id).Any(n => (string)n["status"] == "high");

    public JsonObject ContactInfo(int customerId)
    {
        var c = Find("customers", customerId);
        return new JsonObject
        {
            ["id"] = customerId,
            ["firstName"] = Copy(c["firstName"]),
            ["lastName"] = Copy(c["lastName"]),
            ["phone"] = Copy(c["phone"]),
            ["phoneNumberArray"] = Copy(c["phoneNumberArray"]) ?? new JsonArray(),
            ["email"] = Copy(c["email"]),
            ["imageUrl"] = Url(c["imageUrl"]),
            ["hasHighPriorityNote"] = HighNote("customerId", customerId),
            ["colorCodes"] = Copy(c["colorCodes"]) ?? new JsonArray(),
        };
    }

    public JsonObject PetInfo(int petId)
    {
        var p = Find("pets", petId);
        return new JsonObject
        {
            ["id"] = petId,
            ["name"] = Copy(p["name"]),
            ["species"] = Copy(p["species"]),
            ["imageUrl"] = Url(p["imageUrl"]),
            ["hasHighPriorityNote"] = HighNote("petId", petId),
            ["colorCodes"] = Copy(p["colorCodes"]) ?? new JsonArray(),
        };
    }

    public JsonObject Customers(int page, int size, string search)
    {
        var found = All("customers")
            .Where(c => string.IsNullOrWhiteSpace(search) || new[] { $"{c["firstName"]} {c["lastName"]}", (string)c["email"], (string)c["phone"] }
                .Any(s => s != null && s.Contains(search.Trim(), StringComparison.OrdinalIgnoreCase)))
            .OrderBy(c => (string)c["lastName"]).ThenBy(c => (string)c["firstName"])
            .Select(c => ContactInfo(Id(c))).ToList();
        return Paged(found, page, size);
    }

    public JsonObject CustomerProfile(JsonObject c)
    {
        int id = Id(c);
        var profile = ContactInfo(id);
        foreach (var key in new[] { "address", "city", "postalCode", "province", "country", "status" }) profile[key] = Copy(c[key]);
        profile["Pets"] = Array(All("pets").Where(p => (int)p["customerId"] == id).Select(p => PetInfo(Id(p))));
        profile["notes"] = Array(NotesWhere("customerId", id));
        profile["FormData"] = Copy(c["FormData"]) ?? new JsonArray();
        return profile;
    }

    public JsonObject PetProfile(JsonObject p)
    {
        int id = Id(p), customerId = (int)p["customerId"];
        var profile = PetInfo(id);
        var customer = ContactInfo(customerId);
        profile["customerId"] = customerId;
        profile["customerName"] = $"{customer["firstName"]} {customer["lastName"]}";
        profile["customerInfo"] = customer;
        foreach (var key in new[] { "breed", "color", "sex", "birthday", "status", "additionalContact" }) profile[key] = Copy(p[key]);
        profile["notes"] = Array(NotesWhere("petId", id));
        profile["emergencyContacts"] = Copy(p["emergencyContacts"]) ?? new JsonArray();
        profile["vets"] = Copy(p["vets"]) ?? new JsonArray();
        profile["FormData"] = Copy(p["FormData"]) ?? new JsonArray();
        return profile;
    }
    #endregion

    #region bookings
    public JsonObject Booking(JsonObject b)
    {
        int id = Id(b), petId = (int)b["petId"], customerId = (int)b["customerId"];
        return new JsonObject
        {
            ["id"] = id,
            ["orderId"] = Copy(b["orderId"]),
            ["type"] = Copy(b["type"]),
            ["customer"] = ContactInfo(customerId),
            ["pet"] = PetInfo(petId),
            ["kennel"] = Copy(b["kennel"]),
            ["service"] = Copy(b["service"]),
            ["hasHighPriorityNote"] = HighNote("bookingId", id),
            ["assignedUser"] = StaffInfo((int?)b["assignedUserId"]),
            ["start"] = Copy(b["start"]),
            ["end"] = Copy(b["end"]),
            ["checkedInTime"] = Copy(b["checkedInTime"]),
            ["checkedOutTime"] = Copy(b["checkedOutTime"]),
            ["extraDisplayData"] = Copy(b["extraDisplayData"]) ?? new JsonArray(),
            ["petNotes"] = Array(NotesWhere("petId", petId)),
            ["bookingNotes"] = Array(NotesWhere("bookingId", id)),
            ["customerNotes"] = Array(NotesWhere("customerId", customerId)),
            ["FormData"] = Copy(b["FormData"]) ?? new JsonArray(),
        };
    }

    static bool MatchesType(JsonNode item, string type) => (string)item["type"] == type || (type == "addons" && (string)item["type"] == "addon");

    /// <summary>Bookings of the type around today: starting or ending from yesterday to tomorrow, or staying now.</summary>
    public JsonObject Dashboard(string type)
    {
        DateTime from = DateTime.Today.AddDays(-1), to = DateTime.Today.AddDays(2);
        bool Near(DateTime? d) => d != null && d >= from && d < to;
        var bookings = All("bookings").Where(b => MatchesType(b, type) &&
            (Near(Date(b, "start")) || Near(Date(b, "end")) || Near(Date(b, "checkedOutTime")) || (Date(b, "checkedInTime") != null && Date(b, "checkedOutTime") == null)));
        var ghosts = All("expected").Where(g => MatchesType(g, type) && Near(Date(g, "start")));
        return new JsonObject
        {
            ["items"] = Array(bookings.OrderBy(b => Date(b, "start")).Select(Booking)),
            ["expectedItems"] = Array(ghosts.OrderBy(g => Date(g, "start")).Select(Ghost)),
        };
    }

    JsonObject Ghost(JsonObject g)
    {
        var petIds = g["petIds"].AsArray().Select(p => (int)p).ToList();
        return new JsonObject
        {
            ["id"] = Id(g),
            ["ghostBookingType"] = Copy(g["ghostBookingType"]),
            ["orderId"] = Copy(g["orderId"]),
            ["type"] = Copy(g["type"]),
            ["service"] = Copy(g["service"]),
            ["customer"] = ContactInfo((int)g["customerId"]),
            ["pet"] = PetInfo(petIds[0]),
            ["pets"] = Array(petIds.Select(PetInfo)),
            ["start"] = Copy(g["start"]),
            ["end"] = Copy(g["end"]),
        };
    }

    public bool UpdateBooking(int id, JsonObject body)
    {
        var b = Find("bookings", id);
        if (b == null) return false;
        foreach (var key in new[] { "checkedInTime", "checkedOutTime", "kennel" }) b[key] = Copy(body[key]);
        return true;
    }

    /// <summary>
    /// Books the chosen pets of a quick expected booking, or the chosen services of an expected
    /// order, as bookings checked in now; the first new booking's id comes back as convertedId.
    /// </summary>
    public JsonObject ConvertGhost(JsonObject body)
    {
        var ghost = Find("expected", (int)body["ghostBookingId"]);
        var selected = body["selectedIds"].AsArray().Select(s => (int)s).ToList();
        if (ghost == null || selected.Count == 0) return null;
        var created = new List<int>();
        void Book(JsonObject g, int petId)
        {
            int id = NextId("bookings");
            // A boarding guest gets the first kennel that no current guest is in.
            var taken = All("bookings").Where(b => Date(b, "checkedInTime") != null && Date(b, "checkedOutTime") == null).Select(b => (string)b["kennel"]).ToHashSet();
            string kennel = (string)g["type"] == "boarding" ? Enumerable.Range(1, 99).Select(n => $"K{n}").First(k => !taken.Contains(k)) : null;
            List("bookings").Add(new JsonObject
            {
                ["id"] = id, ["orderId"] = Copy(g["orderId"]), ["type"] = Copy(g["type"]), ["customerId"] = Copy(g["customerId"]),
                ["petId"] = petId, ["kennel"] = kennel, ["service"] = Copy(g["service"]), ["start"] = Copy(g["start"]), ["end"] = Copy(g["end"]),
                ["checkedInTime"] = Now, ["checkedOutTime"] = null,
            });
            created.Add(id);
        }
        if ((string)body["ghostBookingType"] == "quick")
        {
            var pets = ghost["petIds"].AsArray();
            foreach (int petId in selected.Where(p => pets.Any(x => (int)x == p))) Book(ghost, petId);
            foreach (var p in pets.Where(x => selected.Contains((int)x)).ToList()) pets.Remove(p);
            if (pets.Count == 0) List("expected").Remove(ghost);
        }
        else
        {
            foreach (var g in All("expected").Where(g => selected.Contains(Id(g)) && (int)g["orderId"] == (int)ghost["orderId"]).ToList())
            {
                Book(g, (int)g["petIds"][0]);
                List("expected").Remove(g);
            }
        }
        if (created.Count == 0) return null;
        var answer = (JsonObject)body.DeepClone();
        answer["convertedId"] = created[0];
        return answer;
    }

    public JsonObject CustomerBookings(int customerId)
    {
        var mine = All("bookings").Where(b => (int)b["customerId"] == customerId).ToList();
        return new JsonObject
        {
            ["recent"] = Array(mine.Where(b => Date(b, "start") <= DateTime.Now).OrderByDescending(b => Date(b, "start")).Select(Booking)),
            ["upcoming"] = Array(mine.Where(b => Date(b, "start") > DateTime.Now).OrderBy(b => Date(b, "start")).Select(Booking)),
            ["pending"] = Array(All("requests").Where(r => (int)r["customerId"] == customerId && (string)r["status"] == "pending").Select(r => new JsonObject
            {
                ["id"] = Id(r), ["orderId"] = Id(r), ["type"] = Copy(r["type"]), ["customer"] = ContactInfo(customerId),
                ["pet"] = PetInfo((int)r["petIds"][0]), ["start"] = Copy(r["startDate"]), ["end"] = Copy(r["endDate"]),
                ["extraDisplayData"] = new JsonArray(), ["petNotes"] = new JsonArray(), ["bookingNotes"] = new JsonArray(),
                ["customerNotes"] = new JsonArray(), ["FormData"] = new JsonArray(),
            })),
        };
    }
    #endregion

    #region galleries
    string PhotoUrl(JsonNode image) => $"{BaseUrl}/images/{image["file"]}";

    public JsonObject Galleries(int customerId)
    {
        var mine = All("galleries").Where(g => (int)g["customerId"] == customerId).ToList();
        return new JsonObject
        {
            ["total"] = mine.Count,
            ["items"] = Array(mine.Select(g => new JsonObject
            {
                ["id"] = Id(g), ["name"] = Copy(g["name"]),
                ["coverImageUrl"] = g["images"].AsArray().Count > 0 ? PhotoUrl(g["images"][0]) : null,
            })),
        };
    }

    public JsonObject NewGallery(int customerId, string name)
    {
        var gallery = new JsonObject { ["id"] = NextId("galleries"), ["customerId"] = customerId, ["name"] = name, ["images"] = new JsonArray() };
        List("galleries").Add(gallery);
        return new JsonObject { ["id"] = Id(gallery), ["name"] = name, ["coverImageUrl"] = null };
    }

    public JsonObject Gallery(int customerId, int galleryId)
    {
        var g = Find("galleries", galleryId);
        if (g == null || (int)g["customerId"] != customerId) return null;
        return new JsonObject
        {
            ["id"] = galleryId, ["name"] = Copy(g["name"]),
            ["images"] = Array(g["images"].AsArray().Select(i => new JsonObject { ["id"] = Copy(i["id"]), ["caption"] = Copy(i["caption"]), ["url"] = PhotoUrl(i) })),
        };
    }

    public bool AddPhoto(int customerId, int galleryId, byte[] bytes)
    {
        var g = Find("galleries", galleryId);
        if (g == null || (int)g["customerId"] != customerId) return false;
        var images = g["images"].AsArray();
        int id = All("galleries").SelectMany(x => x["images"].AsArray()).Select(i => (int)i["id"]).DefaultIfEmpty(0).Max() + 1;
        string file = $"photo{id}.jpg";
        photos[file] = bytes;
        images.Add(new JsonObject { ["id"] = id, ["caption"] = "", ["file"] = file });
        return true;
    }

    public byte[] Photo(string name)
    {
        lock (this) return photos.TryGetValue(name, out var bytes) ? bytes : null;
    }
    #endregion

    #region requests
    public JsonObject Requests(string status)
    {
        var found = All("requests").Where(r => string.IsNullOrEmpty(status) || (string)r["status"] == status)
            .OrderBy(r => Date(r, "startDate"))
            .Select(r =>
            {
                var c = ContactInfo((int)r["customerId"]);
                return new JsonObject
                {
                    ["id"] = Id(r), ["type"] = Copy(r["type"]), ["customerName"] = $"{c["firstName"]} {c["lastName"]}",
                    ["datesAndTimesDisplay"] = Copy(r["datesAndTimesDisplay"]), ["hasHighPriorityNote"] = HighNote("orderId", Id(r)),
                };
            }).ToList();
        return new JsonObject { ["total"] = found.Count, ["items"] = new JsonArray(found.ToArray()) };
    }

    public JsonObject RequestDetails(JsonObject r)
    {
        int id = Id(r);
        var summary = (JsonObject)(Copy(r["purchaseSummary"]) ?? new JsonObject());
        summary["items"] ??= new JsonArray();
        summary["taxItems"] ??= new JsonArray();
        return new JsonObject
        {
            ["id"] = id, ["type"] = Copy(r["type"]), ["status"] = Copy(r["status"]),
            ["startDate"] = Copy(r["startDate"]), ["endDate"] = Copy(r["endDate"]), ["bookingNumber"] = Copy(r["bookingNumber"]),
            ["customer"] = ContactInfo((int)r["customerId"]),
            ["pets"] = Array(r["petIds"].AsArray().Select(p => PetInfo((int)p))),
            ["datesAndTimesDisplay"] = Copy(r["datesAndTimesDisplay"]),
            ["purchaseSummary"] = summary,
            ["requiredAssignments"] = Array((r["requiredAssignments"]?.AsArray() ?? new JsonArray()).Select(a => new JsonObject
            {
                ["id"] = Copy(a["id"]), ["description"] = Copy(a["description"]), ["pet_id"] = Copy(a["pet_id"]), ["data"] = Copy(data["staff"]),
            })),
            ["hasHighPriorityNote"] = HighNote("orderId", id),
            ["notes"] = Array(NotesWhere("orderId", id)),
            ["assignments"] = Copy(r["assignments"]) ?? new JsonArray(),
            ["emailCustomer"] = Copy(r["emailCustomer"]),
        };
    }

    public bool UpdateRequest(int id, JsonObject body)
    {
        var r = Find("requests", id);
        if (r == null) return false;
        r["status"] = Copy(body["status"]);
        if (body["assignments"] is JsonArray assignments) r["assignments"] = Copy(assignments);
        r["emailCustomer"] = Copy(body["emailCustomer"]);
        return true;
    }
    #endregion

    #region messages
    public JsonObject Messages(int page, int size)
    {
        var inbox = All("messages").Where(m => (bool)m["inbox"]).OrderByDescending(m => Date(m, "sent")).Select(m => new JsonObject
        {
            ["id"] = Id(m), ["fromId"] = Copy(m["fromId"]), ["fromName"] = Copy(m["fromName"]), ["subject"] = Copy(m["subject"]),
            ["sent"] = RenmerenDate(Date(m, "sent")), ["status"] = Copy(m["status"]), ["read"] = Copy(m["read"]),
        }).ToList();
        return Paged(inbox, page, size);
    }

    public JsonObject Message(JsonObject m)
    {
        var message = (JsonObject)m.DeepClone();
        message.Remove("inbox");
        message["sent"] = RenmerenDate(Date(m, "sent"));
        message["readAt"] = RenmerenDate(Date(m, "readAt"));
        return message;
    }

    public bool ReadMessage(int id, bool read)
    {
        var m = Find("messages", id);
        if (m == null) return false;
        m["read"] = read;
        m["readAt"] = read ? Now : null;
        return true;
    }

    public JsonObject SendMessage(JsonObject user, JsonObject body)
    {
        int toId = (int)body["toId"];
        var to = Find("customers", toId);
        var message = new JsonObject
        {
            ["id"] = NextId("messages"), ["fromId"] = Copy(user["id"]), ["fromName"] = Copy(user["name"]),
            ["toId"] = toId, ["toName"] = to == null ? null : $"{to["firstName"]} {to["lastName"]}",
            ["subject"] = Copy(body["subject"]), ["sent"] = Now, ["status"] = 1, ["read"] = false, ["readAt"] = null,
            ["body"] = Copy(body["body"]), ["replyTo"] = Copy(body["replyTo"]), ["inbox"] = false,
        };
        List("messages").Add(message);
        return Message(message);
    }
    #endregion

    #region notes
    public JsonObject SaveNote(int? id, JsonObject body)
    {
        var note = id == null ? new JsonObject { ["id"] = NextId("notes") } : Find("notes", id.Value);
        if (note == null) return null;
        foreach (var key in new[] { "customerId", "petId", "orderId", "bookingId", "status", "text" }) note[key] = Copy(body[key]);
        if (id == null) List("notes").Add(note);
        return note;
    }
    #endregion

    #region notifications
    public JsonObject Notifications(int page, int size, string type)
    {
        var found = All("notifications").Where(n => string.IsNullOrEmpty(type) || n["type"].ToString() == type)
            .OrderByDescending(n => Date(n, "createdAt")).Select(n => new JsonObject
            {
                ["id"] = Id(n), ["createdAt"] = Copy(n["createdAt"]), ["message"] = Copy(n["message"]), ["type"] = Copy(n["type"]),
                ["linkedId"] = Copy(n["linkedId"]), ["read"] = Copy(n["read"]),
            }).ToList();
        return Paged(found, page, size);
    }

    public JsonObject Notification(JsonObject n)
    {
        var notification = (JsonObject)n.DeepClone();
        notification.Remove("customerId");
        notification["customer"] = n["customerId"] == null ? null : ContactInfo((int)n["customerId"]);
        notification["details"] ??= new JsonArray();
        return notification;
    }

    public bool ReadNotification(int id, int read)
    {
        var n = Find("notifications", id);
        if (n == null) return false;
        n["read"] = read;
        return true;
    }

    public JsonObject NotificationHub() => new JsonObject
    {
        ["items"] = Array(All("notifications").GroupBy(n => (int)n["type"]).Select(g => new JsonObject
        {
            ["label"] = (string)g.First()["label"] ?? g.Key.ToString(), ["type"] = g.Key.ToString(), ["unreadCount"] = g.Count(n => (int)n["read"] != 1),
        })),
    };
    #endregion

    #region tasks
    public JsonObject Task(JsonObject t, bool full)
    {
        var task = new JsonObject();
        foreach (var key in new[] { "id", "title", "detail", "priority", "dueDate", "completedAt", "complete", "assignedTo", "completedBy" }) task[key] = Copy(t[key]);
        if (!full) return task;
        task["linkedType"] = Copy(t["linkedType"]);
        task["linkedId"] = Copy(t["linkedId"]);
        int? linkedId = (int?)t["linkedId"];
        task["linkedObject"] = linkedId == null ? null : (string)t["linkedType"] switch
        {
            "pet" => Find("pets", linkedId.Value) != null ? PetInfo(linkedId.Value) : null,
            "customer" => Find("customers", linkedId.Value) != null ? ContactInfo(linkedId.Value) : null,
            "booking" => Find("bookings", linkedId.Value) is JsonObject b ? Booking(b) : null,
            _ => null,
        };
        return task;
    }

    public JsonObject Tasks(int page, int size, string status, string assignedTo)
    {
        var found = All("tasks")
            .Where(t => string.IsNullOrEmpty(status) || (status == "complete") == (bool)t["complete"])
            .Where(t => string.IsNullOrEmpty(assignedTo) || ((int?)t["assignedTo"]?["id"])?.ToString() == assignedTo)
            .OrderBy(t => (bool)t["complete"]).ThenBy(t => Date(t, "dueDate") ?? DateTime.MaxValue).ThenByDescending(t => Date(t, "completedAt"))
            .Select(t => Task(t, false)).ToList();
        return Paged(found, page, size);
    }

    public JsonObject SaveTask(int? id, JsonObject body)
    {
        var task = id == null ? new JsonObject { ["id"] = NextId("tasks"), ["linkedType"] = Copy(body["linkedType"]), ["linkedId"] = Copy(body["linkedId"]) } : Find("tasks", id.Value);
        if (task == null) return null;
        bool wasComplete = (bool?)task["complete"] ?? false, complete = (bool?)body["complete"] ?? false;
        foreach (var key in new[] { "title", "detail", "priority", "dueDate", "assignedTo" }) task[key] = Copy(body[key]);
        task["complete"] = complete;
        if (complete && !wasComplete)
        {
            task["completedAt"] = Now;
            task["completedBy"] = Copy(body["completedBy"]);
        }
        else if (!complete)
        {
            task["completedAt"] = null;
            task["completedBy"] = null;
        }
        if (id == null) List("tasks").Add(task);
        return Task(task, true);
    }
    #endregion

    public JsonObject Log(JsonObject body)
    {
        if (string.IsNullOrWhiteSpace((string)body["message"]))
            return new JsonObject { ["response"] = "A log message needs its text.", ["success"] = false, ["displayAlert"] = true };
        body["receivedAt"] = Now;
        File.AppendAllText(Path.Combine(stateFolder, "applog.jsonl"), body.ToJsonString() + "\n");
        return new JsonObject { ["response"] = "Log message kept.", ["success"] = true, ["displayAlert"] = false };
    }
}
