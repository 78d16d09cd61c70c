// Stand-in for the wallpaper PHP server's answers (JSON, likes, images) and the sign-in service's /.auth/me: not the real ones. Computed from data.json.
using System.Buffers.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using StbImageWriteSharp;

namespace Backend;

sealed record Wallpaper(int Id, string Title, string Category, int PublisherId, int AgeDays, List<Colour> Colors, List<string> Tags)
{
    public int Rating { get; set; }
    public int Active { get; set; }
}

sealed record Colour(string Color, string PaletteColor);

sealed record Category(string Name, string Color, int Promoted, Dictionary<string, string> Names);

sealed record Data(List<Wallpaper> Wallpapers, List<Category> Categories, List<JsonObject> Publishers);

sealed class Api(Data data)
{
    const string Site = "http://wallpapers.example";
    const string Php = "/php/wallpapers_w10/";
    readonly HashSet<(string User, int Id)> likes = [];
    // Newest first: the order of every list that is not by rating.
    readonly List<Wallpaper> wallpapers = data.Wallpapers.OrderBy(w => w.AgeDays).ThenByDescending(w => w.Id).ToList();
    readonly List<string> tags = data.Wallpapers.SelectMany(w => w.Tags).Distinct().Order().ToList();

    public static Api Load() => new(JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
        new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip })!);

    public Wallpaper? Find(int? id) => wallpapers.FirstOrDefault(w => w.Id == id);

    public Task Handle(HttpContext context)
    {
        var query = context.Request.Query;
        string path = context.Request.Path.Value ?? "";
        string Arg(string name) => query[name].ToString();
        Wallpaper? WallpaperArg(string name) => Find(Int(Arg(name)));

        if (path == "/.auth/me") return Me(context);
        if (!path.StartsWith(Php) || !path.EndsWith(".php")) return Image(context, path.Split('/'));
        object? reply = path[Php.Length..^4] switch
        {
            "getmaindata" => new { MainGroups = new[] { "day", "week", "month", "all" }.Select(interval => Group(Popular(interval).Take(4))) },
            "getwallpaperbynewest" => Group(Arg("page") == "all" ? Listed : Listed.Take(6)),
            "getpopularinterval" => Group(Popular(Arg("interval"))),
            "getwallpaperbycat" => Group(Listed.Where(w => Same(w.Category, Arg("category")))),
            "getcategories" => new { Categories = data.Categories.Select(c => CategoryJson(c, Arg("countrycode"))) },
            "getdetailpackage" => Detail(WallpaperArg("wallpaperid")!, Arg("category"), Arg("publisherid")),
            "gettags" => new { Tags = tags.Select(TagJson) },
            "getwallpaperbysearch" => Group(Search(Arg("searchstring").Trim())),
            "getwallpaperbycolor" => Group(Listed.Where(w => w.Colors.Any(c => Same(c.PaletteColor, Arg("palettecolor"))))),
            "getwallpapersbypublisherselected" => Group(Listed.Where(w => By(w, Arg("publisherid")))),
            // The publisher's own list: every state, so Status tells moderated and deactivated ones.
            "getwallpapersbypublisher" => Group(wallpapers.Where(w => By(w, Arg("publisherid")))),
            "setrating" => SetRating(WallpaperArg("PhotoID"), Arg("UserID")),
            "activatedeactivate" => Activate(WallpaperArg("wallpaperid"), int.Parse(Arg("activenumber"))),
            _ => null
        };
        if (reply is string text)
        {
            context.Response.ContentType = "text/plain";
            return context.Response.WriteAsync(text);
        }
        return reply == null ? NotFound(context) : Json(context, reply);
    }

    IEnumerable<Wallpaper> Listed => wallpapers.Where(w => w.Active == 1);

    // Uploaded within the interval (day, week, month, else all time), the best rated first.
    IEnumerable<Wallpaper> Popular(string interval)
    {
        int days = interval switch { "day" => 1, "week" => 7, "month" => 30, _ => int.MaxValue };
        return Listed.Where(w => w.AgeDays < days).OrderByDescending(w => w.Rating).ThenByDescending(w => w.Id);
    }

    IEnumerable<Wallpaper> Search(string text) => text == "" ? [] :
        Listed.Where(w => Has(w.Title, text) || Has(w.Category, text) || w.Tags.Any(t => Has(t, text)));

    static int? Int(string? text) => int.TryParse(text, out int n) ? n : null;

    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    static bool Has(string a, string b) => a.Contains(b, StringComparison.OrdinalIgnoreCase);

    static bool By(Wallpaper w, string publisherId) => w.PublisherId.ToString() == publisherId;

    static object Group(IEnumerable<Wallpaper> wallpapers) => new
    {
        Wallpapers = wallpapers.Select(w => new
        {
            w.Id,
            ThemeCat = w.Category,
            PhotoUrl = $"{Site}/images/wallpapers/{w.Id}.png",
            MiniPhotoUrl = $"{Site}/images/wallpapers/mini/{w.Id}.png",
            w.Rating,
            w.Title,
            w.PublisherId,
            Uploaded = DateTime.UtcNow.AddDays(-w.AgeDays),
            w.Active
        })
    };

    static object CategoryJson(Category c, string language) => new
    {
        DefaultName = c.Name,
        CategoryNameForeign = c.Names.GetValueOrDefault(language, c.Name),
        ImageUrl = $"{Site}/images/categories/{c.Name}.png",
        c.Promoted,
        c.Color
    };

    object TagJson(string tag) => new { Id = tags.IndexOf(tag) + 1, Tag = tag };

    object Detail(Wallpaper wallpaper, string category, string publisherId) => new
    {
        WallpaperId = wallpaper.Id,
        SimilarWallpapers = Group(Popular("all").Where(w => w.Id != wallpaper.Id && Same(w.Category, category))),
        WallpaperColors = new
        {
            WallpaperColors = wallpaper.Colors.Select((c, n) => new { Id = wallpaper.Id * 10 + n + 1, c.Color, c.PaletteColor, PaletteColorParent = c.PaletteColor })
        },
        WallpaperTags = new { Tags = wallpaper.Tags.Select(TagJson) },
        Publisher = Publisher(publisherId)
    };

    // The publisher's fields from the data file, with its uploads and likes counted now.
    JsonObject? Publisher(string id)
    {
        var publisher = data.Publishers.FirstOrDefault(p => (string?)p["PublisherId"] == id);
        if (publisher == null) return null;
        var copy = (JsonObject)publisher.DeepClone();
        var own = Listed.Where(w => By(w, id)).ToList();
        copy["Uploads"] = own.Count;
        copy["Likes"] = own.Sum(w => w.Rating);
        return copy;
    }

    string SetRating(Wallpaper? wallpaper, string user)
    {
        if (wallpaper == null) return "error";
        lock (likes)
        {
            if (!likes.Add((user, wallpaper.Id))) return "already";
            wallpaper.Rating++;
            return "success";
        }
    }

    static string Activate(Wallpaper? wallpaper, int active)
    {
        if (wallpaper == null) return "error";
        wallpaper.Active = active;
        return "ok";
    }

    // PNGs of one colour at the URLs that PhotoUrl, MiniPhotoUrl, ImageUrl and the profile photo name.
    Task Image(HttpContext context, string[] path)
    {
        string file = Path.GetFileNameWithoutExtension(path[^1]);
        var (colour, width, height) = path switch
        {
            ["", "images", "wallpapers", _] => (Find(Int(file))?.Colors[0].Color, 160, 90),
            ["", "images", "wallpapers", "mini", _] => (Find(Int(file))?.Colors[0].Color, 64, 36),
            ["", "images", "categories", _] => (data.Categories.FirstOrDefault(c => c.Name == file)?.Color, 64, 36),
            ["", "app", "livelockthemes", "windows10", "users", _] =>
                ((string?)data.Publishers.FirstOrDefault(p => (string?)p["UserId"] == file)?["BgColor"] ?? (file == "defaultprofile" ? "#FF5EADE2" : null), 32, 32),
            _ => (null, 0, 0)
        };
        if (colour == null) return NotFound(context);
        var rgb = Convert.FromHexString(colour[^6..]);
        var pixels = new byte[width * height * 3];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = rgb[i % 3];
        var png = new MemoryStream();
        new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
        context.Response.ContentType = "image/png";
        return context.Response.Body.WriteAsync(png.ToArray()).AsTask();
    }

    // The token is "stub." + base64url of {"provider":…,"user_id":…,"name":…}.
    static Task Me(HttpContext context)
    {
        string token = context.Request.Headers["X-ZUMO-AUTH"].ToString();
        // Any token with the stub. prefix is accepted, and its body is read back with no signature
        // or expiry check. expires_on is always one hour after the request. App Service
        // authentication validates the session token and reports the session's real expiry.
        if (!token.StartsWith("stub."))
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return Task.CompletedTask;
        }
        var user = JsonNode.Parse(Base64Url.DecodeFromChars(token.AsSpan(5)))!;
        return Json(context, new[]
        {
            new
            {
                access_token = token,
                expires_on = DateTime.UtcNow.AddHours(1).ToString("o"),
                provider_name = (string?)user["provider"],
                user_id = (string?)user["user_id"],
                user_claims = new[] { new { typ = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", val = (string?)user["name"] } }
            }
        });
    }

    static Task Json(HttpContext context, object reply)
    {
        context.Response.ContentType = "application/json";
        return context.Response.WriteAsync(JsonSerializer.Serialize(reply));
    }

    static Task NotFound(HttpContext context)
    {
        context.Response.StatusCode = 404;
        return Task.CompletedTask;
    }
}
