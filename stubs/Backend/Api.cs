// Stand-in for the wallpaper PHP server's answers (JSON, likes, images) and the sign-in service's /.auth/me: not the real ones. Computed from data.json.
using System.Buffers.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using StbImageWriteSharp;

namespace Backend;

sealed class Wallpaper
{
    public int Id { get; init; }
    public string Title { get; init; } = "";
    public string Category { get; init; } = "";
    public int PublisherId { get; init; }
    public int AgeDays { get; init; }
    public int Rating { get; set; }
    public int Active { get; set; }
    public List<Colour> Colors { get; init; } = [];
    public List<string> Tags { get; init; } = [];
}

sealed record Colour(string Color, string PaletteColor);

sealed record Category(string Name, string Color, int Promoted, Dictionary<string, string> Names);

sealed record Data(List<Wallpaper> Wallpapers, List<Category> Categories, List<JsonObject> Publishers);

sealed class Api(Data data)
{
    const string Site = "http://wallpapers.example";
    const string Php = "/php/wallpapers_w10/";
    const string Claims = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/";
    readonly HashSet<(string User, int Id)> likes = [];
    readonly List<string> tags = data.Wallpapers.SelectMany(w => w.Tags).Distinct().Order().ToList();

    public static Api Load() => new(JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
        new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip })!);

    public Wallpaper? Find(int? id) => data.Wallpapers.FirstOrDefault(w => w.Id == id);

    public Task Handle(HttpContext context)
    {
        var query = context.Request.Query;
        string path = context.Request.Path.Value ?? "";
        string Arg(string name) => query[name].ToString();
        int? Number(string name) => int.TryParse(query[name], out int n) ? n : null;

        if (path == "/.auth/me") return Me(context);
        if (!path.StartsWith(Php) || !path.EndsWith(".php")) return Image(context, path.Split('/'));
        object? reply = path[Php.Length..^4] switch
        {
            "getmaindata" => new { MainGroups = new[] { 1, 7, 30, int.MaxValue }.Select(days => Group(Popular(days).Take(4))) },
            "getwallpaperbynewest" => Group(Arg("page") == "all" ? Newest() : Newest().Take(6)),
            "getpopularinterval" => Arg("interval") switch
            {
                "day" => Group(Popular(1)),
                "week" => Group(Popular(7)),
                "month" => Group(Popular(30)),
                "all" => Group(Popular(int.MaxValue)),
                _ => null
            },
            "getwallpaperbycat" => Group(Newest().Where(w => Same(w.Category, Arg("category")))),
            "getcategories" => new { Categories = data.Categories.Select(c => CategoryJson(c, Arg("countrycode"))) },
            "getdetailpackage" => Detail(Number("wallpaperid") ?? 0, Arg("category"), Arg("publisherid")),
            "gettags" => new { Tags = tags.Select(TagJson) },
            "getwallpaperbysearch" => Group(Search(Arg("searchstring").Trim())),
            "getwallpaperbycolor" => Group(Newest().Where(w => w.Colors.Any(c => Same(c.PaletteColor, Arg("palettecolor"))))),
            "getwallpapersbypublisherselected" => Group(Newest().Where(w => w.PublisherId.ToString() == Arg("publisherid"))),
            // The publisher's own list: every state, so Status tells moderated and deactivated ones.
            "getwallpapersbypublisher" => Group(data.Wallpapers.Where(w => w.PublisherId.ToString() == Arg("publisherid")).OrderBy(w => w.AgeDays).ThenByDescending(w => w.Id)),
            "setrating" => SetRating(Find(Number("PhotoID")), Arg("UserID")),
            "activatedeactivate" => Activate(Find(Number("wallpaperid")), Number("activenumber")),
            _ => null
        };
        if (reply is string text)
        {
            context.Response.ContentType = "text/plain";
            return context.Response.WriteAsync(text);
        }
        return reply == null ? NotFound(context) : Json(context, reply);
    }

    IEnumerable<Wallpaper> Listed => data.Wallpapers.Where(w => w.Active == 1);

    IEnumerable<Wallpaper> Newest() => Listed.OrderBy(w => w.AgeDays).ThenByDescending(w => w.Id);

    IEnumerable<Wallpaper> Popular(int days) => Listed.Where(w => w.AgeDays < days).OrderByDescending(w => w.Rating).ThenByDescending(w => w.Id);

    IEnumerable<Wallpaper> Search(string text) => text == "" ? [] :
        Newest().Where(w => Has(w.Title, text) || Has(w.Category, text) || w.Tags.Any(t => Has(t, text)));

    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    static bool Has(string a, string b) => a.Contains(b, StringComparison.OrdinalIgnoreCase);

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
        CategoryNameForeign = c.Names.GetValueOrDefault(language) ?? c.Names["en"],
        ImageUrl = $"{Site}/images/categories/{c.Name}.png",
        c.Promoted,
        c.Color
    };

    object TagJson(string tag) => new { Id = tags.IndexOf(tag) + 1, Tag = tag };

    object Detail(int id, string category, string publisherId)
    {
        var wallpaper = Find(id);
        return new
        {
            WallpaperId = id,
            SimilarWallpapers = Group(Popular(int.MaxValue).Where(w => w.Id != id && Same(w.Category, category))),
            WallpaperColors = new
            {
                WallpaperColors = (wallpaper?.Colors ?? []).Select((c, n) => new { Id = id * 10 + n + 1, c.Color, c.PaletteColor, PaletteColorParent = c.PaletteColor })
            },
            WallpaperTags = new { Tags = (wallpaper?.Tags ?? []).Select(TagJson) },
            Publisher = Publisher(p => (string?)p["PublisherId"] == publisherId)
        };
    }

    // The publisher's fields from the data file, with its uploads and likes counted now.
    JsonObject? Publisher(Func<JsonObject, bool> match)
    {
        var publisher = data.Publishers.FirstOrDefault(match);
        if (publisher == null) return null;
        var copy = (JsonObject)publisher.DeepClone();
        var own = Listed.Where(w => w.PublisherId.ToString() == (string?)publisher["PublisherId"]).ToList();
        copy["Uploads"] = own.Count;
        copy["Likes"] = own.Sum(w => w.Rating);
        return copy;
    }

    string SetRating(Wallpaper? wallpaper, string user)
    {
        if (wallpaper == null || user == "") return "error";
        lock (likes)
        {
            if (!likes.Add((user, wallpaper.Id))) return "already";
            wallpaper.Rating++;
            return "success";
        }
    }

    static string Activate(Wallpaper? wallpaper, int? active)
    {
        if (wallpaper == null || active == null) return "error";
        wallpaper.Active = active.Value;
        return "ok";
    }

    // PNGs of one colour at the URLs that PhotoUrl, MiniPhotoUrl, ImageUrl and the profile photo name.
    Task Image(HttpContext context, string[] path)
    {
        string file = Path.GetFileNameWithoutExtension(path[^1]);
        var (colour, width, height) = path switch
        {
            ["", "images", "wallpapers", _] => (Find(int.TryParse(file, out int id) ? id : null)?.Colors[0].Color, 160, 90),
            ["", "images", "wallpapers", "mini", _] => (Find(int.TryParse(file, out int id) ? id : null)?.Colors[0].Color, 64, 36),
            ["", "images", "categories", _] => (data.Categories.FirstOrDefault(c => c.Name == file)?.Color, 64, 36),
            ["", "app", "livelockthemes", "windows10", "users", _] =>
                ((string?)Publisher(p => (string?)p["UserId"] == file)?["BgColor"] ?? (file == "defaultprofile" ? "#FF5EADE2" : null), 32, 32),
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

    // The token is "stub." + base64url of {"provider":…,"user_id":…,"name":…[,"email":…]}.
    static Task Me(HttpContext context)
    {
        string token = context.Request.Headers["X-ZUMO-AUTH"].ToString();
        string? provider = null, userId = null, name = null, email = null;
        try
        {
            var user = token.StartsWith("stub.") ? JsonNode.Parse(Base64Url.DecodeFromChars(token.AsSpan(5))) : null;
            (provider, userId, name, email) = ((string?)user?["provider"], (string?)user?["user_id"], (string?)user?["name"], (string?)user?["email"]);
        }
        catch (Exception e) when (e is FormatException or JsonException or InvalidOperationException)
        {
            provider = null;
        }
        if (provider == null || userId == null)
        {
            context.Response.StatusCode = 401;
            return Task.CompletedTask;
        }
        var claims = new List<object> { new { typ = Claims + "name", val = name ?? "" } };
        if (email != null) claims.Add(new { typ = Claims + "emailaddress", val = email });
        return Json(context, new[]
        {
            new
            {
                access_token = token,
                expires_on = DateTime.UtcNow.AddHours(1).ToString("o"),
                provider_name = provider,
                user_id = userId,
                user_claims = claims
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
