// The stand-in backend's server and routes; every answer is computed from the Store.
using System.Globalization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using ZaldaTia.Models;
using ZaldaTia.Views;

namespace ZaldaTia.Api
{
    public static class ApiServer
    {
        const int PageSize = 4;

        public static async Task<RunningApi> StartAsync(int port)
        {
            var (app, store) = Build(Array.Empty<string>(), $"http://127.0.0.1:{port}");
            await app.StartAsync();
            var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new RunningApi(app, url.TrimEnd('/'), store);
        }

        public static async Task RunAsync(string[] args)
        {
            var (app, store) = Build(args, null);
            try { await app.RunAsync(); }
            finally { RunningApi.DeleteFolder(store.MediaFolder); }
        }

        static (WebApplication, Store) Build(string[] args, string url)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (url != null)
            {
                builder.WebHost.UseUrls(url);
                // Inside another process: leave Ctrl+C and the console to that process.
                builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
            }
            else if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");

            var store = Store.Load();
            store.MediaFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zaldatia-media-" + Guid.NewGuid().ToString("N"))).FullName;
            var app = builder.Build();
            var gate = new SemaphoreSlim(1);
            app.Use(async (c, next) => { await gate.WaitAsync(); try { await next(); } finally { gate.Release(); } });
            Map(app, store);
            return (app, store);
        }

