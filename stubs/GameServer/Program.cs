// Stand-in for the game server: answers the app's API (api.example, kid.example, the partner service) and serves its media (static.example) from an in-memory store.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.FileProviders;

namespace GameServer
{
    public static class Program
    {
        /// <summary>Listens on --urls, else GAME_SERVER_URL, else http://127.0.0.1:5080.</summary>
        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--urls");
            string url = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080";
            WebApplication app = GameServerHost.Start(url);
            Console.WriteLine("Game server stand-in on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }

    /// <summary>
    /// Every API call is a POST; its parameters are read from the form, else from the request
    /// headers (UploadZip sends headers). Replies are { resultCode, message, ... } with status 200;
    /// resultCode 1 is success.
    /// </summary>
    public static class GameServerHost
    {
        /// <summary>The store of the server started last.</summary>
        public static Store Store { get; private set; }

        /// <summary>Starts a server with a fresh store; "http://127.0.0.1:0" picks a free port (read it from Urls).</summary>
        public static WebApplication Start(string url)
        {
            string dataDir = Path.Combine(AppContext.BaseDirectory, "GameServerData");
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.WebHost.ConfigureKestrel(k => k.RequestHeaderEncodingSelector = _ => Encoding.UTF8);
            WebApplication app = builder.Build();
            Store store = Store = new Store(dataDir);
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(dataDir, "media")), RequestPath = "/media" });
            Map(app, store);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static Dictionary<string, object> Reply(int code, string message, object data = null)
        {
            var r = new Dictionary<string, object> { ["resultCode"] = code, ["message"] = message };
            if (data != null)
            {
                r["data"] = data;
            }
            return r;
        }

        static Dictionary<string, object> Fail(string message) => Reply(0, message);

        static Dictionary<string, object> Account(Store s, User u, int code, string message)
        {
            Dictionary<string, object> r = Reply(code, message, new
            {
                info = new { u.id, u.days_vip, u.full_name, u.phone, u.address, u.email, u.username, u.password, u.phone_validated, u.voucher_id, u.is_voucher, u.active_code, u.active_state, u.attach_phone },
                users = new[] { u.profile },
                access_token = new[] { new { u.token } },
            });
            r["profileId"] = u.profile.id;
            r["unread"] = s.Unread(u);
            return r;
        }

        static void Post(WebApplication app, Store store, string path, Func<Func<string, string>, object> handler)
        {
            app.MapPost(path, async (HttpContext ctx) =>
            {
                IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
                string Param(string name) => form != null && form.ContainsKey(name) ? form[name].ToString() : ctx.Request.Headers[name].ToString();
                object reply;
                lock (store)
                {
                    reply = handler(Param);
                }
                return Results.Json(reply, Store.Json);
            });
        }

        static void KeepDevice(User u, Func<string, string> q)
        {
            u.devices.RemoveAll(d => d.deviceid == q("deviceid"));
            u.devices.Add(new Device { deviceid = q("deviceid"), devicename = q("devicename"), devicemodel = q("devicemodel"), ram = q("ram"), screen = q("screen"), opengl = q("opengl"), os = q("os") });
        }

