// Stand-in for the product's web API server: what a new, empty server holds — one configuration, the category list and its default decoration.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LanvafenServer
{
    public static class Seed
    {
        /// <summary>
        /// The client configuration (Config of both model namespaces). Nothing is sold here, so the
        /// purchase, recharge and sign-in links are empty; LatestVersion is that of the update in the
        /// server's data folder, empty when it holds none.
        /// </summary>
        public static JObject Config(Store store)
        {
            return new JObject
            {
                ["Flag"] = store.ConfigFlag,
                ["CategoryFlag"] = store.CategoryFlag,
                ["CityFlag"] = "city-1",
                ["BasicMaterialFlag"] = "material-1",
                ["LatestVersion"] = store.UpdateVersion() ?? string.Empty,
                ["PicturePath"] = store.BaseUrl,
                ["BundlePath"] = store.BaseUrl + "bundles/",
                ["AssetPath"] = store.BaseUrl,
                ["AuthLink"] = store.BaseUrl + "pay/auth",
                ["UserLink"] = string.Empty,
                ["EnterpriseLink"] = string.Empty,
                ["DesignerPlanDetail"] = string.Empty,
                ["PurchaseLink"] = store.BaseUrl + "pay/purchase",
                ["RechargeLink"] = store.BaseUrl + "pay/recharge",
                ["Roles"] = Options(0, ("User", "普通用户"), ("Designer", "设计师"), ("Enterprise", "企业")),
                ["AccountTypes"] = Options(0, ("Personal", "个人"), ("Designer", "设计师"), ("Enterprise", "企业")),
            };
        }

        static JArray Options(int first, params (string alias, string name)[] items)
        {
            var list = new JArray();
            int i = first;
            foreach (var item in items)
            {
                list.Add(new JObject { ["Id"] = i++, ["Name"] = item.name, ["Alias"] = item.alias });
            }
            return list;
        }

        /// <summary>
        /// The default decoration of new rooms, by the names the client looks up (DefaultDecorateData):
        /// room floors, wall paints, ceiling, lamp, skirting and cornice, doors and windows by their
        /// DoorwayType, the bare finish (毛胚) and the inlay tile (拼花); sizes in cm, x the smaller for doors and windows.
        /// </summary>
        static readonly (string names, string layer, string type, string size)[] DefaultDecor =
        {
            ("卧室 卫生间 阳台 厨房 餐厅 客厅 空地 拼花", "DM", "Texture", "(80, 80, 1)"),
            ("墙面 卧室墙面 卫生间墙面 阳台墙面 厨房墙面 毛胚", "QM", "Texture", "(100, 100, 1)"),
            ("天花板", "DD", "Texture", "(100, 100, 1)"),
            ("灯饰", "DD", "Model", "(60, 60, 15)"),
            ("踢脚线", "TJ", "Model", "(100, 1.5, 10)"),
            ("顶角线", "DJ", "Model", "(100, 8, 8)"),
            ("单开门 门洞", "MD", "Model", "(24, 90, 210)"),
            ("双开门", "MD", "Model", "(24, 150, 210)"),
            ("移门", "MD", "Model", "(24, 160, 210)"),
            ("普通窗 窗洞", "CK", "Model", "(24, 150, 150)"),
            ("落地窗", "CK", "Model", "(24, 180, 240)"),
            ("飘窗", "CK", "Model", "(60, 180, 150)"),
        };

        /// <summary>
        /// A default model's file of a layer: an .obj box of the size (cm; x and y across, z up, as an asset's size is
        /// given), standing on its origin, or hanging from it for a ceiling's lamp or cornice. It is laid out as an .obj
        /// is (y up), but for a skirting's or cornice's run, which is made lying (z up), as the program turns it -90° on x
        /// along each wall.
        /// </summary>
        public static byte[] Box(string size, string layer)
        {
            bool hangs = layer == "DD" || layer == "DJ", lying = layer == "TJ" || layer == "DJ";
            float[] s = size.Trim('(', ')').Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) / 100f).ToArray();
            var obj = new System.Text.StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                float across = ((i >> 1 & 1) - 0.5f) * s[1], up = ((i >> 2) - (hangs ? 1 : 0)) * s[2];
                obj.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}\n", ((i & 1) - 0.5f) * s[0], lying ? across : up, lying ? up : across);
            }
            obj.Append("f 1 3 4 2\nf 5 6 8 7\nf 1 2 6 5\nf 3 7 8 4\nf 1 5 7 3\nf 2 4 8 6\n");
            return System.Text.Encoding.UTF8.GetBytes(obj.ToString());
        }

        /// <summary>
        /// The category list (HouseBox CategoryConfig): the attributes the client looks up by alias
        /// (TopSort, MajorSort, SpaceSort, DecorStyle, AssetStyle, AssetColor, ColorsSeries, RoomType,
        /// CombinationCategory, AttachLayer, ClassifyResType, PavingWay, SkyboxTime), a basic set of categories and the
        /// default decoration (DefaultDecor, made once per store). Brands are the ones users have created.
        /// </summary>
        public static JObject Categories(Store store)
        {
            // Attributes and their options share one numbering, from 1 on each call.
            int id = 0;
            JObject Attribute(string alias, string name, params (string alias, string name)[] options)
            {
                var list = new JArray();
                foreach (var o in options)
                {
                    list.Add(new JObject { ["Id"] = ++id, ["Name"] = o.name, ["Alias"] = o.alias });
                }
                return new JObject { ["Id"] = ++id, ["Name"] = name, ["Alias"] = alias, ["Options"] = list };
            }
            var attributes = new List<JObject>
            {
                Attribute("TopSort", "素材库", ("Goods", "商品库"), ("Material", "材质库"), ("Paving", "铺贴库"), ("Shape", "造型库"), ("General", "通用库"), ("PlanAsset", "方案素材")),
                Attribute("MajorSort", "大类", ("H_DM", "地面"), ("H_QM", "墙面"), ("H_DD", "吊顶"), ("H_MC", "门窗"), ("H_SD", "水电"),
                    ("S_JJ", "家具"), ("S_DJ", "灯具"), ("S_SP", "饰品"), ("S_DQ", "电器")),
                Attribute("SpaceSort", "空间", ("KT", "客厅"), ("WS", "卧室"), ("CF", "厨房"), ("WSJ", "卫生间"), ("CT", "餐厅"), ("SF", "书房"), ("YT", "阳台")),
                Attribute("DecorStyle", "装修风格", ("XD", "现代"), ("ZS", "中式"), ("OS", "欧式"), ("BO", "北欧"), ("MS", "美式"), ("RS", "日式")),
                Attribute("AssetStyle", "风格", ("XD", "现代"), ("ZS", "中式"), ("OS", "欧式"), ("BO", "北欧"), ("MS", "美式"), ("RS", "日式")),
                Attribute("AssetColor", "颜色", ("White", "白色"), ("Black", "黑色"), ("Gray", "灰色"), ("Wood", "木色")),
                Attribute("ColorsSeries", "色系", ("Warm", "暖色"), ("Cold", "冷色"), ("Neutral", "中性色")),
                Attribute("RoomType", "房间类型", ("KT", "客厅"), ("WS", "卧室"), ("CF", "厨房"), ("WSJ", "卫生间"), ("CT", "餐厅"), ("SF", "书房"), ("YT", "阳台")),
                Attribute("CombinationCategory", "素材类型", ("Model", "模型"), ("Texture", "贴图"), ("Paving", "铺贴"), ("Group", "组合"), ("Combine", "拼接"),
                    ("Polygon", "多面体"), ("Material", "材质"), ("RawAsset", "原始素材")),
                Attribute("AttachLayer", "附着层", ("DM", "地面"), ("QM", "墙面"), ("MD", "门洞"), ("CK", "窗口"), ("DD", "顶面"), ("TJ", "踢脚"), ("DJ", "吊顶"),
                    ("CL", "层类"), ("YT", "阳台"), ("CT", "厨灶"), ("PJ", "平顶"), ("PT", "派件"), ("Other", "其他")),
                Attribute("ClassifyResType", "资源类型", ("Texture", "贴图"), ("Model", "模型")),
                // The paving tool lists the paving library's styles by the option of its pattern's name.
                Attribute("PavingWay", "铺贴方式", ("StackBond", "连续直铺"), ("StretcherBond", "工字铺"), ("IncreaseBond", "三六九铺"),
                    ("CycloneBond", "旋风铺"), ("HerringBone", "人字铺")),
                // The environment settings list the general library's skyboxes by the option of the time of day.
                Attribute("SkyboxTime", "天空时段", ("Day", "白天"), ("Night", "夜晚")),
            };
            JObject Attr(string alias) => attributes.First(a => (string)a["Alias"] == alias);
            int Opt(string attr, string alias) => (int)Attr(attr)["Options"].First(o => (string)o["Alias"] == alias)["Id"];
            int AttrId(string alias) => (int)Attr(alias)["Id"];

            var categories = new JArray();
            int categoryId = 1000;
            void Category(string alias, string name, string major, string library, string res, string layer, params string[] spaces)
            {
                var options = new JArray(Opt("MajorSort", major), Opt("TopSort", library), Opt("ClassifyResType", res), Opt("AttachLayer", layer));
                foreach (var s in spaces) options.Add(Opt("SpaceSort", s));
                categories.Add(new JObject
                {
                    ["Id"] = ++categoryId, ["Name"] = name, ["Alias"] = alias,
                    ["AttributeOptions"] = options,
                    ["BrandIds"] = new JArray(store.Brands.Select(b => (int)b["Id"])),
                    ["FilterIds"] = new JArray(AttrId("SpaceSort")),
                    ["StyleFilterIds"] = new JArray(AttrId("AssetColor")),
                });
            }
            Category("CZ", "瓷砖", "H_DM", "Paving", "Texture", "DM", "KT", "CF", "WSJ", "CT", "YT");
            Category("DB", "地板", "H_DM", "Paving", "Texture", "DM", "KT", "WS", "SF");
            Category("QZ", "墙纸", "H_QM", "Material", "Texture", "QM", "KT", "WS", "SF");
            Category("TL", "涂料", "H_QM", "Material", "Texture", "QM", "KT", "WS", "CT", "SF");
            Category("DD", "吊顶", "H_DD", "Shape", "Model", "DJ", "KT", "CT", "CF", "WSJ");
            Category("MEN", "门", "H_MC", "Goods", "Model", "MD", "KT", "WS", "CF", "WSJ");
            Category("CHUANG", "窗", "H_MC", "Goods", "Model", "CK", "KT", "WS", "SF");
            Category("KG", "开关插座", "H_SD", "Goods", "Model", "QM", "KT", "WS", "CF", "WSJ");
            Category("SF", "沙发", "S_JJ", "Goods", "Model", "DM", "KT");
            Category("C", "床", "S_JJ", "Goods", "Model", "DM", "WS");
            Category("ZY", "桌椅", "S_JJ", "Goods", "Model", "DM", "CT", "SF");
            Category("GZ", "柜子", "S_JJ", "Goods", "Model", "DM", "KT", "WS", "CF");
            Category("DJ", "灯具", "S_DJ", "Goods", "Model", "DD", "KT", "WS", "CT", "SF");
            Category("PIC", "装饰画", "S_SP", "Goods", "Model", "QM", "KT", "WS", "SF");
            Category("DQ", "电器", "S_DQ", "Goods", "Model", "DM", "KT", "CF");
            // Paving designs saved from the paving panel (PavingAreaController.Save) are filed under it.
            Category("CZPH", "瓷砖拼花", "H_DM", "Paving", "Texture", "DM", "KT", "CF", "WSJ", "CT", "YT");
            categories.Add(new JObject
            {
                ["Id"] = ++categoryId, ["Name"] = "天空盒", ["Alias"] = "Skybox", ["AttributeOptions"] = new JArray(Opt("TopSort", "General")),
                ["BrandIds"] = new JArray(), ["FilterIds"] = new JArray(AttrId("SkyboxTime")), ["StyleFilterIds"] = new JArray(),
            });

            // The default decoration, made once: a public asset for each name the client asks for,
            // with blank art served as an uploaded file is (a 2×2 image for a finish, an .obj box of its size for a model).
            if (store.DefaultDecors.Count == 0)
            {
                byte[] image = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAADklEQVR42mP4DwUMMAYAj4IP8SHNGCcAAAAASUVORK5CYII=");
                foreach (var (names, layer, type, size) in DefaultDecor)
                {
                    foreach (var name in names.Split(' '))
                    {
                        string link = store.SaveFile(type == "Texture" ? image : Box(size, layer), type == "Texture" ? "png" : null, "asset");
                        var asset = new Asset { Guid = Store.NewGuid(), Number = store.NextId(), Owner = string.Empty, Modified = System.DateTime.Now };
                        asset.Fields["accesslevel"] = 2;
                        asset.Fields["category"] = 0;
                        asset.Fields["attachlayer"] = Opt("AttachLayer", layer);
                        asset.Fields["size"] = size;
                        asset.Fields["angle"] = "(0, 0, 0)";
                        asset.Fields["fileguid"] = link.Substring(link.LastIndexOf('/') + 1);
                        var style = new AssetStyle { Guid = Store.NewGuid(), AssetGuid = asset.Guid, Flag = Store.NewGuid(), Modified = asset.Modified };
                        style.Fields["name"] = name;
                        style.Fields["type"] = Opt("CombinationCategory", type);
                        asset.Styles.Add(style);
                        store.Assets.Add(asset);
                        store.DefaultDecors.Add(new JObject { ["Id"] = style.Guid, ["Alias"] = name, ["Flag"] = style.Flag });
                    }
                }
            }

            return new JObject
            {
                ["Attributes"] = new JArray(attributes),
                ["Categorys"] = categories,
                ["Brands"] = new JArray(store.Brands.Select(b => new JObject { ["Id"] = b["Id"], ["Name"] = b["Name"], ["Logo"] = b["Logo"], ["Sorts"] = b["Sorts"] })),
                ["DefaultDecors"] = new JArray(store.DefaultDecors),
                ["OutdoorScenes"] = new JArray(),
                // The fields the older model (MelvoVio CategoryConfig) reads, from the same attributes.
                ["Styles"] = new JArray(Attr("DecorStyle")["Options"].Select(o => new JObject { ["Id"] = o["Id"], ["Name"] = o["Name"] })),
                ["RoomTypes"] = Attr("RoomType")["Options"].DeepClone(),
                ["DefaultGoods"] = new JArray(),
            };
        }
    }
}