        static void Map(WebApplication app, Store s)
        {
            app.MapGet("/api/CountriesList", () => Json(s.Countries.Select(c => c.Country)));

            app.MapGet("/api/Main", (HttpContext c) =>
            {
                int cid = Int(Q(c, "countryId"), 0);
                string b = Base(c);
                var blogs = s.Promotions.Where(p => p.CountryId == cid).Select(p => p.Blog).OrderByDescending(x => x.Id).ToList();
                return Json(new MainModel
                {
                    HomeSlider = new(Slides(cid, false, b)),
                    AdsSlider = new(Slides(cid, true, b)),
                    FeaturedVendors = new(s.Suppliers.Where(x => x.CountryId == cid && x.Featured).Select(x => Full(x.Item, b))),
                    LatestNews = new(blogs.Take(5)),
                    Blogs = new(blogs),
                    BlogCategories = new(s.BlogCategories),
                    VendorCategories = new(s.VendorCategories),
                    ShowFacebookLogin = s.Countries.FirstOrDefault(x => x.Country.Id == cid)?.ShowFacebookLogin ?? false,
                });
            });

            app.MapGet("/api/Login", (HttpContext c) =>
            {
                string name = Q(c, "Username");
                var u = FindUser(name);
                if (u == null) return Json(Fail(("UnknownUser", $"No account uses the user name '{name}'.")));
                if (u.Password == null || u.Password != Q(c, "Password")) return Json(Fail(("PasswordMismatch", "Incorrect password.")));
                if (!string.IsNullOrEmpty(Q(c, "Token"))) u.Token = Q(c, "Token");
                return Json(u.User);
            });

            app.MapGet("/api/FacebookLogin", (HttpContext c) =>
            {
                string id = Q(c, "Id"), name = Q(c, "Name") ?? "", email = Q(c, "Email");
                if (string.IsNullOrEmpty(id)) return Json(Fail(("FacebookIdRequired", "Facebook Id is required.")));
                var u = s.Users.FirstOrDefault(x => x.FacebookId == id);
                if (u == null)
                {
                    var parts = name.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    u = new StoredUser
                    {
                        FacebookId = id,
                        User = new Users
                        {
                            Id = Guid.NewGuid().ToString(), UserName = string.IsNullOrEmpty(email) ? "facebook-" + id : email, Email = email,
                            FirstName = parts.ElementAtOrDefault(0), LastName = parts.ElementAtOrDefault(1),
                        },
                    };
                    s.Users.Add(u);
                }
                if (!string.IsNullOrEmpty(Q(c, "Token"))) u.Token = Q(c, "Token");
                return Json(u.User);
            });

            app.MapGet("/api/Register", (HttpContext c) =>
            {
                string name = Q(c, "Username");
                var missing = Missing(k => Q(c, k), ("Username", "Username"), ("Email", "Email"), ("Password", "Password"));
                if (missing.Count > 0) return Json(new IdentityResult { Errors = missing });
                if (FindUser(name) != null) return Json(Fail(("DuplicateUserName", $"User name '{name}' is already taken.")));
                var u = new StoredUser
                {
                    Password = Q(c, "Password"), Token = Q(c, "Token"),
                    User = new Users
                    {
                        Id = Guid.NewGuid().ToString(), UserName = name, Email = Q(c, "Email"),
                        FirstName = Q(c, "FirstName"), LastName = Q(c, "LastName"), WeddingDate = Date(Q(c, "WeddingDate")),
                    },
                };
                s.Users.Add(u);
                return Json(u.User);
            });

            app.MapPost("/api/UpdateProfile", async (HttpContext c) =>
            {
                var f = await c.Request.ReadFormAsync();
                string id = First(f["UserId"]);
                var u = s.Users.FirstOrDefault(x => x.User.Id == id && id != null);
                if (u == null) return Json(Fail(("UserNotFound", "No user has this id.")));
                var missing = Missing(k => First(f[k]), ("FirstName", "First Name"), ("LastName", "Last Name"), ("Age", "Age"),
                    ("City", "City"), ("Country", "Country"), ("Address", "Address"), ("PhoneNumber", "Phone Number"));
                if (missing.Count > 0) return Json(new IdentityResult { Errors = missing });
                var p = u.User;
                p.FirstName = First(f["FirstName"]); p.LastName = First(f["LastName"]); p.Age = First(f["Age"]);
                p.City = First(f["City"]); p.Country = First(f["Country"]); p.Address = First(f["Address"]);
                p.PhoneNumber = First(f["PhoneNumber"]); p.WeddingDate = Date(First(f["WeddingDate"]));
                var file = f.Files.GetFile("UImage");
                if (file != null)
                {
                    string ext = Path.GetExtension(Path.GetFileName(file.FileName ?? ""));
                    string rel = "Users/" + Guid.NewGuid().ToString("N") + (string.IsNullOrEmpty(ext) ? ".jpg" : ext);
                    string full = Path.Combine(s.MediaFolder, rel);
                    Directory.CreateDirectory(Path.GetDirectoryName(full));
                    using (var fs = File.Create(full)) await file.CopyToAsync(fs);
                    p.Image = rel;
                }
                return Json(p);
            });

            app.MapGet("/api/ContentAPI", () => Json(s.Content));

            app.MapGet("/api/SendMessage", (HttpContext c) =>
            {
                s.Messages.Add(new Message { FullName = Q(c, "fullname"), Email = Q(c, "email"), PhoneNumber = Q(c, "phonenumber"), Comment = Q(c, "comment") });
                return Json(true);
            });

            app.MapGet("/api/Blogs/Featured", (HttpContext c) =>
            {
                int cid = Int(Q(c, "countryId"), 0);
                return Json(s.Promotions.Where(p => p.CountryId == cid && p.Featured).Select(p => p.Blog));
            });

            app.MapGet("/api/UserNotes", (HttpContext c) => Json(s.Notes.Where(n => n.UserId == Q(c, "UserId"))));
            app.MapPost("/api/UserNotes", async (HttpContext c) =>
            {
                var n = await Body<UserNote>(c.Request);
                n.Id = s.NextId();
                s.Notes.Add(n);
                return Json(n);
            });
            app.MapPut("/api/UserNotes/{id:int}", async (int id, HttpContext c) =>
            {
                var n = s.Notes.FirstOrDefault(x => x.Id == id);
                if (n == null) return Results.NotFound();
                var e = await Body<UserNote>(c.Request);
                n.Title = e.Title; n.Description = e.Description;
                return Json(n);
            });
            app.MapDelete("/api/UserNotes/{id:int}", (int id) =>
            {
                var n = s.Notes.FirstOrDefault(x => x.Id == id);
                if (n == null) return Results.NotFound();
                s.Notes.Remove(n);
                return Json(n);
            });

            app.MapGet("/api/CalendarEvents", (HttpContext c) => Json(s.Events.Where(e => e.UserId == Q(c, "UserId"))));
            app.MapPost("/api/CalendarEvents", async (HttpContext c) =>
            {
                var e = await Body<CalendarEvent>(c.Request);
                if (e == null || string.IsNullOrEmpty(e.Subject) || string.IsNullOrEmpty(e.Color))
                    return Results.Text("Subject and Color are required.", statusCode: 400);
                e.Id = s.NextId();
                s.Events.Add(e);
                return Json(e);
            });

            app.MapGet("/api/WishLists/{vendorItemId:int}/{userId}", (int vendorItemId, string userId) =>
                Results.Text(InWishList(userId, vendorItemId) ? "1" : "0"));
            app.MapPost("/api/WishLists", async (HttpContext c) =>
            {
                var w = await Body<WishList>(c.Request);
                var old = s.WishLists.FirstOrDefault(x => x.UserId == w.UserId && x.VendorItemId == w.VendorItemId);
                if (old != null) return Json(old);
                w.Id = s.NextId();
                s.WishLists.Add(w);
                return Json(w);
            });
            app.MapDelete("/api/WishLists/{vendorItemId:int}/{userId}", (int vendorItemId, string userId) =>
                Json(s.WishLists.RemoveAll(x => x.UserId == userId && x.VendorItemId == vendorItemId) > 0));

            app.MapPost("/api/VendorItems/SearchByTerm", async (HttpContext c) =>
            {
                var f = await c.Request.ReadFormAsync();
                string term = First(f["term"]) ?? "", uid = First(f["UserId"]), b = Base(c);
                var hits = s.Suppliers.Where(x => x.Item.Title.Contains(term, StringComparison.OrdinalIgnoreCase));
                return Json(Page(hits, Int(First(f["page"]), 1)).Select(x => Bind(x, uid, b)));
            });

            app.MapPost("/api/VendorItems/Search", async (HttpContext c) =>
            {
                var q = await Body<VendorItemSearch>(c.Request) ?? new VendorItemSearch();
                int cid = Int(Q(c, "countryId"), 0), cat = q.CategoryId;
                var values = (q.Values ?? new()).Select(v => v.Id).ToList();
                string uid = Q(c, "UserId"), b = Base(c);
                // A parent category also matches its children's suppliers.
                var cats = s.VendorCategories.Where(k => k.Id == cat || k.ParentId == cat).Select(k => k.Id).ToList();
                var hits = s.Suppliers.Where(x => x.CountryId == cid
                    && (cat == 0 || x.CategoryIds.Any(cats.Contains))
                    && values.All(x.ValueIds.Contains));
                return Json(Page(hits, Int(Q(c, "page"), 1)).Select(x => Bind(x, uid, b)));
            });

            app.MapGet("/api/VendorTypeValues", (HttpContext c) =>
                Json(s.TypeValues.Where(t => t.CategoryId == Int(Q(c, "categoryId"), 0)).Select(t => t.Value)));

            app.MapGet("/api/VendorItems/Favorites/{userId}", (string userId, HttpContext c) =>
            {
                int cid = Int(Q(c, "countryId"), 0);
                string b = Base(c);
                return Json(s.WishLists.Where(w => w.UserId == userId)
                    .Select(w => s.Suppliers.FirstOrDefault(x => x.Item.Id == w.VendorItemId))
                    .Where(x => x != null && x.CountryId == cid).Select(x => Full(x.Item, b)));
            });

            app.MapGet("/Media/{**path}", (string path) =>
            {
                string root = Path.GetFullPath(s.MediaFolder) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(Path.Combine(root, path ?? ""));
                if (!full.StartsWith(root) || !File.Exists(full)) return Results.NotFound();
                if (!new FileExtensionContentTypeProvider().TryGetContentType(full, out var type)) type = "application/octet-stream";
                return Results.File(full, type);
            });

            StoredUser FindUser(string name) =>
                s.Users.FirstOrDefault(x => name != null && string.Equals(x.User.UserName, name, StringComparison.OrdinalIgnoreCase));

            bool InWishList(string uid, int itemId) => uid != null && s.WishLists.Any(w => w.UserId == uid && w.VendorItemId == itemId);

            IEnumerable<MediaSlider> Slides(int cid, bool ads, string b) =>
                s.Slides.Where(x => x.CountryId == cid && x.Ads == ads).Select(x => new MediaSlider
                {
                    Id = x.Id, Media = x.Media, MediaType = x.MediaType,
                    VendorItem = s.Suppliers.Where(v => v.Item.Id == x.VendorItemId).Select(v => Full(v.Item, b)).FirstOrDefault(),
                });

            BindingItem Bind(Supplier x, string uid, string b) => new BindingItem
            {
                Id = x.Item.Id, Src = b + "/Media/" + x.Item.Thumb, Title = x.Item.Title, Desc = x.Item.Address,
                FavImg = InWishList(uid, x.Item.Id) ? "favselected.png" : "fav.png", item = Full(x.Item, b),
            };
        }