        static void Map(WebApplication app, Store s)
        {
            void P(string path, Func<Func<string, string>, object> handler) => Post(app, s, path, handler);

            // One-time codes: made per phone, logged as the text message would carry them, checked once.
            P("/api/getOtp", q =>
            {
                string phone = Store.Phone(q("phone"));
                if (phone == null)
                {
                    return Fail("Invalid phone number");
                }
                s.SendOtp(phone);
                return Reply(1, "A code was sent to " + phone);
            });
            P("/api/checkOtp", q => s.CheckOtp(Store.Phone(q("phone")) ?? "", q("otp").Trim()) ? Reply(1, "Code confirmed") : Fail("The code is wrong or has expired"));

            // Sign-up and the three sign-ins.
            P("/api/createNewUser", q =>
            {
                User u = s.Add(new User());
                u.profile.birthday = q("birthday");
                u.profile.profile_name = "Learner " + u.id;
                KeepDevice(u, q);
                return Account(s, u, 1, "Account created");
            });
            P("/api/login", q =>
            {
                User u = s.ByName(q("username"));
                if (u == null || u.password != q("password"))
                {
                    return Fail("Wrong username or password");
                }
                KeepDevice(u, q);
                if (u.partner)
                {
                    Dictionary<string, object> r = Reply(2, "Partner account: a phone number is needed");
                    r["name"] = u.username;
                    return r;
                }
                return Account(s, u, 1, "Signed in");
            });
            P("/service/offlineChannel/createAccount", q =>
            {
                User u = s.ByName(q("username"));
                string phone = Store.Phone(q("idcode"));
                if (u == null || !u.partner)
                {
                    return Fail("No partner account with this name");
                }
                if (u.days_vip > 0)
                {
                    return Reply(2, "The account is already VIP");
                }
                if (phone == null)
                {
                    return Fail("Invalid phone number");
                }
                u.partner = false;
                s.GivePhone(u, phone, false);
                return Account(s, u, 1, "Partner account linked");
            });
            P("/api/loginByPhone", q =>
            {
                string phone = Store.Phone(q("phone"));
                if (phone == null || !s.SpendProof(phone))
                {
                    return Fail("The phone number has not been confirmed");
                }
                User u = s.ByPhone(phone);
                if (u == null)
                {
                    u = s.Add(new User());
                    u.profile.profile_name = "Learner " + u.id;
                }
                s.GivePhone(u, phone, true);
                KeepDevice(u, q);
                return Account(s, u, 1, "Signed in");
            });
            P("/api/activeCode", q =>
            {
                if (!s.ActiveCodes.TryGetValue(q("code").Trim(), out ActiveCode c))
                {
                    return Fail("This activation code does not exist");
                }
                if (c.usedBy != null)
                {
                    Dictionary<string, object> r = Reply(2, "This activation code has been used");
                    r["phone"] = c.phone;
                    return r;
                }
                User u = int.TryParse(q("userid"), out int id) ? s.ById(id) : null;
                if (u == null)
                {
                    u = s.Add(new User());
                    u.profile.profile_name = "Learner " + u.id;
                }
                c.usedBy = u.id;
                c.phone = c.attach_phone;
                u.days_vip += c.vipDays;
                u.active_code = c.code;
                u.voucher_id = c.voucher_id;
                u.is_voucher = string.IsNullOrEmpty(c.voucher_id) ? "0" : "1";
                u.active_state = "0";
                u.attach_phone = c.attach_phone;
                KeepDevice(u, q);
                return Account(s, u, 1, "Activated: " + c.vipDays + " VIP days");
            });

            // Phone and account details.
            P("/api/updateUserPhone", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                string phone = Store.Phone(q("phone"));
                if (u == null)
                {
                    return Fail("Invalid token");
                }
                if (phone == null)
                {
                    return Fail("Invalid phone number");
                }
                bool verified = q("verified") == "1";
                if (verified && !s.SpendProof(phone))
                {
                    return Fail("The phone number has not been confirmed");
                }
                User holder = s.ByPhone(phone);
                if (!verified && holder != null && holder != u && holder.phone_validated == 1)
                {
                    return Reply(2, "This phone number is already verified by an account");
                }
                s.GivePhone(u, phone, verified);
                return Account(s, u, 1, "Phone number saved");
            });
            P("/api/checkPhone", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                string phone = Store.Phone(q("phone"));
                if (u == null || u.voucher_id != q("voucher_id"))
                {
                    return Fail("Invalid token");
                }
                if (phone == null)
                {
                    return Fail("Invalid phone number");
                }
                User holder = s.ByPhone(phone);
                return holder != null && holder != u && holder.phone_validated == 1 ? Fail("This phone number is used by another account") : Reply(1, "The phone number can be used");
            });
            P("/api/activeCodeUpdateInfo", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                string phone = Store.Phone(q("phone"));
                if (u == null || u.active_code != q("active_code"))
                {
                    return Fail("Invalid token");
                }
                if (phone == null)
                {
                    return Fail("Invalid phone number");
                }
                // The attached phone is accepted as it is; any other must have had its code checked.
                if (phone != u.attach_phone && !s.SpendProof(phone))
                {
                    return Fail("The phone number has not been confirmed");
                }
                s.GivePhone(u, phone, true);
                s.ActiveCodes[u.active_code].phone = phone;
                u.active_state = "1";
                return Account(s, u, 1, "Information confirmed");
            });
            P("/api/updateUserInfo", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                if (u == null)
                {
                    return Fail("Invalid token");
                }
                string v;
                switch (q("type"))
                {
                    case "0":
                        v = q("fullname").Trim();
                        if (v.Length == 0 || v.Length > 255) return Fail("Invalid name");
                        u.full_name = v;
                        break;
                    case "1":
                        v = Store.Phone(q("phone"));
                        if (v == null) return Fail("Invalid phone number");
                        if (!s.SpendProof(v)) return Fail("The phone number has not been confirmed");
                        s.GivePhone(u, v, true);
                        break;
                    case "2":
                        v = q("username").Trim();
                        if (!Regex.IsMatch(v, @"^[A-Za-z0-9_]{3,30}$")) return Fail("Invalid username");
                        if (s.ByName(v) is User other && other != u) return Fail("This username is taken");
                        u.username = v;
                        break;
                    case "3":
                        v = q("email").Trim();
                        if (!Regex.IsMatch(v, @"^[\w.\-]+@[\w\-]+(\.\w{2,})+$")) return Fail("Invalid email");
                        u.email = v;
                        break;
                    case "4":
                        v = q("address").Trim();
                        if (v.Length > 255) return Fail("Invalid address");
                        u.address = v;
                        break;
                    case "5":
                        v = q("password").Trim();
                        if (v.Length < 6) return Fail("The password needs at least 6 characters");
                        u.password = v;
                        break;
                    default:
                        return Fail("Unknown field");
                }
                return Account(s, u, 1, "Saved");
            });
            P("/api/updateProfileInfo", q =>
            {
                User u = s.AuthProfile(q("profileid"), q("token"));
                if (u == null)
                {
                    return Fail("Invalid token");
                }
                if (q("gender") != "0" && q("gender") != "1")
                {
                    return Fail("Invalid gender");
                }
                if (q("profilename").Trim().Length == 0)
                {
                    return Fail("Invalid name");
                }
                u.profile.profile_name = q("profilename").Trim();
                u.profile.birthday = q("birthday");
                u.profile.gender = int.Parse(q("gender"));
                return Account(s, u, 1, "Profile saved");
            });
            P("/api/validateToken", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                return u == null ? Fail("Invalid token") : Account(s, u, 1, "Token is valid");
            });

            // Notices.
            P("/api/notify/getall", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                if (u == null)
                {
                    return Fail("Invalid token");
                }
                Dictionary<string, object> r = Reply(1, "", u.notices.Select(n => new { n._id, n.image, n.name, n.time, n.type, n.url }).ToList());
                r["unread"] = s.Unread(u);
                return r;
            });
            P("/api/notify/markRead", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                Notice n = u?.notices.Find(x => x._id == q("notifyid"));
                if (n == null)
                {
                    return Fail("No such notice");
                }
                n.read = true;
                Dictionary<string, object> r = Reply(1, "Marked as read");
                r["unread"] = s.Unread(u);
                return r;
            });

            // Configuration, logs, sharing.
            P("/api/getConfig", q => Reply(1, "", new { configs = s.content.configs, themes = s.content.themes }));
            P("/api/saveLogReport", q =>
            {
                s.Reports.Add(new[] { "userid", "deviceid", "lessonid", "partid", "stepid", "code" }.ToDictionary(k => k, q));
                return Reply(1, "Logged");
            });
            P("/api/lastweekProfile", q =>
            {
                User u = s.Auth(q("userid"), q("token"));
                return u == null || u.profile.id.ToString() != q("profileid") ? Fail("Invalid token")
                    : Reply(1, "", new { image_path = "https://static.example/media/blank.png" });
            });

            // Content: product → levels, level → units with their lessons, lesson → parts, part → games.
            P("/api/product", q => q("productid") != s.content.product.GetProperty("id").ToString() ? Fail("No such product")
                : Reply(1, "", s.content.levels.Select(l => new { l.id, l.level, l.name, l.totalWord, l.totalSentence })));
            P("/api/level", q =>
            {
                Level l = s.content.levels.Find(x => x.id.ToString() == q("levelid"));
                return l == null ? Fail("No such level") : Reply(1, "", l.units.Select(u => new
                {
                    u.id, u.name, u.description,
                    lessons = u.lessons.Select(x => new { x.id, x.name, x.description, x.image, x.lesson_code, x.type, x.sticker }),
                }));
            });
            P("/api/lesson", q =>
            {
                Lesson x = s.AllParts().Select(a => a.lesson).FirstOrDefault(a => a.id.ToString() == q("lessonid"));
                return x == null ? Fail("No such lesson") : Reply(1, "", x.parts.Select(p => new { p.id, p.name, p.image, p.part_code }));
            });
            P("/api/part", q =>
            {
                Part p = s.AllParts().Select(a => a.part).FirstOrDefault(a => a.id.ToString() == q("partid"));
                return p == null ? Fail("No such part") : Reply(1, "", new { p.games });
            });
            P("/api/exerciseinfo", q => s.content.exercises.TryGetValue(q("exerciseid"), out JsonElement e) ? Reply(1, "", e) : Fail("No such exercise"));

            // Points and the profile built from them.
            P("/api/profile/info", q =>
            {
                User u = s.AuthProfile(q("profileid"), q("token"));
                return u == null ? Fail("Invalid token") : Reply(1, "", s.Profile(u.profile.id));
            });
            P("/api/uppoint", q =>
            {
                User u = s.AuthProfile(q("profileid"), q("token"));
                if (u == null)
                {
                    return Fail("Invalid token");
                }
                var ids = new Dictionary<string, int>();
                foreach (string k in new[] { "levelid", "unitid", "lessonid", "partid" })
                {
                    if (!int.TryParse(q(k), out int id)) return Fail("Missing " + k);
                    ids[k] = id;
                }
                if (!float.TryParse(q("point"), NumberStyles.Float, CultureInfo.InvariantCulture, out float point) || point < 0 || point > 100)
                {
                    return Fail("Invalid point");
                }
                var record = new PointRecord { profileId = u.profile.id, levelId = ids["levelid"], unitId = ids["unitid"], lessonId = ids["lessonid"], partId = ids["partid"], point = point, time = DateTime.UtcNow };
                if (q("steps").Length > 0)
                {
                    try
                    {
                        using JsonDocument doc = JsonDocument.Parse(q("steps"));
                        foreach (JsonProperty step in doc.RootElement.GetProperty("steps").EnumerateObject())
                        {
                            record.steps[step.Name] = step.Value.GetProperty("point").GetSingle();
                        }
                    }
                    catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
                    {
                        return Fail("Invalid steps");
                    }
                }
                s.Points.Add(record);
                return Reply(1, "Points saved", s.Profile(u.profile.id));
            });
            // Speech recordings (kid.example): kept as received, file by name and size.
            app.MapPost("/api/upmp3body", async (HttpContext ctx) =>
            {
                IFormCollection form = await ctx.Request.ReadFormAsync();
                Dictionary<string, string> upload = form.Keys.ToDictionary(k => k, k => form[k].ToString());
                foreach (IFormFile f in form.Files)
                {
                    upload[f.Name] = f.FileName + " (" + f.Length + " bytes)";
                }
                lock (s)
                {
                    s.Uploads.Add(upload);
                }
                return Results.Json(Reply(1, "Uploaded"), Store.Json);
            });
        }
    }
}
