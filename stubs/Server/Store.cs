// Stand-in for the product's web API server: the in-memory store (empty at start but for one configuration, the category list and its default decoration).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LanvafenServer
{
    public class Account
    {
        public string OpenId;
        public string Name;
        public string Phone;
        public string Email;
        public string Avatar = string.Empty;
        public int City;
        public int Scores;
        public bool Verified;
        public string Salt;
        public string PasswordHash;
        public string WorkspaceId;
        public List<Workspace> Workspaces = new List<Workspace>();
        /// <summary>Designer home page fields (profile, working years, styles ...), as last saved.</summary>
        public JObject DesignerHome = new JObject();
        public JObject EnterpriseCert;
        /// <summary>Daily sign-in: the day of the last one and how many days in a row it ends.</summary>
        public DateTime LastCheckIn;
        public int CheckInDays;
        /// <summary>Score history, newest first.</summary>
        public List<JObject> ScoreLog = new List<JObject>();

        /// <summary>What GetUserAccount answers: the account without its password.</summary>
        public object ToDto()
        {
            return new
            {
                Name, Phone, Email, Avatar, City, Scores, WorkspaceId,
                Workspaces = Workspaces.Select(w => w.ToDto()).ToList()
            };
        }
    }

    /// <summary>
    /// A member space. The server sells nothing, so a workspace is the unpaid free one (no valid
    /// period, the paid features VR and electric listed as unavailable, the free storage quota)
    /// unless the host's own call set it paid.
    /// </summary>
    public class Workspace
    {
        public string Id;
        public string Name;
        public int Type;
        public string CompanyId = string.Empty;
        public DateTime Created;
        public float TotalStorage = 1f;
        /// <summary>Set only by the host (a test); no endpoint sells anything.</summary>
        public bool Paid;

        public object ToDto()
        {
            return new
            {
                Id, Name, Type, CompanyId,
                Package = Paid ? "专业版" : "免费版",
                ValidPeriod = 0,
                ExpireTime = Created.ToString("yyyy-MM-dd HH:mm:ss"),
                Storage = new { Total = TotalStorage, Available = TotalStorage, PlanUsage = 0f, AssetUsage = 0f, ImageUsage = 0f, Unit = "G" },
                Features = new[]
                {
                    new { Name = "VR漫游", Alias = "vr", Available = Paid, Tips = Paid ? string.Empty : "免费版空间不含VR漫游，购买后可用" },
                    new { Name = "水电", Alias = "electric", Available = Paid, Tips = Paid ? string.Empty : "免费版空间不含水电，购买后可用" },
                },
                Resources = new[] { new { Name = "云空间", Alias = "storage", AvailableAmount = TotalStorage, TotalAmount = TotalStorage, Unit = "G" } }
            };
        }
    }

    public class StoredFile
    {
        public string Name;
        public byte[] Data;
        public string Type;
    }

    public class Plan
    {
        public string Id;
        /// <summary>Number under which the plan is listed as a design work once public.</summary>
        public int WorkId;
        public string Owner;
        /// <summary>HousePlanInfo fields.</summary>
        public JObject Info;
        /// <summary>The HousePlan as the client saved it (its Flag says which version it is).</summary>
        public JToken Data;
        public List<JObject> Pictures = new List<JObject>();
        public int Browsers;
    }

    public class Asset
    {
        public string Guid;
        public int Number;
        public string Owner;
        public JObject Fields = new JObject();
        public List<AssetStyle> Styles = new List<AssetStyle>();
        public DateTime Modified;
    }

    public class AssetStyle
    {
        public string Guid;
        public string AssetGuid;
        public string Flag;
        public JObject Fields = new JObject();
        public string Config;
        public List<string> Files = new List<string>();
        public List<string> Members = new List<string>();
        public DateTime Modified;
    }

    public class Store
    {
        public readonly string BaseUrl;
        readonly TextWriter log;
        readonly Random random = new Random();

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        /// <summary>Phone or e-mail -> open id.</summary>
        public readonly Dictionary<string, string> Logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        readonly Dictionary<string, string> deviceTokens = new Dictionary<string, string>();
        readonly Dictionary<string, Tuple<string, DateTime>> authCodes = new Dictionary<string, Tuple<string, DateTime>>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, StoredFile> Files = new Dictionary<string, StoredFile>(StringComparer.OrdinalIgnoreCase);
        public readonly List<Plan> Plans = new List<Plan>();
        public readonly List<Asset> Assets = new List<Asset>();
        public readonly Dictionary<string, HashSet<string>> Favorites = new Dictionary<string, HashSet<string>>();
        public readonly List<JObject> Tags = new List<JObject>();
        public readonly List<JObject> Brands = new List<JObject>();
        public readonly List<JObject> GoodsDetails = new List<JObject>();
        public readonly List<JObject> Comments = new List<JObject>();
        public readonly List<JObject> Shares = new List<JObject>();
        public readonly Dictionary<string, JObject> Companies = new Dictionary<string, JObject>();
        /// <summary>The category config's DefaultDecors (id, alias, flag of each default decoration's style).</summary>
        public readonly List<JObject> DefaultDecors = new List<JObject>();

        /// <summary>What the back office puts beside the server: contents/&lt;id&gt;.txt (title line, then the text),
        /// drawings/&lt;plan id&gt;.dwg (construction drawings), estates.json and works.txt (public works).</summary>
        public string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");

        int nextId = 1;
        int configVersion = 1;
        int categoryVersion = 1;
        // The store lives in memory, so each start is a new data set: its flags carry the start, and a
        // client that synced with an earlier run fetches the configuration and categories again.
        readonly string started = DateTime.UtcNow.Ticks.ToString();

        public Store(string baseUrl, TextWriter log)
        {
            BaseUrl = baseUrl;
            this.log = log;
        }

        public int NextId() { return nextId++; }
        public static string NewGuid() { return Guid.NewGuid().ToString("N"); }
        public static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

        #region configuration

        /// <summary>An update placed there moves the flag on, so clients fetch the configuration again.</summary>
        public string ConfigFlag { get { return "config-" + started + "-" + configVersion + (UpdateVersion() is string v ? "-" + v : string.Empty); } }
        public string CategoryFlag { get { return "category-" + started + "-" + categoryVersion; } }

        /// <summary>
        /// An update is offered while the data folder's update/ holds version.txt (the version),
        /// notes.txt (release notes) and package.zip (what the updater lays over the install folder).
        /// </summary>
        string UpdateFile(string name) { return Path.Combine(DataFolder, "update", name); }

        /// <summary>The version of the update in the data folder, or null when it holds none.</summary>
        public string UpdateVersion()
        {
            return File.Exists(UpdateFile("version.txt")) && File.Exists(UpdateFile("package.zip")) ? File.ReadAllText(UpdateFile("version.txt")).Trim() : null;
        }

        /// <summary>What CheckForUpdates answers to a client of that version: the newer update, else null.</summary>
        public JObject UpdateFor(string clientVersion)
        {
            string version = UpdateVersion();
            if (version == null || !(Version.TryParse(version, out var offered) && Version.TryParse(clientVersion, out var current) && offered > current)) return null;
            string notes = UpdateFile("notes.txt");
            return new JObject
            {
                ["Version"] = version,
                ["ReleaseNotes"] = File.Exists(notes) ? File.ReadAllText(notes) : string.Empty,
                ["Address"] = BaseUrl + "update/package.zip",
                ["Force"] = false,
            };
        }

        /// <summary>The category list changed (e.g. a brand was added): both flags move on.</summary>
        public void CategoryChanged()
        {
            categoryVersion++;
            configVersion++;
        }

        #endregion

        #region accounts, tokens and codes

        public Account FindLogin(string login)
        {
            string id;
            if (login != null && Logins.TryGetValue(login.Trim(), out id)) return Accounts[id];
            return null;
        }

        public Account Create(string name, string login, string password)
        {
            var a = new Account { OpenId = NewGuid(), Name = name };
            if (login.Contains("@")) a.Email = login; else a.Phone = login;
            SetPassword(a, password);
            var personal = new Workspace { Id = NewGuid(), Name = "个人空间", Type = 0, Created = DateTime.Now };
            a.Workspaces.Add(personal);
            a.WorkspaceId = personal.Id;
            Accounts[a.OpenId] = a;
            Logins[login.Trim()] = a.OpenId;
            return a;
        }

        public void SetPassword(Account a, string password)
        {
            a.Salt = NewGuid();
            a.PasswordHash = Hash(a.Salt + password);
        }

        public bool CheckPassword(Account a, string password)
        {
            return a.PasswordHash == Hash(a.Salt + password);
        }

        static string Hash(string text)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>A new token for the account, bound to the device that signed in (the sign names the device).</summary>
        public string SignIn(Account a, string deviceId)
        {
            string old;
            if (deviceTokens.TryGetValue(deviceId, out old)) tokens.Remove(old);
            string token = NewGuid() + NewGuid();
            tokens[token] = a.OpenId;
            deviceTokens[deviceId] = token;
            return token;
        }

        public void SignOut(string deviceId)
        {
            string token;
            if (deviceTokens.TryGetValue(deviceId, out token))
            {
                tokens.Remove(token);
                deviceTokens.Remove(deviceId);
            }
        }

        public string TokenOfDevice(string deviceId)
        {
            string token;
            return deviceId != null && deviceTokens.TryGetValue(deviceId, out token) ? token : null;
        }

        public Account AccountOfToken(string token)
        {
            string id;
            return tokens.TryGetValue(token, out id) ? Accounts[id] : null;
        }

        /// <summary>Makes a six-digit code for the phone or e-mail, valid ten minutes; "sent" by printing it.</summary>
        public string IssueCode(string account)
        {
            string code = random.Next(0, 1000000).ToString("D6");
            authCodes[account.Trim()] = Tuple.Create(code, DateTime.Now.AddMinutes(10));
            log.WriteLine("authcode " + account.Trim() + " " + code);
            log.Flush();
            return code;
        }

        /// <summary>
        /// A code is used up by the first request that presents it, except a check (keep): the code
        /// it verified stays good for the change that follows, until it expires.
        /// </summary>
        public bool UseCode(string account, string code, bool keep = false)
        {
            Tuple<string, DateTime> entry;
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(code) || !authCodes.TryGetValue(account.Trim(), out entry)) return false;
            if (entry.Item2 < DateTime.Now || entry.Item1 != code.Trim()) return false;
            if (!keep) authCodes.Remove(account.Trim());
            return true;
        }

        #endregion

        #region files

        /// <summary>Keeps an uploaded file; the link is relative to the configured PicturePath.</summary>
        public string SaveFile(byte[] data, string extension, string folder = "img")
        {
            string name;
            using (var md5 = MD5.Create())
            {
                name = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            }
            extension = (extension ?? string.Empty).Trim().TrimStart('.').ToLowerInvariant();
            if (extension.Length > 0) name += "." + extension;
            Files[name] = new StoredFile { Name = name, Data = data, Type = MimeOf(extension) };
            return "files/" + folder + "/" + name;
        }

        /// <summary>GET paths: files/&lt;folder&gt;/&lt;name&gt;, bundles/&lt;name&gt;[.lanvafen], pano/&lt;id&gt;.</summary>
        public byte[] ReadPublicFile(string path, out string type)
        {
            type = "application/octet-stream";
            string[] parts = path.Split('/');
            StoredFile f;
            if (parts.Length >= 2 && (parts[0] == "files" || parts[0] == "bundles"))
            {
                string name = parts[parts.Length - 1];
                if (!Files.TryGetValue(name, out f) && name.EndsWith(".lanvafen"))
                {
                    Files.TryGetValue(name.Substring(0, name.Length - ".lanvafen".Length), out f);
                }
                if (f == null) return null;
                type = f.Type;
                return f.Data;
            }
            if (path == "update/package.zip" && UpdateVersion() != null)
            {
                type = "application/zip";
                return File.ReadAllBytes(UpdateFile("package.zip"));
            }
            // The billing pages (purchase, recharge, and the signed hand-over to them): nothing is
            // sold here, so each says the order is unpaid and the workspace stays the free one.
            if (parts.Length == 2 && parts[0] == "pay")
            {
                type = "text/html; charset=utf-8";
                return Encoding.UTF8.GetBytes("<html><body><h1>未支付</h1><p>" + System.Net.WebUtility.HtmlEncode(parts[1]) + ": 订单未支付，工作空间仍为免费版。</p></body></html>");
            }
            if (parts.Length == 2 && parts[0] == "pano")
            {
                foreach (var plan in Plans)
                {
                    foreach (var pic in plan.Pictures)
                    {
                        if ((string)pic["PanoLink"] == parts[1])
                        {
                            type = "text/html; charset=utf-8";
                            var sb = new StringBuilder("<html><body><h1>" + System.Net.WebUtility.HtmlEncode((string)pic["Name"]) + "</h1>");
                            foreach (var img in pic["PanoImgs"] ?? new JArray())
                            {
                                sb.Append("<img src=\"" + BaseUrl + (string)img + "\" width=\"256\">");
                            }
                            sb.Append("</body></html>");
                            return Encoding.UTF8.GetBytes(sb.ToString());
                        }
                    }
                }
            }
            return null;
        }

        static string MimeOf(string extension)
        {
            switch (extension)
            {
                case "jpg":
                case "jpeg": return "image/jpeg";
                case "png": return "image/png";
                case "json":
                case "txt": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        #endregion

        #region plans

        public Plan FindPlan(string id)
        {
            return Plans.Find(p => p.Id == id);
        }

        /// <summary>A plan the user owns; others' plans are refused.</summary>
        public Plan OwnPlan(string id, Account me)
        {
            var plan = FindPlan(id);
            if (plan == null || plan.Owner != me.OpenId) throw new ApiError("方案不存在");
            return plan;
        }

        /// <summary>A plan the user may read: their own, or a public work.</summary>
        public Plan ReadablePlan(string id, Account me)
        {
            var plan = FindPlan(id);
            if (plan == null || (plan.Owner != (me == null ? null : me.OpenId) && !IsPublic(plan))) throw new ApiError("方案不存在");
            return plan;
        }

        /// <summary>The ids of the plans the back office made public works: the lines of the data folder's works.txt.</summary>
        public HashSet<string> PublicWorks()
        {
            string path = Path.Combine(DataFolder, "works.txt");
            return new HashSet<string>(File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()) : new string[0]);
        }

        public bool IsPublic(Plan p) { return IsPublic(p, PublicWorks()); }

        public static bool IsPublic(Plan p, HashSet<string> works)
        {
            return works.Contains(p.Id) && !((bool?)p.Info["Removed"] ?? false);
        }

        /// <summary>
        /// The back office's estates, from the data folder's estates.json: a JSON array of
        /// {Id, Name, CityId, Picture, Layouts: [{Id, Name, PlanId}]}, a layout's plan being a plan saved
        /// through the program.
        /// </summary>
        public List<JObject> Estates()
        {
            string path = Path.Combine(DataFolder, "estates.json");
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)).Cast<JObject>().ToList() : new List<JObject>();
        }

        /// <summary>
        /// The estates' layouts, each with its EstateId and, from its plan, its Area, Layout and Thumb. The
        /// plan's info is given the city, estate and layout the back office joins it to, so the works of an
        /// estate or layout are found by their info (as is a copy designed from that plan).
        /// </summary>
        public List<JObject> Layouts()
        {
            var layouts = new List<JObject>();
            foreach (var estate in Estates())
            {
                foreach (JObject layout in estate["Layouts"] ?? new JArray())
                {
                    layout["EstateId"] = estate["Id"];
                    JObject info = FindPlan((string)layout["PlanId"])?.Info ?? new JObject();
                    info["CityId"] = estate["CityId"];
                    info["EstateId"] = estate["Id"];
                    info["EstateName"] = estate["Name"];
                    info["HouseLayoutId"] = layout["Id"];
                    info["HouseLayoutName"] = layout["Name"];
                    layout["Area"] = (float?)info["InnerArea"] ?? 0f;
                    layout["Layout"] = (string)info["HouseLayout"] ?? string.Empty;
                    layout["Thumb"] = (string)info["Thumb"] ?? string.Empty;
                    layouts.Add(layout);
                }
            }
            return layouts;
        }

        #endregion

        public Asset FindAssetByStyle(string styleGuid, out AssetStyle style)
        {
            foreach (var a in Assets)
            {
                style = a.Styles.Find(s => s.Guid == styleGuid);
                if (style != null) return a;
            }
            style = null;
            return null;
        }
    }
}