        /// <summary>A copy of the supplier whose gallery paths are full addresses.</summary>
        static VendorItem Full(VendorItem v, string b)
        {
            var copy = JsonConvert.DeserializeObject<VendorItem>(JsonConvert.SerializeObject(v));
            foreach (var g in copy.Gallery ?? new()) g.Image = b + "/Media/" + g.Image;
            return copy;
        }

        static List<T> Page<T>(IEnumerable<T> xs, int page) => xs.Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize).ToList();

        static List<IdentityError> Missing(Func<string, string> get, params (string key, string label)[] fields) =>
            fields.Where(f => string.IsNullOrEmpty(get(f.key)))
                .Select(f => new IdentityError { Code = f.key + "Required", Description = f.label + " is required." }).ToList();

        static IdentityResult Fail(params (string code, string desc)[] errors) =>
            new IdentityResult { Errors = errors.Select(e => new IdentityError { Code = e.code, Description = e.desc }).ToList() };

        static DateTime? Date(string text) =>
            DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
            || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? d : null;

        static IResult Json(object o) => Results.Content(JsonConvert.SerializeObject(o), "application/json");

        static async Task<T> Body<T>(HttpRequest r)
        {
            using var reader = new StreamReader(r.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        static string First(StringValues v) => v.Count > 0 ? v[0] : null;
        static string Q(HttpContext c, string key) => First(c.Request.Query[key]);
        static int Int(string text, int fallback) => int.TryParse(text, out var n) ? n : fallback;
        static string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}{c.Request.PathBase}";

        sealed class QuietLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
            public Task StopAsync(CancellationToken token) => Task.CompletedTask;
        }
    }

    public sealed class RunningApi : IAsyncDisposable
    {
        readonly WebApplication app;

        internal RunningApi(WebApplication app, string url, Store store) { this.app = app; Url = url; Store = store; }

        public string Url { get; }
        public Store Store { get; }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
            DeleteFolder(Store.MediaFolder);
        }

        internal static void DeleteFolder(string path)
        {
            try { Directory.Delete(path, true); } catch (IOException) { }
        }
    }
}
