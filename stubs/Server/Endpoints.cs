// Stand-in for the product's web API server: the Api/... endpoints, each answering from the in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LanvafenServer
{
    public static class Endpoints
    {
        /// <summary>The reply of endpoints whose model is Empty.</summary>
        static object Done() { return new JObject(); }

        /// <summary>An asset's processing status once it is ready (the client's -1).</summary>
        const int AssetProcessed = -1;

        static List<T> Page<T>(IEnumerable<T> items, int page, int pageSize, out int count)
        {
            var list = items.ToList();
            count = list.Count;
            if (pageSize <= 0) return list;
            if (page < 1) page = 1;
            return list.Skip((page - 1) * pageSize).Take(pageSize).ToList();
        }

        static string[] Ids(string text)
        {
            return (text ?? string.Empty).Split(new[] { '_', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        }

        /// <summary>The ids of Ids as numbers; one that is not a number counts as 0.</summary>
        static IEnumerable<int> IntIds(string text)
        {
            return Ids(text).Select(x => { int i; return int.TryParse(x, out i) ? i : 0; });
        }

        /// <summary>The extent of an .obj's vertices in cm (x, depth, height: its y is up), or null for data with none.</summary>
        static string ObjSize(byte[] data)
        {
            var points = new List<float[]>();
            foreach (string[] t in Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
            {
                var p = new float[3];
                if (t.Length >= 4 && t[0] == "v" && Enumerable.Range(0, 3).All(i => float.TryParse(t[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i]))) points.Add(p);
            }
            Func<int, float> extent = i => (points.Max(p => p[i]) - points.Min(p => p[i])) * 100;
            return points.Count == 0 ? null : string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3})", extent(0), extent(2), extent(1));
        }

        /// <summary>"(1.0, 2.0, 3.0)" (Vector3.ToString) as {X, Y, Z}; anything else as zeros.</summary>
        static JObject Vector(string text)
        {
            var parts = (text ?? string.Empty).Trim('(', ')', ' ').Split(',');
            float[] v = new float[3];
            for (int i = 0; i < 3 && i < parts.Length; i++)
            {
                float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
            }
            return new JObject { ["X"] = v[0], ["Y"] = v[1], ["Z"] = v[2] };
        }

        static string Required(ApiRequest r, string name, string message)
        {
            string s = r.Str(name).Trim();
            if (s.Length == 0) throw new ApiError(message);
            return s;
        }

        public static void Register(ApiServer server, Store store)
        {
            Configuration(server, store);
            Accounts(server, store);
            Estates(server, store);
            Plans(server, store);
            Pictures(server, store);
            Tags(server, store);
            People(server, store);
            Assets(server, store);
            Goods(server, store);
        }

        #region configuration

        static void Configuration(ApiServer server, Store store)
        {
            // An unchanged flag means the client's copy is current: nothing is sent again.
            server.Map("GetConfig", r => r.Str("flag") == store.ConfigFlag ? null : Seed.Config(store), true);
            server.Map("GetCategoryConfig", r => Seed.Categories(store), true);
            // The cities of the estates and plans held, most held first.
            server.Map("GetHotCities", r => new JArray(store.Estates().Select(e => (int)e["CityId"]).Concat(store.Plans.Select(p => (int?)p.Info["CityId"] ?? 0))
                .Where(c => c > 0).GroupBy(c => c).OrderByDescending(g => g.Count()).Select(g => new JObject { ["Id"] = g.Key, ["Name"] = string.Empty })), true);
            server.Map("CheckForUpdates", r => store.UpdateFor(r.Str("version")) ?? throw new ApiError("已是最新版本"), true);
            server.Map("GetContentConfig", r =>
            {
                string path = Path.Combine(store.DataFolder, "contents", r.Int("id") + ".txt");
                if (!File.Exists(path)) throw new ApiError("内容不存在");
                string[] lines = File.ReadAllLines(path);
                return new JObject { ["Id"] = r.Int("id"), ["Title"] = lines[0], ["Content"] = string.Join("\n", lines.Skip(1)) };
            }, true);
        }

        #endregion

        #region accounts

        static object Auth(Store store, Account a, ApiRequest r)
        {
            return new JObject { ["Token"] = store.SignIn(a, r.DeviceId), ["OpenId"] = a.OpenId };
        }

        static void Accounts(ApiServer server, Store store)
        {
            server.Map("ApplyAuthCode", r =>
            {
                string account = Required(r, "account", "请输入手机号或邮箱");
                int type = r.Int("type");
                bool exists = store.FindLogin(account) != null;
                if (type == 1 && exists) throw new ApiError("该账户已注册");
                if ((type == 2 || type == 3) && !exists) throw new ApiError("账户不存在");
                store.IssueCode(account);
                return Done();
            }, true);

            server.Map("Register", r =>
            {
                string phone = Required(r, "phone", "请输入手机号");
                string password = Required(r, "password", "请输入密码");
                if (store.FindLogin(phone) != null) throw new ApiError("该账户已注册");
                if (!store.UseCode(phone, r.Str("authcode"))) throw new ApiError("验证码错误");
                string name = r.Str("realname").Trim();
                var a = store.Create(name.Length > 0 ? name : phone, phone, password);
                return Auth(store, a, r);
            }, true);

            server.Map("Login", r =>
            {
                string phone = Required(r, "phone", "请输入账户");
                var a = store.FindLogin(phone);
                if (a == null) throw new ApiError("账户不存在");
                string password = r.Str("password");
                string code = r.Str("authcode");
                if (password.Length > 0)
                {
                    if (!store.CheckPassword(a, password)) throw new ApiError("密码错误");
                }
                else if (code.Length > 0)
                {
                    if (!store.UseCode(phone, code)) throw new ApiError("验证码错误");
                }
                else
                {
                    throw new ApiError("请输入密码或验证码");
                }
                return Auth(store, a, r);
            }, true);

            server.Map("Logout", r => { store.SignOut(r.DeviceId); return Done(); }, true);

            server.Map("ModifyPassword", r =>
            {
                string account = Required(r, "account", "请输入账户");
                var a = store.FindLogin(account);
                if (a == null) throw new ApiError("账户不存在");
                string password = Required(r, "password", "请输入密码");
                if (!store.UseCode(account, r.Str("authcode"))) throw new ApiError("验证码错误");
                store.SetPassword(a, password);
                return Done();
            }, true);

            server.Map("GetUserAccount", r => r.Me.ToDto());

            server.Map("ModifyNickname", r => { r.Me.Name = Required(r, "nickname", "请输入昵称"); return Done(); });

            server.Map("ModifyAvatar", r =>
            {
                byte[] data = r.Bytes("avatar");
                if (data == null || data.Length == 0) throw new ApiError("请选择头像");
                r.Me.Avatar = store.SaveFile(data, "png");
                return Done();
            });

            server.Map("ModifyLocation", r => { r.Me.City = r.Int("cityid"); return Done(); });

            server.Map("VerifyAccount", r =>
            {
                if (!store.UseCode(r.Str("phone"), r.Str("authcode"), true)) throw new ApiError("验证码错误");
                r.Me.Verified = true;
                return Done();
            });

            server.Map("ModifyEmail", r => { ChangeLogin(store, r, "newemail", a => a.Email, (a, v) => a.Email = v); return Done(); });
            server.Map("ModifyPhone", r => { ChangeLogin(store, r, "newphone", a => a.Phone, (a, v) => a.Phone = v); return Done(); });

            server.Map("SwitchWorkspace", r =>
            {
                var me = r.Me;
                var ws = me.Workspaces.Find(w => w.Id == r.Str("guid"));
                if (ws == null) throw new ApiError("空间不存在");
                me.WorkspaceId = ws.Id;
                return ws.ToDto();
            });
        }

        /// <summary>The daily sign-in task as the account sees it today (Status 1: signed today).</summary>
        static JObject CheckIn(Account me)
        {
            bool running = me.LastCheckIn >= DateTime.Today.AddDays(-1) && !(me.LastCheckIn < DateTime.Today && me.CheckInDays >= 7);
            return new JObject
            {
                ["Id"] = 1, ["Alias"] = "DailyCheckIn", ["Name"] = "每日签到", ["Summary"] = "每天签到领取积分",
                ["Details"] = "连续签到7天为一轮，第n天得 n×5 积分；中断后从第1天重新开始。",
                ["Score"] = "天数*5", ["Status"] = me.LastCheckIn == DateTime.Today ? 1 : 0,
                ["CompletedAmount"] = running ? me.CheckInDays : 0,
            };
        }

        /// <summary>
        /// A new phone or e-mail needs a code sent to the current login (code) and one sent to the new
        /// address (newcode).
        /// </summary>
        static void ChangeLogin(Store store, ApiRequest r, string field, Func<Account, string> get, Action<Account, string> set)
        {
            var me = r.Me;
            string value = Required(r, field, "请输入新的账户");
            if (store.FindLogin(value) != null) throw new ApiError("该账户已被使用");
            string current = !string.IsNullOrEmpty(me.Phone) ? me.Phone : me.Email;
            if (!store.UseCode(current, r.Str("code"))) throw new ApiError("验证码错误");
            if (!store.UseCode(value, r.Str("newcode"))) throw new ApiError("新账户的验证码错误");
            string old = get(me);
            if (!string.IsNullOrEmpty(old)) store.Logins.Remove(old);
            set(me, value);
            store.Logins[value] = me.OpenId;
        }

        #endregion

        #region estates and layouts

        static void Estates(ApiServer server, Store store)
        {
            server.Map("GetEstates", r =>
            {
                int city = r.Int("cityid");
                string keyword = r.Str("keyword").Trim();
                var found = store.Estates().Where(e => (city <= 0 || (int)e["CityId"] == city) && (keyword.Length == 0 || ((string)e["Name"]).Contains(keyword)))
                    .Select(e => new JObject { ["Id"] = e["Id"], ["Name"] = e["Name"], ["CityId"] = e["CityId"], ["Picture"] = (string)e["Picture"] ?? string.Empty });
                int count;
                var items = Page(found, r.Int("page", 1), r.Int("pagesize"), out count);
                return new JObject { ["Count"] = count, ["Items"] = new JArray(items) };
            });

            Func<JObject, JObject> layout = l => new JObject { ["Id"] = l["Id"], ["Name"] = l["Name"], ["Area"] = l["Area"], ["Layout"] = l["Layout"], ["Thumb"] = l["Thumb"] };
            server.Map("GetHouseLayouts", r => new JArray(store.Layouts().Where(l => (int)l["EstateId"] == r.Int("estateid")).Select(layout)));
            server.Map("GetPersonalHouseLayouts", r =>
            {
                var me = r.Me;
                return new JArray(store.Layouts().Where(l => (int)l["EstateId"] == r.Int("estateid")
                    && store.Plans.Any(p => p.Owner == me.OpenId && (int?)p.Info["HouseLayoutId"] == (int)l["Id"])).Select(layout));
            });
            server.Map("GetSimpleHouseLayouts", r =>
            {
                string keyword = r.Str("keyword").Trim();
                return new JArray(store.Layouts().Where(l => (int)l["EstateId"] == r.Int("estateid") && (keyword.Length == 0 || ((string)l["Name"]).Contains(keyword)))
                    .Select(l => new JObject { ["Id"] = l["Id"], ["Name"] = l["Name"] }));
            });
            server.Map("GetHouseLayoutPlanInfo", r =>
            {
                var l = store.Layouts().Find(x => (int)x["Id"] == r.Int("houselayoutid"));
                if (l == null) throw new ApiError("户型不存在");
                var plan = store.FindPlan((string)l["PlanId"]);
                if (plan != null) return plan.Info;
                // The layout's plan is not held: only the layout itself is told.
                return new JObject { ["Id"] = string.Empty, ["Name"] = l["Name"], ["HouseLayoutId"] = l["Id"], ["HouseLayoutName"] = l["Name"], ["Picture"] = string.Empty };
            });
            // A layout's plan is read by anyone who starts a design from the layout.
            server.Map("GetHouseLayoutPlan", r => (store.Layouts().Any(l => (string)l["PlanId"] == r.Str("id")) ? store.FindPlan(r.Str("id")) : store.ReadablePlan(r.Str("id"), r.Me)).Data);
            // Show rooms are made by the operator; a new server has none.
            server.Map("GetModelRooms", r => new JObject { ["Count"] = 0, ["Items"] = new JArray() });
        }

        #endregion

        #region plans

        static readonly string[] OwnedInfoFields = { "Id", "CreateTime", "Removed", "Topped", "Link" };

        static void Plans(ApiServer server, Store store)
        {
            // Saves a whole plan: the HousePlanInfo and HousePlan as JSON text, and a cover picture.
            server.Map("SaveHousePlan", r =>
            {
                var me = r.Me;
                JObject info;
                JToken data;
                try
                {
                    info = JObject.Parse(Required(r, "info", "方案信息为空"));
                    data = JToken.Parse(Required(r, "plan", "方案为空"));
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    throw new ApiError("方案数据无法识别");
                }
                string id = r.Str("id").Trim();
                if (id.Length == 0) id = (string)info["Id"] ?? string.Empty;
                var plan = id.Length == 0 ? null : store.FindPlan(id);
                if (plan != null && plan.Owner != me.OpenId) throw new ApiError("方案不存在");
                if (plan == null)
                {
                    plan = new Plan { Id = id.Length > 0 ? id : Store.NewGuid(), WorkId = store.NextId(), Owner = me.OpenId, Info = new JObject() };
                    plan.Info["CreateTime"] = Store.Now();
                    plan.Info["Removed"] = false;
                    plan.Info["Topped"] = 0;
                    store.Plans.Add(plan);
                }
                foreach (var p in info.Properties())
                {
                    if (!OwnedInfoFields.Contains(p.Name)) plan.Info[p.Name] = p.Value;
                }
                plan.Info["Id"] = plan.Id;
                if (plan.Info["AccessLevel"] == null || (int)plan.Info["AccessLevel"] == 0) plan.Info["AccessLevel"] = 1;
                if (data is JObject) data["Id"] = plan.Id;
                plan.Data = data;
                byte[] thumb = r.Bytes("thumb");
                if (thumb != null && thumb.Length > 0) plan.Info["Thumb"] = store.SaveFile(thumb, "jpg");
                plan.Info["ModifyTime"] = Store.Now();
                return plan.Info;
            });

            server.Map("ModifyHousePlan", r =>
            {
                var plan = store.OwnPlan(r.Str("id"), r.Me);
                var info = plan.Info;
                string name = r.Str("name").Trim();
                if (name.Length > 0) info["Name"] = name;
                info["CityId"] = r.Int("cityid");
                info["EstateId"] = r.Int("estateid");
                info["EstateName"] = r.Str("estatename");
                info["HouseLayoutId"] = r.Int("houselayoutid");
                info["HouseLayoutName"] = r.Str("houselayoutname");
                info["InnerArea"] = r.Float("innerarea");
                info["StyleId"] = r.Int("styleid");
                info["Picture"] = r.Str("picture");
                info["Scale"] = r.Float("scale");
                info["UnitPlan"] = r.Str("unitplan");
                info["HouseLayout"] = string.Format("{0}室{1}厅{2}卫{3}厨", r.Int("room"), r.Int("hall"), r.Int("bathroom"), r.Int("kitchen"));
                int level = r.Int("accesslevel");
                if (level >= 1 && level <= 3) info["AccessLevel"] = level;
                info["Cost"] = r.Int("cost");
                info["Tag"] = r.Str("tag");
                byte[] thumb = r.Bytes("thumb");
                if (thumb != null && thumb.Length > 0) info["Thumb"] = store.SaveFile(thumb, "jpg");
                info["ModifyTime"] = Store.Now();
                return Done();
            });

            // type 0: the plans in use, 1: the recycle bin.
            server.Map("GetHousePlans", r =>
            {
                var me = r.Me;
                int type = r.Int("type");
                return new JArray(store.Plans.Where(p => p.Owner == me.OpenId && (type != 0 && type != 1 || ((bool?)p.Info["Removed"] ?? false) == (type == 1)))
                    .OrderByDescending(p => (int?)p.Info["Topped"] ?? 0).Select(p => p.Info));
            });

            server.Map("GetHousePlan", r =>
            {
                var plan = store.ReadablePlan(r.Str("id"), r.Me);
                string flag = r.Str("flag");
                string current = plan.Data is JObject ? (string)plan.Data["Flag"] : null;
                // The client's copy is this version already.
                if (flag.Length > 0 && flag == current) return null;
                return plan.Data;
            });

            server.Map("CopyHousePlan", r =>
            {
                var me = r.Me;
                var source = store.ReadablePlan(r.Str("id"), me);
                var copy = new Plan { Id = Store.NewGuid(), WorkId = store.NextId(), Owner = me.OpenId, Info = (JObject)source.Info.DeepClone(), Data = source.Data == null ? null : source.Data.DeepClone() };
                copy.Info["Id"] = copy.Id;
                string name = r.Str("name").Trim();
                if (name.Length > 0) copy.Info["Name"] = name;
                copy.Info["AccessLevel"] = 1;
                copy.Info["Topped"] = 0;
                copy.Info["Removed"] = false;
                copy.Info["CreateTime"] = copy.Info["ModifyTime"] = Store.Now();
                if (copy.Data is JObject) copy.Data["Id"] = copy.Id;
                store.Plans.Add(copy);
                return copy.Info;
            });

            server.Map("ActionsHousePlan", r =>
            {
                var plan = store.OwnPlan(r.Str("id"), r.Me);
                switch (r.Str("action"))
                {
                    case "delete": store.Plans.Remove(plan); break;
                    case "movetotrash": plan.Info["Removed"] = true; break;
                    case "recover": plan.Info["Removed"] = false; break;
                    case "top": plan.Info["Topped"] = 1; break;
                    case "canceltop": plan.Info["Topped"] = 0; break;
                    default: throw new ApiError("不支持的操作: " + r.Str("action"));
                }
                return Done();
            });

            server.Map("DownloadWorkingDrawing", r =>
            {
                var plan = store.OwnPlan(r.Str("id"), r.Me);
                string path = Path.Combine(store.DataFolder, "drawings", plan.Id + ".dwg");
                if (!File.Exists(path)) throw new ApiError("该方案暂无施工图");
                return new JObject { ["FileName"] = ((string)plan.Info["Name"] ?? plan.Id) + ".dwg", ["Data"] = Convert.ToBase64String(File.ReadAllBytes(path)) };
            });

            server.Map("GetDesignWorks", r =>
            {
                int estate = r.Int("estateid"), style = r.Int("styleid"), layout = r.Int("layoutid");
                float min = r.Float("minarea"), max = r.Float("maxarea");
                string keyword = r.Str("keyword").Trim(), rooms = r.Str("rooms").Trim();
                // The house type is the number of bedrooms; 0 or less stands for all.
                int houseType = r.Int("housetypeid");
                // Read first, the estates join their layouts' plans to them.
                store.Layouts();
                var works = store.PublicWorks();
                var found = store.Plans.Where(p => Store.IsPublic(p, works)
                    && (estate <= 0 || (int?)p.Info["EstateId"] == estate)
                    && (style <= 0 || (int?)p.Info["StyleId"] == style)
                    && (layout <= 0 || (int?)p.Info["HouseLayoutId"] == layout)
                    && (min <= 0 || ((float?)p.Info["InnerArea"] ?? 0) >= min)
                    && (max <= 0 || ((float?)p.Info["InnerArea"] ?? 0) <= max)
                    && (keyword.Length == 0 || ((string)p.Info["Name"] ?? string.Empty).Contains(keyword))
                    && (houseType <= 0 || RoomNames(p).Count(n => n.Contains("卧")) == houseType)
                    && (rooms.Length == 0 || RoomNames(p).Contains(rooms)))
                    .Reverse();
                int count;
                var page = Page(found, r.Int("page", 1), r.Int("pagesize"), out count);
                return new JObject { ["Count"] = count, ["Items"] = new JArray(page.Select(p => DesignWork(store, p))) };
            });

            server.Map("GetDesignWorkPlanInfo", r =>
            {
                var plan = store.Plans.Find(p => p.WorkId == r.Int("id") && (store.IsPublic(p) || p.Owner == r.Me.OpenId));
                if (plan == null) throw new ApiError("作品不存在");
                plan.Browsers++;
                return plan.Info;
            });
            server.Map("GetDesignWorkPlan", r => store.ReadablePlan(r.Str("id"), r.Me).Data);

            server.Map("GetGallerys", r => new JArray(store.Plans.Where(p => store.IsPublic(p) && p.Pictures.Count > 0).Select(p => new JObject
            {
                ["PlanId"] = p.Id, ["Name"] = p.Info["Name"], ["Layout"] = p.Info["HouseLayout"], ["Style"] = p.Info["StyleId"], ["Pictures"] = new JArray(p.Pictures)
            })));
        }

        /// <summary>The names of the rooms of a plan's saved data.</summary>
        static IEnumerable<string> RoomNames(Plan p)
        {
            return (p.Data?["Rooms"] as JArray ?? new JArray()).Select(room => (string)room["Name"] ?? string.Empty);
        }

        static JObject DesignWork(Store store, Plan p)
        {
            Account owner;
            store.Accounts.TryGetValue(p.Owner, out owner);
            return new JObject
            {
                ["Id"] = p.WorkId, ["Name"] = p.Info["Name"], ["Thumb"] = p.Info["Thumb"],
                ["Designer"] = owner == null ? string.Empty : owner.Name, ["DesignerAvatar"] = owner == null ? string.Empty : owner.Avatar,
                ["Browsers"] = p.Browsers, ["Favorites"] = 0, ["Comments"] = 0
            };
        }

        #endregion

        #region pictures

        static JObject FindPicture(Store store, Account me, int id, out Plan plan)
        {
            foreach (var p in store.Plans)
            {
                if (p.Owner != me.OpenId) continue;
                var pic = p.Pictures.Find(x => (int)x["Id"] == id);
                if (pic != null) { plan = p; return pic; }
            }
            throw new ApiError("图片不存在");
        }

        static void Pictures(ApiServer server, Store store)
        {
            server.Map("UploadEffectPicture", r =>
            {
                var me = r.Me;
                var plan = store.OwnPlan(r.Str("planid"), me);
                byte[] data = r.Bytes("picture");
                if (data == null || data.Length == 0) throw new ApiError("图片为空");
                int id = r.Int("pictureid", -1);
                JObject pic = id > 0 ? plan.Pictures.Find(x => (int)x["Id"] == id) : null;
                if (pic == null)
                {
                    pic = new JObject { ["Id"] = store.NextId(), ["IsCover"] = false, ["PanoId"] = 0, ["PanoImgs"] = new JArray(), ["PanoLink"] = string.Empty, ["Link"] = string.Empty };
                    plan.Pictures.Add(pic);
                }
                string link = store.SaveFile(data, "jpg");
                pic["Name"] = r.Str("name");
                pic["Description"] = r.Str("description");
                pic["RoomId"] = r.Str("roomid");
                pic["Thumb"] = link;
                pic["Picture"] = link;
                pic["Position"] = Vector(r.Str("position"));
                pic["Angle"] = Vector(r.Str("angle"));
                pic["PanoType"] = r.Int("orientation");
                pic["Local"] = false;
                pic["Size"] = r.Str("resolution");
                return pic;
            });

            server.Map("UploadPanoramaPicture", r =>
            {
                var me = r.Me;
                var plan = store.OwnPlan(r.Str("planid"), me);
                var faces = new JArray();
                // Type 1 is six faces; the other layouts (sphere, strip) are one picture, sent first.
                foreach (string face in r.Int("type") == 1 ? new[] { "right", "left", "up", "down", "front", "back" } : new[] { "right" })
                {
                    byte[] data = r.Bytes(face);
                    if (data == null || data.Length == 0) throw new ApiError("全景图缺少一面: " + face);
                    faces.Add(store.SaveFile(data, "jpg"));
                }
                int id = r.Int("id", -1);
                JObject pic = id > 0 ? plan.Pictures.Find(x => (int)x["Id"] == id) : null;
                if (pic == null)
                {
                    pic = new JObject { ["Id"] = store.NextId(), ["IsCover"] = false };
                    plan.Pictures.Add(pic);
                }
                byte[] thumb = r.Bytes("thumb");
                string thumbLink = thumb != null && thumb.Length > 0 ? store.SaveFile(thumb, "jpg") : (string)faces[Math.Min(4, faces.Count - 1)];
                string pano = Store.NewGuid();
                pic["Name"] = r.Str("name");
                pic["Description"] = r.Str("description");
                pic["RoomId"] = r.Str("roomid");
                pic["Thumb"] = thumbLink;
                pic["Picture"] = thumbLink;
                pic["PanoId"] = store.NextId();
                pic["PanoLink"] = pano;
                pic["PanoImgs"] = faces;
                pic["PanoType"] = r.Int("type");
                pic["Local"] = r.Int("local") == 1;
                pic["Size"] = r.Str("size");
                pic["Position"] = Vector(r.Str("position"));
                pic["Angle"] = Vector(r.Str("angle"));
                pic["Link"] = store.BaseUrl + "pano/" + pano;
                return pic;
            });

            server.Map("ModifyEffectPicture", r =>
            {
                Plan plan;
                var pic = FindPicture(store, r.Me, r.Int("id"), out plan);
                pic["Name"] = r.Str("name");
                pic["Description"] = r.Str("description");
                return Done();
            });

            server.Map("DeleteEffectPicture", r =>
            {
                Plan plan;
                var pic = FindPicture(store, r.Me, r.Int("id"), out plan);
                plan.Pictures.Remove(pic);
                if ((string)plan.Info["Thumb"] == (string)pic["Thumb"] && (bool?)pic["IsCover"] == true) plan.Info["Thumb"] = string.Empty;
                return Done();
            });

            // The ids in their new order; pictures not named keep their place after them.
            server.Map("OrderEffectPicture", r =>
            {
                var ids = Ids(r.Str("ids")).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToList();
                if (ids.Count == 0) throw new ApiError("没有要排序的图片");
                Plan plan;
                FindPicture(store, r.Me, ids[0], out plan);
                var ordered = ids.Select(id => plan.Pictures.Find(x => (int)x["Id"] == id)).Where(x => x != null).ToList();
                var rest = plan.Pictures.Where(x => !ordered.Contains(x)).ToList();
                plan.Pictures.Clear();
                plan.Pictures.AddRange(ordered);
                plan.Pictures.AddRange(rest);
                return Done();
            });

            server.Map("ApplyHousePlanCover", r =>
            {
                var plan = store.OwnPlan(r.Str("id"), r.Me);
                var pic = plan.Pictures.Find(x => (int)x["Id"] == r.Int("pictureid"));
                if (pic == null) throw new ApiError("图片不存在");
                foreach (var p in plan.Pictures) p["IsCover"] = p == pic;
                plan.Info["Thumb"] = pic["Thumb"];
                return Done();
            });

            server.Map("GetHousePlanGallery", r => new JArray(store.ReadablePlan(r.Str("id"), r.Me).Pictures));

            server.Map("CreateShareContent", r =>
            {
                string account = Required(r, "account", "请输入分享的账户");
                var target = store.FindLogin(account);
                if (target == null) throw new ApiError("账户不存在");
                store.Shares.Add(new JObject
                {
                    ["From"] = r.Me.OpenId, ["To"] = target.OpenId, ["PictureId"] = r.Int("id"), ["Type"] = r.Int("type"),
                    ["Title"] = r.Str("title"), ["Content"] = r.Str("content"), ["ExpiredTime"] = r.Int("expiredtime"), ["Time"] = Store.Now()
                });
                return Done();
            });

            server.Map("UploadFile", r =>
            {
                byte[] data = r.Bytes("file");
                if (data == null || data.Length == 0) throw new ApiError("文件为空");
                return new JObject { ["Id"] = store.NextId(), ["Link"] = store.SaveFile(data, r.Str("extension"), "Temp") };
            });
        }

        #endregion

        #region tags

        static void Tags(ApiServer server, Store store)
        {
            server.Map("GetTags", r =>
            {
                var me = r.Me;
                return new JArray(store.Tags.Where(t => (string)t["Owner"] == me.OpenId && (int)t["Type"] == r.Int("type")).Select(t => new JObject { ["Id"] = t["Id"], ["Name"] = t["Name"] }));
            });
            server.Map("AddTag", r =>
            {
                var me = r.Me;
                string name = Required(r, "name", "标签名不能为空");
                int type = r.Int("type");
                if (store.Tags.Any(t => (string)t["Owner"] == me.OpenId && (int)t["Type"] == type && (string)t["Name"] == name)) throw new ApiError("标签已存在");
                var tag = new JObject { ["Id"] = store.NextId(), ["Name"] = name, ["Type"] = type, ["Owner"] = me.OpenId };
                store.Tags.Add(tag);
                return new JObject { ["Id"] = tag["Id"], ["Name"] = name };
            });
            server.Map("ModifyTag", r => { OwnTag(store, r)["Name"] = Required(r, "name", "标签名不能为空"); return Done(); });
            server.Map("DeleteTag", r => { store.Tags.Remove(OwnTag(store, r)); return Done(); });
        }

        static JObject OwnTag(Store store, ApiRequest r)
        {
            var me = r.Me;
            var tag = store.Tags.Find(t => (string)t["Owner"] == me.OpenId && (int)t["Id"] == r.Int("id"));
            if (tag == null) throw new ApiError("标签不存在");
            return tag;
        }

        #endregion

        #region designers, companies, points, certification

        static void People(ApiServer server, Store store)
        {
            server.Map("GetDesigners", r =>
            {
                string keyword = r.Str("keyword").Trim();
                var works = store.PublicWorks();
                var found = store.Accounts.Values.Where(a => store.Plans.Any(p => p.Owner == a.OpenId && Store.IsPublic(p, works))
                    && (keyword.Length == 0 || (a.Name ?? string.Empty).Contains(keyword)));
                int count;
                var page = Page(found, r.Int("page", 1), r.Int("pagesize"), out count);
                return new JObject
                {
                    ["Count"] = count,
                    ["Items"] = new JArray(page.Select(a => new JObject { ["Id"] = a.OpenId, ["Name"] = a.Name, ["Avatar"] = a.Avatar, ["WorkingYears"] = (int?)a.DesignerHome["WorkingYears"] ?? 0 }))
                };
            });

            // Both APIHelpers ask for the signed-in user's designer home; each reads the fields it knows.
            server.Map("GetDesignerHome", r =>
            {
                var me = r.Me;
                var home = (JObject)me.DesignerHome.DeepClone();
                home["Name"] = me.Name;
                home["DesignWorks"] = new JArray(store.Plans.Where(p => p.Owner == me.OpenId && store.IsPublic(p))
                    .Select(p => new JObject { ["Id"] = p.WorkId, ["Name"] = p.Info["Name"], ["Thumb"] = p.Info["Thumb"] }));
                return home;
            });
            server.Map("ModifyDesignerHome", r =>
            {
                var home = r.Me.DesignerHome;
                home["Profile"] = r.Str("profile");
                home["WorkingYears"] = r.Int("workingyears");
                home["StyleIds"] = r.Str("styleids");
                home["DesignsOrder"] = r.Str("designsorder");
                home["Company"] = r.Str("company");
                home["ServedAreas"] = r.Str("serviceareas");
                return Done();
            });

            server.Map("GetCompanys", r =>
            {
                string keyword = r.Str("keyword").Trim();
                int count;
                var page = Page(store.Companies.Values.Where(c => keyword.Length == 0 || ((string)c["Name"]).Contains(keyword)), r.Int("page", 1), r.Int("pagesize"), out count);
                return new JObject { ["Count"] = count, ["Items"] = new JArray(page) };
            });
            server.Map("GetCompanyDetail", r => Company(store, r.Str("guid")));
            server.Map("ModifyCompanyDetail", r =>
            {
                var c = Company(store, r.Str("guid"));
                c["Name"] = r.Str("name");
                c["CityId"] = r.Int("cityid");
                foreach (var key in new[] { "Logo", "SplashLogo", "SplashBg", "HomeLogo" }) c[key] = r.Str(key.ToLowerInvariant());
                c["Banners"] = new JArray(new[] { r.Str("banner1"), r.Str("banner2"), r.Str("banner3") }.Where(b => b.Length > 0));
                return Done();
            });

            // One point task, the daily sign-in of a 7-day round: day n of a streak scores n * 5 (the
            // client evaluates the formula with 天数 = n); once a day, and a day missed starts again.
            server.Map("GetScoreTasks", r => new JArray(CheckIn(r.Me)));
            server.Map("GetScoreDetails", r =>
            {
                var me = r.Me;
                int size = Math.Max(1, r.Int("pagesize", 10));
                return new JObject { ["Count"] = me.ScoreLog.Count, ["Scores"] = me.Scores, ["Items"] = new JArray(me.ScoreLog.Skip((Math.Max(1, r.Int("page", 1)) - 1) * size).Take(size)) };
            });
            server.Map("ApplyScoreTask", r =>
            {
                var me = r.Me;
                if (r.Int("id") != 1) throw new ApiError("任务不存在");
                if (me.LastCheckIn == DateTime.Today) throw new ApiError("今天已经签到");
                me.CheckInDays = me.LastCheckIn == DateTime.Today.AddDays(-1) && me.CheckInDays < 7 ? me.CheckInDays + 1 : 1;
                me.LastCheckIn = DateTime.Today;
                int amount = me.CheckInDays * 5;
                me.Scores += amount;
                me.ScoreLog.Insert(0, new JObject { ["Type"] = 1, ["Amount"] = amount, ["Content"] = "每日签到", ["Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
                return Done();
            });

            server.Map("GetEnterpriseCert", r => r.Me.EnterpriseCert);
            // The application is kept for review; nothing approves it here.
            server.Map("ApplyEnterpriseCert", r =>
            {
                var me = r.Me;
                byte[] license = r.Bytes("businesslicense");
                me.EnterpriseCert = new JObject
                {
                    ["CompanyName"] = Required(r, "companyname", "请输入公司名称"), ["Contact"] = r.Str("contact"), ["ContactPhone"] = r.Str("contactphone"),
                    ["Established"] = r.Int("established"), ["CompanySize"] = r.Int("companysize"), ["ServedAreas"] = r.Str("servedareas"),
                    ["Introduction"] = r.Str("introduction"), ["BusinessLicense"] = license != null && license.Length > 0 ? store.SaveFile(license, "jpg") : string.Empty,
                    ["Type"] = r.Int("type"), ["Status"] = 0
                };
                return Done();
            });
        }

        static JObject Company(Store store, string guid)
        {
            JObject c;
            if (store.Companies.TryGetValue(guid ?? string.Empty, out c)) return c;
            throw new ApiError("公司不存在");
        }

        #endregion

        #region assets (models, materials, pavings uploaded by users)

        static bool Visible(Asset a, Account me)
        {
            return (me != null && a.Owner == me.OpenId) || (int?)a.Fields["accesslevel"] == 2;
        }

        static JObject AssetItem(Asset a, AssetStyle s)
        {
            return new JObject
            {
                ["Id"] = s.Guid, ["Flag"] = s.Flag, ["Name"] = s.Fields["name"], ["Thumb"] = s.Fields["thumb"],
                ["AssetId"] = a.Guid, ["Category"] = a.Fields["category"]
            };
        }

        static IEnumerable<Tuple<Asset, AssetStyle>> Styles(IEnumerable<Asset> assets)
        {
            foreach (var a in assets) foreach (var s in a.Styles) yield return Tuple.Create(a, s);
        }

        static JObject AssetItems(IEnumerable<Asset> assets, ApiRequest r, string pageField = "page")
        {
            int category = r.Int("category"), brand = r.Int("brandid"), library = r.Int("librarytype");
            string keyword = r.Str("keyword").Trim(), member = r.Str("memberid").Trim();
            string[] filters = Ids(r.Str("filters")), styleFilters = Ids(r.Str("stylefilters"));
            var found = Styles(assets.Where(a => (category <= 0 || (int?)a.Fields["category"] == category)
                    && (library <= 0 || (int?)a.Fields["library"] == library)
                    && (member.Length == 0 || a.Owner == member)
                    && filters.All(Ids((string)a.Fields["attributes"]).Contains)))
                .Where(t => (keyword.Length == 0 || ((string)t.Item2.Fields["name"] ?? string.Empty).Contains(keyword))
                    && (brand <= 0 || (int?)t.Item2.Fields["brandid"] == brand)
                    && styleFilters.All(Ids((string)t.Item2.Fields["attributes"]).Contains));
            int count;
            var page = Page(found, r.Int(pageField, 1), r.Int("pagesize"), out count);
            return new JObject { ["Count"] = count, ["Items"] = new JArray(page.Select(t => AssetItem(t.Item1, t.Item2))) };
        }

        /// <summary>
        /// The user's own assets, filtered by the request's category, librarytype and tag (0: any) and
        /// by keyword in a style name.
        /// </summary>
        static IEnumerable<Asset> OwnAssets(Store store, ApiRequest r)
        {
            var me = r.Me;
            int category = r.Int("category"), library = r.Int("librarytype"), tag = r.Int("tag");
            string keyword = r.Str("keyword").Trim();
            return store.Assets.Where(a => a.Owner == me.OpenId
                && (category <= 0 || (int?)a.Fields["category"] == category)
                && (library <= 0 || (int?)a.Fields["library"] == library)
                && (tag <= 0 || Ids((string)a.Fields["tags"]).Contains(tag.ToString(CultureInfo.InvariantCulture)))
                && (keyword.Length == 0 || a.Styles.Any(s => ((string)s.Fields["name"] ?? string.Empty).Contains(keyword))));
        }

        static Asset OwnAsset(Store store, ApiRequest r, string guid)
        {
            var a = store.Assets.Find(x => x.Guid == guid && x.Owner == r.Me.OpenId);
            if (a == null) throw new ApiError("素材不存在");
            return a;
        }

        static JObject BundleInfo(Store store, string guid)
        {
            StoredFile f;
            if (string.IsNullOrEmpty(guid) || !store.Files.TryGetValue(guid, out f)) return null;
            return new JObject { ["Guid"] = guid, ["Size"] = f.Data.Length / 1024f, ["Path"] = guid, ["Flag"] = guid, ["Type"] = 0 };
        }

        static JObject StyleDetail(Store store, Asset a, AssetStyle s)
        {
            Func<string, JArray> ints = text => new JArray(IntIds(text));
            return new JObject
            {
                ["Id"] = s.Guid, ["Name"] = s.Fields["name"], ["AssetId"] = a.Guid,
                ["AssetAttributes"] = ints((string)a.Fields["attributes"]), ["StyleAttributes"] = ints((string)s.Fields["attributes"]),
                ["Category"] = a.Fields["category"], ["Size"] = (string)s.Fields["size"] ?? (string)a.Fields["size"], ["Angle"] = a.Fields["angle"],
                ["Config"] = s.Config, ["Type"] = s.Fields["type"], ["LayerId"] = a.Fields["attachlayer"], ["AuthType"] = a.Fields["accesslevel"],
                ["ModifyTime"] = s.Modified.ToString("yyyy-MM-dd HH:mm:ss"),
                ["MasterFile"] = BundleInfo(store, (string)a.Fields["fileguid"]),
                ["Files"] = new JArray(s.Files.Select(f => BundleInfo(store, f)).Where(b => b != null)),
                ["Members"] = new JArray(s.Members.Select(m => { AssetStyle ms; store.FindAssetByStyle(m, out ms); return new JObject { ["Id"] = m, ["Flag"] = ms == null ? string.Empty : ms.Flag }; }))
            };
        }

        /// <summary>A style config as it was uploaded: plain JSON, or the client's encrypted text.</summary>
        static object StoredConfig(string config)
        {
            try { return JToken.Parse(config); }
            catch (Newtonsoft.Json.JsonException) { return new EncryptedText { Text = config }; }
        }

        static string ConfigText(ApiRequest r)
        {
            byte[] config = r.Bytes("config");
            return config == null ? null : Encoding.UTF8.GetString(config);
        }

        static void Assets(ApiServer server, Store store)
        {
            server.Map("GetAssetItems", r => { var me = r.Me; return AssetItems(store.Assets.Where(a => Visible(a, me)), r); });

            server.Map("GetAssetStyles", r =>
            {
                var me = r.Me;
                string guid = r.Str("guid");
                AssetStyle style;
                var a = store.Assets.Find(x => x.Guid == guid) ?? store.FindAssetByStyle(guid, out style);
                if (a == null || !Visible(a, me)) throw new ApiError("素材不存在");
                return new JArray(a.Styles.Select(s => new JObject
                {
                    ["Id"] = s.Guid, ["Flag"] = s.Flag, ["Name"] = s.Fields["name"], ["Thumb"] = s.Fields["thumb"], ["Size"] = s.Fields["size"],
                    ["Explain"] = s.Fields["explain"], ["Brand"] = s.Fields["brandname"], ["Price"] = (float?)s.Fields["price"] ?? 0f, ["GoodsId"] = s.Fields["goodsguid"], ["Link"] = (string)s.Fields["link"] ?? string.Empty
                }));
            });

            // Asked for at start, before anyone signs in, for the default decoration (public assets).
            server.Map("GetAssetStyleDetails", r =>
            {
                var me = r.Account;
                var list = new JArray();
                foreach (var guid in Ids(r.Str("guids")))
                {
                    AssetStyle s;
                    var a = store.FindAssetByStyle(guid, out s);
                    if (a != null && Visible(a, me)) list.Add(StyleDetail(store, a, s));
                }
                return list;
            }, true);

            // Files are known by the MD5 of their content, which is also their guid and bundle path;
            // an unknown one answers OK with no file, so the client uploads it.
            server.Map("GetAssetFile", r =>
            {
                var me = r.Me;
                string signature = r.Str("signature").Trim().ToLowerInvariant();
                if (!store.Files.ContainsKey(signature)) return null;
                return new JObject { ["Guid"] = signature };
            });
            server.Map("UploadAssetFile", r =>
            {
                var me = r.Me;
                byte[] file = r.Bytes("file");
                if (file == null || file.Length == 0) throw new ApiError("文件为空");
                string link = store.SaveFile(file, null, "asset");
                return new JObject { ["Guid"] = link.Substring(link.LastIndexOf('/') + 1) };
            });

            server.Map("AddAsset", r =>
            {
                var me = r.Me;
                string guid = r.Str("guid").Trim();
                Asset a = guid.Length > 0 ? OwnAsset(store, r, guid) : null;
                if (a == null)
                {
                    a = new Asset { Guid = Store.NewGuid(), Number = store.NextId(), Owner = me.OpenId };
                    store.Assets.Add(a);
                }
                foreach (var f in new[] { "tags", "attributes", "size", "angle", "fileguid", "sourceid" }) a.Fields[f] = r.Str(f);
                foreach (var f in new[] { "category", "accesslevel", "allowcopy", "attachlayer" }) a.Fields[f] = r.Int(f);
                // Processing an uploaded model measures it: an asset added with no size (as an upload is) takes its .obj's.
                if (Vector((string)a.Fields["size"]).PropertyValues().All(v => (float)v == 0) && store.Files.TryGetValue((string)a.Fields["fileguid"] ?? string.Empty, out var model))
                    a.Fields["size"] = ObjSize(model.Data) ?? (string)a.Fields["size"];
                // Library 0 names none (an own model's upload, its size step, a copy): the asset keeps
                // its library, and a new one is filed in the goods library.
                int library = r.Int("library");
                if (library > 0 || a.Fields["library"] == null)
                    a.Fields["library"] = library > 0 ? library : (int)Seed.Categories(store)["Attributes"].First(t => (string)t["Alias"] == "TopSort")["Options"].First(o => (string)o["Alias"] == "Goods")["Id"];
                a.Modified = DateTime.Now;
                return new JObject { ["Guid"] = a.Guid };
            });

            server.Map("AddPlanAsset", r =>
            {
                var me = r.Me;
                string guid = r.Str("guid").Trim();
                // The client names a plan's asset (and its one style) itself: a new name is a new asset.
                Asset a = guid.Length > 0 ? store.Assets.Find(x => x.Guid == guid && x.Owner == me.OpenId) : null;
                if (a == null)
                {
                    a = new Asset { Guid = guid.Length > 0 ? guid : Store.NewGuid(), Number = store.NextId(), Owner = me.OpenId };
                    a.Fields["category"] = a.Fields["accesslevel"] = 0;
                    store.Assets.Add(a);
                }
                a.Fields["size"] = r.Str("size");
                a.Fields["library"] = r.Int("library");
                a.Fields["attachlayer"] = r.Int("attachlayer");
                var s = a.Styles.FirstOrDefault();
                if (s == null) { s = new AssetStyle { Guid = a.Guid, AssetGuid = a.Guid }; a.Styles.Add(s); }
                s.Fields["type"] = r.Int("type");
                s.Config = ConfigText(r) ?? s.Config;
                EditStyleLists(r, s);
                s.Flag = Store.NewGuid();
                s.Modified = a.Modified = DateTime.Now;
                return new JObject { ["Guid"] = a.Guid };
            });

            server.Map("AddAssetStyle", r =>
            {
                var me = r.Me;
                var a = OwnAsset(store, r, r.Str("assetid"));
                string guid = r.Str("guid").Trim();
                var s = guid.Length > 0 ? a.Styles.Find(x => x.Guid == guid) : null;
                if (s == null)
                {
                    s = new AssetStyle { Guid = Store.NewGuid(), AssetGuid = a.Guid };
                    a.Styles.Add(s);
                }
                foreach (var f in new[] { "attributes", "name", "thumb", "explain", "size", "link" }) s.Fields[f] = r.Str(f);
                s.Fields["price"] = r.Float("price");
                s.Fields["type"] = r.Int("type");
                s.Fields["brandid"] = r.Int("brandid");
                s.Config = ConfigText(r) ?? s.Config;
                EditStyleLists(r, s);
                s.Flag = Store.NewGuid();
                s.Modified = a.Modified = DateTime.Now;
                return new JObject { ["Guid"] = s.Guid };
            });

            server.Map("DeleteAsset", r =>
            {
                foreach (var guid in Ids(r.Str("ids"))) store.Assets.Remove(OwnAsset(store, r, guid));
                return Done();
            });
            server.Map("DeleteAssetStyle", r =>
            {
                var me = r.Me;
                AssetStyle s;
                var a = store.FindAssetByStyle(r.Str("guid"), out s);
                if (a == null || a.Owner != me.OpenId) throw new ApiError("素材不存在");
                a.Styles.Remove(s);
                return Done();
            });

            server.Map("GetPersonalAssets", r =>
            {
                int range = r.Int("accessrange", -1);
                var found = OwnAssets(store, r).Where(a => range < 0 || (int?)a.Fields["accesslevel"] == range);
                int count;
                var page = Page(found, r.Int("curpage", 1), r.Int("pagesize"), out count);
                return new JObject
                {
                    ["Count"] = count,
                    ["Items"] = new JArray(page.Select(a => new JObject
                    {
                        ["Id"] = a.Guid, ["Name"] = a.Styles.Count > 0 ? a.Styles[0].Fields["name"] : JValue.CreateString(string.Empty),
                        ["Status"] = AssetProcessed, ["Tips"] = string.Empty,
                        ["TagIds"] = new JArray(IntIds((string)a.Fields["tags"])),
                        ["Styles"] = new JArray(a.Styles.Select(s => new JObject { ["Id"] = s.Guid, ["Name"] = s.Fields["name"], ["Thumb"] = s.Fields["thumb"], ["GoodsId"] = s.Fields["goodsguid"] }))
                    }))
                };
            });

            server.Map("GetPersonalAssetDetail", r =>
            {
                var a = OwnAsset(store, r, r.Str("guid"));
                return new JObject
                {
                    ["Id"] = a.Guid, ["AttachLayerId"] = a.Fields["attachlayer"], ["Category"] = a.Fields["category"], ["Size"] = a.Fields["size"],
                    ["Angle"] = a.Fields["angle"], ["Tags"] = a.Fields["tags"], ["AccessLevel"] = a.Fields["accesslevel"], ["AuthType"] = a.Fields["accesslevel"],
                    ["AllowCopying"] = a.Fields["allowcopy"],
                    ["Attributes"] = new JArray(IntIds((string)a.Fields["attributes"])),
                    ["File"] = BundleInfo(store, (string)a.Fields["fileguid"]),
                    ["Styles"] = new JArray(a.Styles.Select(s => new JObject
                    {
                        ["Id"] = s.Guid, ["Config"] = s.Config, ["Files"] = new JArray(s.Files.Select(f => BundleInfo(store, f)).Where(b => b != null))
                    }))
                };
            });

            // Uploads are processed at once: 3 is "done" (the client knows -1..2 as loading, waiting, failed).
            // Nothing converts an uploaded model here: an added asset is served as it was sent, so it is
            // processed (0 would be processing, 1 awaiting review, 2 failed).
            server.Map("GetAssetStatus", r =>
            {
                var me = r.Me;
                if (!store.Assets.Any(a => a.Guid == r.Str("guid") && Visible(a, me))) throw new ApiError("素材不存在");
                return new JObject { ["Status"] = AssetProcessed, ["Tips"] = string.Empty };
            });

            server.Map("FavoriteAsset", r => { Favorites(store, r.Me).Add(r.Str("guid")); return Done(); });
            server.Map("UnfavoriteAsset", r => { Favorites(store, r.Me).Remove(r.Str("guid")); return Done(); });
            server.Map("GetFavoriteAssets", r =>
            {
                var me = r.Me;
                var favorites = Favorites(store, me);
                return AssetItems(store.Assets.Where(a => Visible(a, me) && (favorites.Contains(a.Guid) || a.Styles.Any(s => favorites.Contains(s.Guid)))), r);
            });
            server.Map("CommentAsset", r =>
            {
                var me = r.Me;
                // As the client's rule: stars or text, either one.
                if (r.Int("rating") == 0 && r.Str("content").Length == 0) throw new ApiError("评论内容不能为空");
                store.Comments.Add(new JObject
                {
                    ["Guid"] = r.Str("guid"), ["Content"] = r.Str("content"), ["Rating"] = r.Int("rating"),
                    ["User"] = r.Int("anonymous") == 1 ? string.Empty : me.OpenId, ["Time"] = Store.Now()
                });
                return Done();
            });
        }

        static void EditStyleLists(ApiRequest r, AssetStyle s)
        {
            foreach (var f in Ids(r.Str("addfiles"))) if (!s.Files.Contains(f)) s.Files.Add(f);
            foreach (var f in Ids(r.Str("deletefiles"))) s.Files.Remove(f);
            foreach (var m in Ids(r.Str("addmembers"))) if (!s.Members.Contains(m)) s.Members.Add(m);
            foreach (var m in Ids(r.Str("deletemembers"))) s.Members.Remove(m);
        }

        static HashSet<string> Favorites(Store store, Account me)
        {
            HashSet<string> set;
            if (!store.Favorites.TryGetValue(me.OpenId, out set)) store.Favorites[me.OpenId] = set = new HashSet<string>();
            return set;
        }

        #endregion

        #region goods, brands

        static void Goods(ApiServer server, Store store)
        {
            // The user's own goods: their uploaded assets, numbered.
            server.Map("GetGoodsItems", r =>
            {
                var found = OwnAssets(store, r);
                int count;
                var page = Page(found, r.Int("page", 1), r.Int("pagesize"), out count);
                return new JObject
                {
                    ["Count"] = count,
                    ["Items"] = new JArray(page.Select(a => new JObject
                    {
                        ["Id"] = a.Number, ["Name"] = a.Styles.Count > 0 ? a.Styles[0].Fields["name"] : JValue.CreateString(string.Empty),
                        ["Thumb"] = a.Styles.Count > 0 ? a.Styles[0].Fields["thumb"] : JValue.CreateString(string.Empty),
                        ["StyleId"] = a.Styles.Count > 0 ? a.Styles[0].Guid : string.Empty, ["SortId"] = a.Fields["category"],
                        ["Layer"] = a.Fields["attachlayer"], ["Size"] = Vector((string)a.Fields["size"]), ["Bundle"] = a.Fields["fileguid"],
                        ["ModelConfig"] = a.Styles.Count > 0 ? a.Styles[0].Guid : string.Empty
                    }))
                };
            });
            server.Map("DeleteGoods", r =>
            {
                var me = r.Me;
                foreach (var id in Ids(r.Str("ids")))
                {
                    var a = store.Assets.Find(x => x.Owner == me.OpenId && x.Number.ToString(CultureInfo.InvariantCulture) == id);
                    if (a == null) throw new ApiError("商品不存在: " + id);
                    store.Assets.Remove(a);
                }
                return Done();
            });
            // A style's config by its guid: a goods model's, or any asset's as the asset loader asks for it.
            foreach (var name in new[] { "GetGoodsModelConfig", "GetAssetConfig" })
                server.Map(name, r =>
                {
                    var me = r.Me;
                    AssetStyle s;
                    var a = store.FindAssetByStyle(r.Str("guid"), out s);
                    if (a == null || !Visible(a, me) || string.IsNullOrEmpty(s.Config)) throw new ApiError("配置不存在");
                    return StoredConfig(s.Config);
                });

            server.Map("GetBrands", r =>
            {
                var me = r.Me;
                string keyword = r.Str("keyword").Trim();
                return new JArray(store.Brands.Where(b => keyword.Length == 0 || ((string)b["Name"]).Contains(keyword))
                    .Select(b => new JObject { ["Id"] = b["Id"], ["Name"] = b["Name"], ["Logo"] = b["Logo"], ["Sorts"] = b["Sorts"] }));
            });
            server.Map("CreateBrand", r =>
            {
                var me = r.Me;
                string name = Required(r, "name", "请输入品牌名称");
                if (store.Brands.Any(b => (string)b["Name"] == name)) throw new ApiError("品牌已存在");
                byte[] logo = r.Bytes("logo");
                store.Brands.Add(new JObject
                {
                    ["Id"] = store.NextId(), ["Name"] = name, ["Logo"] = logo != null && logo.Length > 0 ? store.SaveFile(logo, "png") : string.Empty,
                    ["Description"] = r.Str("description"), ["Categorys"] = r.Str("categorys"), ["Sorts"] = new JArray(), ["Owner"] = me.OpenId
                });
                store.CategoryChanged();
                return Done();
            });

            server.Map("GetGoodsDetails", r =>
            {
                var me = r.Me;
                string guid = r.Str("guid");
                var d = store.GoodsDetails.Find(g => (string)g["Guid"] == guid || (string)g["AssetStyleGuid"] == guid);
                if (d == null) throw new ApiError("商品信息不存在");
                return GoodsDetail(d);
            });
            server.Map("AddGoodsDetails", r =>
            {
                var me = r.Me;
                string guid = r.Str("guid").Trim();
                var d = guid.Length > 0 ? store.GoodsDetails.Find(g => (string)g["Guid"] == guid && (string)g["Owner"] == me.OpenId) : null;
                if (d == null)
                {
                    d = new JObject { ["Guid"] = Store.NewGuid(), ["Id"] = store.NextId(), ["Owner"] = me.OpenId };
                    store.GoodsDetails.Add(d);
                }
                d["Price"] = r.Float("price");
                d["SKU"] = r.Str("sku");
                d["Link"] = r.Str("link");
                d["BrandId"] = r.Int("brandid");
                d["BrandName"] = r.Str("brandname");
                d["BrandSortId"] = r.Int("brandsortid");
                d["BrandSortName"] = r.Str("brandsortname");
                string style = r.Str("assetstyleguid").Trim();
                if (style.Length > 0) Bind(store, me, d, style);
                return new JObject { ["Guid"] = d["Guid"] };
            });
        }

        static void Bind(Store store, Account me, JObject goods, string styleGuid)
        {
            AssetStyle s;
            var a = store.FindAssetByStyle(styleGuid, out s);
            if (a == null || a.Owner != me.OpenId) throw new ApiError("素材不存在");
            s.Fields["goodsguid"] = goods["Guid"];
            s.Fields["brandname"] = goods["BrandName"];
            goods["AssetStyleGuid"] = s.Guid;
        }

        static JObject GoodsDetail(JObject d)
        {
            return new JObject
            {
                ["Id"] = d["Id"], ["SKU"] = d["SKU"], ["Price"] = d["Price"], ["Link"] = d["Link"], ["BrandId"] = d["BrandId"], ["BrandName"] = d["BrandName"],
                ["BrandSortId"] = d["BrandSortId"], ["BrandSortName"] = d["BrandSortName"]
            };
        }

        #endregion
    }
}
