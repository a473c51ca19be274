// Stand-in for the game server's database: accounts, one-time codes, activation codes, notices, received points and content, kept in memory.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GameServer
{
    public class Profile
    {
        public int id;
        public string profile_name = "", birthday = "", avatar = "";
        public int gender;
    }

    public class Device
    {
        public string deviceid, devicename, devicemodel, ram, screen, opengl, os;
    }

    public class Notice
    {
        public string _id, image, name, time, url;
        public int type;
        public bool read;
    }

    public class User
    {
        public int id;
        public string username = "", password = "", full_name = "", phone = "", address = "", email = "";
        public int phone_validated, days_vip;
        // A partner account must give a phone through the partner service before it can sign in.
        public bool partner;
        public string voucher_id = "", is_voucher = "0", active_code = "", active_state = "", attach_phone = "";
        public string token;
        public Profile profile = new Profile();
        public List<Device> devices = new List<Device>();
        public List<Notice> notices = new List<Notice>();
    }

    public class ActiveCode
    {
        public string code, voucher_id, attach_phone;
        public int vipDays;
        public int? usedBy;
        // The phone of the account that used the code, answered when the code is tried again.
        public string phone = "";
    }

    public class PointRecord
    {
        public int profileId, levelId, unitId, lessonId, partId;
        public float point;
        public Dictionary<string, float> steps = new Dictionary<string, float>();
        public DateTime time;
    }

    public class Game
    {
        public int id, platformId;
    }

    public class Part
    {
        public int id, words, sentences;
        public string name, image, part_code;
        public List<Game> games = new List<Game>();
    }

    public class Lesson
    {
        public int id, type;
        public string name, description, image, lesson_code, sticker;
        public List<Part> parts = new List<Part>();
    }

    public class Unit
    {
        public int id;
        public string name, description;
        public List<Lesson> lessons = new List<Lesson>();
    }

    public class Level
    {
        public int id, level, totalWord, totalSentence;
        public string name;
        public List<Unit> units = new List<Unit>();
    }

    public class Content
    {
        public JsonElement product, configs, themes;
        public List<Level> levels = new List<Level>();
        public Dictionary<string, JsonElement> exercises = new Dictionary<string, JsonElement>();
    }

    /// <summary>
    /// Everything the server knows. Callers lock it while they use it (the endpoints do).
    /// </summary>
    public class Store
    {
        class Seed
        {
            public List<User> users = new List<User>();
            public List<Notice> notices = new List<Notice>();
        }

        class Otp
        {
            public string code;
            public DateTime expires;
        }

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, PropertyNamingPolicy = null };

        public readonly Content content;
        public readonly List<User> Users = new List<User>();
        public readonly Dictionary<string, ActiveCode> ActiveCodes = new Dictionary<string, ActiveCode>();
        public readonly List<PointRecord> Points = new List<PointRecord>();
        // Log reports and uploads as they were received, one field map each.
        public readonly List<Dictionary<string, string>> Reports = new List<Dictionary<string, string>>();
        public readonly List<Dictionary<string, string>> Uploads = new List<Dictionary<string, string>>();
        readonly Dictionary<string, Otp> otps = new Dictionary<string, Otp>();
        // Phones whose code was checked, until when they count as proven.
        readonly Dictionary<string, DateTime> proven = new Dictionary<string, DateTime>();
        readonly List<Notice> welcome;
        int nextUserId = 1, nextProfileId = 101, nextNoticeId = 1;

        public Store(string dataDir)
        {
            content = JsonSerializer.Deserialize<Content>(File.ReadAllText(Path.Combine(dataDir, "content.json")), Json);
            Seed seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(dataDir, "users.json")), Json);
            welcome = seed.notices;
            foreach (User u in seed.users)
            {
                Add(u);
            }
        }

        public User Add(User u)
        {
            u.id = nextUserId++;
            u.profile.id = nextProfileId++;
            u.token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            u.days_vip = 0;
            foreach (Notice n in welcome)
            {
                u.notices.Add(new Notice { _id = "n" + nextNoticeId++, image = n.image, name = n.name, type = n.type, url = n.url, time = DateTime.UtcNow.ToString("o") });
            }
            Users.Add(u);
            return u;
        }

        public User ById(int id) => Users.Find(u => u.id == id);

        public User ByName(string username) => Users.Find(u => u.username.Length > 0 && string.Equals(u.username, username, StringComparison.OrdinalIgnoreCase));

        public User ByPhone(string phone) => Users.Find(u => u.phone == phone);

        public User Auth(string userId, string token) => int.TryParse(userId, out int id) ? Auth(ById(id), token) : null;

        public User AuthProfile(string profileId, string token) => Auth(Users.Find(u => u.profile.id.ToString() == profileId), token);

        static User Auth(User u, string token) => u != null && !string.IsNullOrEmpty(token) && u.token == token ? u : null;

        /// <summary>Makes a test's activation code; a voucher id marks it as a voucher ("is_voucher" 1).</summary>
        public ActiveCode AddActiveCode(string code, int vipDays = 365, string attachPhone = "", string voucherId = "")
        {
            var c = new ActiveCode { code = code, vipDays = vipDays, attach_phone = Phone(attachPhone) ?? "", voucher_id = voucherId };
            ActiveCodes[code] = c;
            return c;
        }

        public void SetVipDays(int userId, int days) => ById(userId).days_vip = days;

        /// <summary>The last code sent to this phone and not yet used, or null.</summary>
        public string LastOtp(string phone) => otps.TryGetValue(Phone(phone) ?? "", out Otp o) ? o.code : null;

        /// <summary>Vietnamese mobile numbers: 0 and nine digits, or the same with 84 / +84 for the 0.</summary>
        public static string Phone(string s)
        {
            s = (s ?? "").Replace(" ", "").TrimStart('+');
            if (s.StartsWith("84") && s.Length == 11)
            {
                s = "0" + s.Substring(2);
            }
            return Regex.IsMatch(s, @"^0\d{9}$") ? s : null;
        }

        public string SendOtp(string phone)
        {
            string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            otps[phone] = new Otp { code = code, expires = DateTime.UtcNow.AddMinutes(5) };
            Console.WriteLine("OTP for " + phone + ": " + code);
            return code;
        }

        public bool CheckOtp(string phone, string code)
        {
            if (!otps.TryGetValue(phone, out Otp o) || o.code != code || o.expires < DateTime.UtcNow)
            {
                return false;
            }
            otps.Remove(phone);
            proven[phone] = DateTime.UtcNow.AddMinutes(10);
            return true;
        }

        /// <summary>True once per checked code: a sign-in or phone change spends the proof.</summary>
        public bool SpendProof(string phone)
        {
            bool ok = proven.TryGetValue(phone, out DateTime until) && until >= DateTime.UtcNow;
            proven.Remove(phone);
            return ok;
        }

        /// <summary>Gives the phone to this user; any other account holding it loses it.</summary>
        public void GivePhone(User u, string phone, bool verified)
        {
            foreach (User other in Users.FindAll(x => x != u && x.phone == phone))
            {
                other.phone = "";
                other.phone_validated = 0;
            }
            u.phone = phone;
            u.phone_validated = verified ? 1 : 0;
        }

        public int Unread(User u) => u.notices.Count(n => !n.read);

        public IEnumerable<(Level level, Unit unit, Lesson lesson, Part part)> AllParts() =>
            from l in content.levels from u in l.units from x in u.lessons from p in x.parts select (l, u, x, p);

        /// <summary>
        /// The learner's progress from the points received: per level the best point of each part,
        /// the lessons whose parts all have a point, and skill averages of the exercise points by
        /// activity type; and the lessons, words and sentences finished in the last seven days.
        /// </summary>
        public object Profile(int profileId)
        {
            List<PointRecord> mine = Points.FindAll(p => p.profileId == profileId);
            if (mine.Count == 0)
            {
                return null;
            }
            var levelInfos = new Dictionary<string, object>();
            foreach (Level level in content.levels)
            {
                var partPoints = new Dictionary<string, float>();
                var skills = new Dictionary<string, List<float>> { ["listen"] = new(), ["speak"] = new(), ["read"] = new(), ["write"] = new() };
                foreach (PointRecord r in mine.Where(p => p.levelId == level.id))
                {
                    string key = r.partId.ToString();
                    partPoints[key] = partPoints.TryGetValue(key, out float best) ? Math.Max(best, r.point) : r.point;
                    foreach (KeyValuePair<string, float> step in r.steps)
                    {
                        skills[Skill(step.Key)].Add(step.Value);
                    }
                }
                if (partPoints.Count == 0)
                {
                    continue;
                }
                levelInfos[level.id.ToString()] = new
                {
                    partPoints,
                    lessonFinished = Finished(level.units.SelectMany(u => u.lessons), mine),
                    listen = Average(skills["listen"]),
                    speak = Average(skills["speak"]),
                    read = Average(skills["read"]),
                    write = Average(skills["write"]),
                };
            }
            List<PointRecord> week = mine.FindAll(p => p.time > DateTime.UtcNow.AddDays(-7));
            List<Part> weekParts = AllParts().Where(x => week.Any(p => p.partId == x.part.id)).Select(x => x.part).ToList();
            var lastweekStatistical = new
            {
                lessonFinished = Finished(content.levels.SelectMany(l => l.units).SelectMany(u => u.lessons), week),
                totalWordLearned = weekParts.Sum(p => p.words),
                totalSentenceLearned = weekParts.Sum(p => p.sentences),
            };
            return new { levelInfos, lastweekStatistical };
        }

        static List<int> Finished(IEnumerable<Lesson> lessons, List<PointRecord> records) =>
            lessons.Where(x => x.parts.All(p => records.Any(r => r.partId == p.id))).Select(x => x.id).ToList();

        static float Average(List<float> values) => values.Count == 0 ? 0 : values.Average();

        string Skill(string exerciseId)
        {
            int platform = content.exercises.TryGetValue(exerciseId, out JsonElement e) && int.TryParse(e.GetProperty("platform_code").GetString().Split('.')[0], out int p) ? p : 0;
            return platform switch
            {
                8 or 11 => "speak",
                3 or 4 or 10 or 12 or 13 or 14 => "read",
                6 => "write",
                _ => "listen",
            };
        }
    }
}
