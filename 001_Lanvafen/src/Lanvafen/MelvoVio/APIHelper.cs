/*
 * Every member except Init reads the static helper field, so Init must run before any other call,
 * or that call throws NullReferenceException. Init creates the single instance and binds it to the
 * base address, key and device id. The access token and the waiting flag live on that same
 * instance, so any call sees values that another call set. Each request method builds its body
 * with ConvertToDic, where the n-th name in the comma-separated list takes the n-th value. Login,
 * Register, ApplyAuthCode, ModifyPassword and CheckForUpdates pass false as Post's third argument,
 * and every other request passes true.
 */
using Lanvafen.MelvoVio.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace Lanvafen.MelvoVio
{
    /// <summary>
    /// Static facade for the account, estate, design-plan, picture, tag and goods endpoints: each
    /// method posts "Api/&lt;method name&gt;" through the single shared instance, with the caller's
    /// values under the names in its ConvertToDic key list, and hands the typed result and status
    /// to the callback (which may be null).
    /// </summary>
    public class APIHelper : PrisaVan
    {
        /// <summary>
        /// Shared instance used by every static method; null until Init has run.
        /// </summary>
        private static APIHelper helper;
        /// <summary>
        /// The static calls use only the instance that Init stores, so an instance created
        /// separately with this constructor takes no part in them.
        /// </summary>
        public APIHelper() { }

        /// <summary>
        /// Only the first call builds and binds the shared instance; later calls are ignored.
        /// </summary>
        public static void Init(string url, string key, string deviceId)
        {
            // Because of the null check, a second Init with a different url, key or device id does
            // nothing, and the first binding stays.
            if (helper == null)
            {
                helper = new APIHelper();
                // helper is assigned before Bind runs, so even if Bind throws, later Init calls
                // see a non-null helper and do not bind again.
                helper.Bind(url, key, deviceId);
            }
        }

        /// <summary>
        /// 启动 Waiting (for the next request only)
        /// </summary>
        public static void DoWaiting()
        {
            // With helper still null, this line throws NullReferenceException, so DoWaiting is
            // only usable after Init.
            helper.doWaiting = true;
        }

        /// <summary>
        /// 请求令牌
        /// </summary>
        public static string AccessToken
        {
            // Reads the token from the one shared instance, so the value is the same no matter
            // which static caller asks.
            get { return helper.accessToken; }
            // Writing the token replaces it on the instance that all later static calls post
            // through; like the getter, it needs Init first.
            set { helper.accessToken = value; }
        }

        /// <summary>
        /// 退出登录: tells the server to drop the token; the reply is not waited for.
        /// </summary>
        public static void Logout()
        {
            // ConvertToDic(null) supplies no named values, and with a null callback the reply has
            // nowhere to go.
            helper.Post<Empty>(helper.GetUrl("Api/Logout"), null, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 设计作品列表. Filters left at 0 (or empty) do not filter; list.Count is the total number
        /// of matches, Items the requested page.
        /// </summary>
        public static void GetDesignWorks(int estateId, int styleId, int minArea = 0, int maxArea = 0, int houseTypeId = 0, string rooms = "",
            string keyword = "", int page = 1, int pageSize = 16, int layoutId = 0, Action<DesignWorks, HTTPStatus> onComplete = null)
        {
            // Values go under the name at the same position. For example, GetDesignWorks(12, 3)
            // sends estateid 12, styleid 3, minarea 0, maxarea 0, housetypeid 0, rooms "", keyword
            // "", page 1, pagesize 16 and layoutid 0.
            helper.Post<DesignWorks>(helper.GetUrl("Api/GetDesignWorks"), (data, status) =>
            {
                // This wrapper is what makes the default null onComplete harmless: the reply and
                // status are simply dropped.
                if (onComplete != null)
                {
                    onComplete(data, status);
                }
            }, true, helper.ConvertToDic("estateid,styleid,minarea,maxarea,housetypeid,rooms,keyword,page,pagesize,layoutid",
                estateId, styleId, minArea, maxArea, houseTypeId, rooms, keyword, page, pageSize, layoutId));
        }

        /// <summary>
        /// 登录(手机号+密码或验证码)
        /// </summary>
        public static void Login(string phone, string password, string authcode, Action<AuthInfo, HTTPStatus> callback)
        {
            // Both password and authcode always go in the body under their own names, whichever of
            // the two the caller actually filled in.
            helper.Post<AuthInfo>(helper.GetUrl("Api/Login"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false, helper.ConvertToDic("phone,password,authcode", phone, password, authcode));
        }

        /// <summary>
        /// 注册账户
        /// </summary>
        public static void Register(string realname, string phone, string password, string authcode, Action<AuthInfo, HTTPStatus> callback)
        {
            // Returns an AuthInfo just as Login does, so a caller can handle a successful
            // registration with the same code path as a login.
            helper.Post<AuthInfo>(helper.GetUrl("Api/Register"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false, helper.ConvertToDic("realname,phone,password,authcode", realname, phone, password, authcode));
        }

        /// <summary>
        /// 申请验证码，发送到手机或邮箱；type 是验证码的用途
        /// </summary>
        public static void ApplyAuthCode(string account, int type, Action<Empty, HTTPStatus> callback)
        {
            // account is sent as given, and type is sent as the raw int; neither is checked here
            // before posting.
            helper.Post<Empty>(helper.GetUrl("Api/ApplyAuthCode"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false, helper.ConvertToDic("account,type", account, type));
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public static void ModifyPassword(string authcode, string password, string account, Action<Empty, HTTPStatus> callback)
        {
            // The key order authcode, password, account follows the parameter order, so swapped
            // arguments at a call site would send the values under the wrong names with no error
            // here.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyPassword"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false, helper.ConvertToDic("authcode,password,account", authcode, password, account));
        }

        /// <summary>
        /// 修改头像
        /// </summary>
        public static void ModifyAvatar(byte[] avatar, Action<Empty, HTTPStatus> callback)
        {
            // The image bytes go under "avatar" as the byte array itself; this method does no
            // encoding or size check.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyAvatar"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("avatar", avatar));
        }

        /// <summary>
        /// 修改昵称
        /// </summary>
        public static void ModifyNickname(string nickname, Action<Empty, HTTPStatus> callback)
        {
            // Sends the single nickname value; an empty or null nickname is passed on unchanged.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyNickname"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("nickname", nickname));
        }

        /// <summary>
        /// 楼盘列表
        /// </summary>
        public static void GetEstates(int cityid, string keyword, int page, int pagesize, Action<Estates, HTTPStatus> callback)
        {
            // page and pagesize pass straight through, with no defaults or range checks here,
            // unlike the defaults that GetDesignWorks declares.
            helper.Post<Estates>(helper.GetUrl("Api/GetEstates"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("cityid,keyword,page,pagesize", cityid, keyword, page, pagesize));
        }

        /// <summary>
        /// 楼盘户型列表
        /// </summary>
        public static void GetHouseLayouts(int estateid, Action<List<HouseLayout>, HTTPStatus> callback)
        {
            // Posts only the estate id; the reply is deserialized into a list of HouseLayout.
            helper.Post<List<HouseLayout>>(helper.GetUrl("Api/GetHouseLayouts"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("estateid", estateid));
        }

        /// <summary>
        /// 楼盘中个人作品的户型列表
        /// </summary>
        public static void GetPersonalHouseLayouts(int estateid, Action<List<HouseLayout>, HTTPStatus> callback)
        {
            // Same request shape and reply type as GetHouseLayouts; only the endpoint name
            // differs.
            helper.Post<List<HouseLayout>>(helper.GetUrl("Api/GetPersonalHouseLayouts"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("estateid", estateid));
        }

        /// <summary>
        /// 按名称查找楼盘户型
        /// </summary>
        public static void GetSimpleHouseLayouts(int estateid, string keyword, Action<List<SimpleHouseLayout>, HTTPStatus> callback)
        {
            // The reply type here is SimpleHouseLayout rather than HouseLayout, and a keyword is
            // sent alongside the estate id.
            helper.Post<List<SimpleHouseLayout>>(helper.GetUrl("Api/GetSimpleHouseLayouts"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("estateid,keyword", estateid, keyword));
        }

        /// <summary>
        /// 户型方案信息
        /// </summary>
        public static void GetHouseLayoutPlanInfo(int houselayoutid, Action<HousePlanInfo, HTTPStatus> callback)
        {
            // Takes an int layout id and answers a HousePlanInfo, while GetHouseLayoutPlan takes a
            // string id and answers the full HousePlan.
            helper.Post<HousePlanInfo>(helper.GetUrl("Api/GetHouseLayoutPlanInfo"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("houselayoutid", houselayoutid));
        }

        /// <summary>
        /// 户型方案
        /// </summary>
        public static void GetHouseLayoutPlan(string id, Action<HousePlan, HTTPStatus> callback)
        {
            // The id is a string here, unlike the int id of GetHouseLayoutPlanInfo; it is sent
            // under "id".
            helper.Post<HousePlan>(helper.GetUrl("Api/GetHouseLayoutPlan"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 样板间列表
        /// </summary>
        public static void GetModelRooms(string keyword, int page, int pagesize, Action<ModelRooms, HTTPStatus> callback)
        {
            // keyword, page and pagesize follow the same name-to-position rule as the other list
            // queries, with no defaults.
            helper.Post<ModelRooms>(helper.GetUrl("Api/GetModelRooms"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("keyword,page,pagesize", keyword, page, pagesize));
        }

        /// <summary>
        /// 设计作品的方案信息
        /// </summary>
        public static void GetDesignWorkPlanInfo(int id, Action<HousePlanInfo, HTTPStatus> callback)
        {
            // Follows the same pair pattern as the house layout calls: an int id for the
            // HousePlanInfo, and a string id in GetDesignWorkPlan for the plan.
            helper.Post<HousePlanInfo>(helper.GetUrl("Api/GetDesignWorkPlanInfo"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 设计作品的方案
        /// </summary>
        public static void GetDesignWorkPlan(string id, Action<HousePlan, HTTPStatus> callback)
        {
            // Answers a HousePlan, the same reply type as GetHouseLayoutPlan and GetHousePlan.
            helper.Post<HousePlan>(helper.GetUrl("Api/GetDesignWorkPlan"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 设计师列表
        /// </summary>
        public static void GetDesigners(string keyword, int page, int pagesize, Action<Designers, HTTPStatus> callback)
        {
            // Sends keyword, page and pagesize in that order and gets a Designers result.
            helper.Post<Designers>(helper.GetUrl("Api/GetDesigners"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("keyword,page,pagesize", keyword, page, pagesize));
        }

        /// <summary>
        /// 设计师首页
        /// </summary>
        public static void GetDesignerHome(Action<DesignerHome, HTTPStatus> callback)
        {
            // No parameters: ConvertToDic(null) leaves the body without caller values.
            helper.Post<DesignerHome>(helper.GetUrl("Api/GetDesignerHome"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 公司列表
        /// </summary>
        public static void GetCompanys(string keyword, int page, int pagesize, Action<Companys, HTTPStatus> callback)
        {
            // Same paging triple as GetDesigners and GetModelRooms, with a Companys result.
            helper.Post<Companys>(helper.GetUrl("Api/GetCompanys"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("keyword,page,pagesize", keyword, page, pagesize));
        }

        /// <summary>
        /// 我的设计方案列表
        /// </summary>
        public static void GetHousePlans(int type, Action<List<HousePlanInfo>, HTTPStatus> callback)
        {
            // Only type is sent; the reply is a plain list of HousePlanInfo with no paging.
            helper.Post<List<HousePlanInfo>>(helper.GetUrl("Api/GetHousePlans"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("type", type));
        }

        /// <summary>
        /// 设计方案(flag 与服务器相同时不返回方案)
        /// </summary>
        public static void GetHousePlan(string id, string flag, int type, Action<HousePlan, HTTPStatus> callback)
        {
            // id, flag and type are sent in that order.
            helper.Post<HousePlan>(helper.GetUrl("Api/GetHousePlan"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,flag,type", id, flag, type));
        }

        /// <summary>
        /// 修改设计方案信息. room, hall, bathroom and kitchen are the counts of 室厅卫厨; a null thumb
        /// keeps the cover.
        /// </summary>
        public static void ModifyHousePlan(string id, int cityid, string name, int estateid, string estatename, int houselayoutid, string houselayoutname,
            string innerarea, int styleid, string picture, string scale, string unitplan, int room, int hall, int bathroom, int kitchen,
            int accesslevel, int cost, byte[] thumb, string tag, Action<Empty, HTTPStatus> callback)
        {
            // Twenty names map to twenty values, so adding a field means inserting its name and
            // its value at the same position in both lists. For example, thumb is 19th in each.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyHousePlan"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,cityid,name,estateid,estatename,houselayoutid,houselayoutname,innerarea,styleid,picture,scale,unitplan,room,hall,bathroom,kitchen,accesslevel,cost,thumb,tag",
                id, cityid, name, estateid, estatename, houselayoutid, houselayoutname, innerarea, styleid, picture, scale, unitplan, room, hall, bathroom, kitchen, accesslevel, cost, thumb, tag));
        }

        /// <summary>
        /// Plan data is sent as JSON; a member that points back at its owner is left out rather than
        /// failing the save.
        /// </summary>
        private static readonly JsonSerializerSettings PlanJson = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        /// <summary>
        /// 保存设计方案: the plan's info and the plan itself go as JSON, with a cover picture (may be
        /// null). The server keeps the plan under info.Id (a new id when empty) and answers the stored
        /// info; GetHousePlan(id, flag, ...) later answers nothing while the flag is unchanged.
        /// </summary>
        public static void SaveHousePlan(HousePlanInfo info, HousePlan plan, byte[] thumb, Action<HousePlanInfo, HTTPStatus> callback)
        {
            // info.Id is read before serializing, so a null info throws here. The id also goes on
            // its own under "id", next to the JSON texts for info and plan.
            helper.Post<HousePlanInfo>(helper.GetUrl("Api/SaveHousePlan"), (data, status) =>
            {
                // A null callback means the stored info the server answers is discarded.
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,info,plan,thumb", info.Id, JsonConvert.SerializeObject(info, PlanJson), JsonConvert.SerializeObject(plan, PlanJson), thumb));
        }

        /// <summary>
        /// 复制设计方案
        /// </summary>
        public static void CopyHousePlan(string id, string name, Action<HousePlanInfo, HTTPStatus> callback)
        {
            // Sends the source id and a name for the copy; the reply is a HousePlanInfo for that
            // copy.
            helper.Post<HousePlanInfo>(helper.GetUrl("Api/CopyHousePlan"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,name", id, name));
        }

        /// <summary>
        /// 设计方案操作(delete, movetotrash, recover, top, canceltop)
        /// </summary>
        public static void ActionsHousePlan(string id, string action, string value, Action<Empty, HTTPStatus> callback)
        {
            // action and value are both plain strings passed through as given; this method does
            // not check which action names are used.
            helper.Post<Empty>(helper.GetUrl("Api/ActionsHousePlan"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,action,value", id, action, value));
        }

        /// <summary>
        /// 设置方案封面
        /// </summary>
        public static void ApplyHousePlanCover(string id, int pictureid, Action<Empty, HTTPStatus> callback)
        {
            // pictureid is an int, matching the int id of EffectPicture calls such as
            // DeleteEffectPicture.
            helper.Post<Empty>(helper.GetUrl("Api/ApplyHousePlanCover"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,pictureid", id, pictureid));
        }

        /// <summary>
        /// 方案效果图列表
        /// </summary>
        public static void GetHousePlanGallery(string id, Action<List<EffectPicture>, HTTPStatus> callback)
        {
            // Answers the effect pictures of the plan with the given id as a list.
            helper.Post<List<EffectPicture>>(helper.GetUrl("Api/GetHousePlanGallery"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 图库
        /// </summary>
        public static void GetGallerys(Action<List<Gallery>, HTTPStatus> callback)
        {
            // Takes no parameters and answers a list of Gallery.
            helper.Post<List<Gallery>>(helper.GetUrl("Api/GetGallerys"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 上传效果图(pictureid -1 为新建)
        /// </summary>
        public static void UploadEffectPicture(string roomid, string name, byte[] picture, string description, string planid, string position, string angle, int orientation, int pictureid, string resolution, Action<EffectPicture, HTTPStatus> callback)
        {
            // Ten names in the same order as the parameters; the picture goes as raw bytes, while
            // position and angle go as strings.
            helper.Post<EffectPicture>(helper.GetUrl("Api/UploadEffectPicture"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("roomid,name,picture,description,planid,position,angle,orientation,pictureid,resolution", roomid, name, picture, description, planid, position, angle, orientation, pictureid, resolution));
        }

        /// <summary>
        /// 修改效果图名称与说明
        /// </summary>
        public static void ModifyEffectPicture(int id, string name, string description, Action<Empty, HTTPStatus> callback)
        {
            // Sends id, name and description in that order; the reply is empty.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyEffectPicture"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,name,description", id, name, description));
        }

        /// <summary>
        /// 删除效果图
        /// </summary>
        public static void DeleteEffectPicture(int id, Action<Empty, HTTPStatus> callback)
        {
            // Sends only the int id; the reply is empty.
            helper.Post<Empty>(helper.GetUrl("Api/DeleteEffectPicture"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 效果图排序(ids 以 _ 连接)
        /// </summary>
        public static void OrderEffectPicture(string ids, Action<Empty, HTTPStatus> callback)
        {
            // For example, pictures 3, 7 and 9 in that order would be sent as the single string
            // "3_7_9".
            helper.Post<Empty>(helper.GetUrl("Api/OrderEffectPicture"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("ids", ids));
        }

        /// <summary>
        /// 上传全景图的六个面
        /// </summary>
        public static void UploadPanoramaPicture(byte[] right, byte[] left, byte[] up, byte[] down, byte[] front, byte[] back, string planid, string roomid, string name, string description, string position, string angle, byte[] thumb, int local, int type, int id, string size, Action<EffectPicture, HTTPStatus> callback)
        {
            // The six face images go first, in the order right, left, up, down, front, back. This
            // is the order of both the parameters and the names, so the faces must be passed in
            // that order.
            helper.Post<EffectPicture>(helper.GetUrl("Api/UploadPanoramaPicture"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("right,left,up,down,front,back,planid,roomid,name,description,position,angle,thumb,local,type,id,size", right, left, up, down, front, back, planid, roomid, name, description, position, angle, thumb, local, type, id, size));
        }

        /// <summary>
        /// 分享全景图或效果图给账户
        /// </summary>
        public static void CreateShareContent(string account, int expiredtime, int id, int type, string title, string content, Action<Empty, HTTPStatus> callback)
        {
            // expiredtime is sent as an int, along with the target account and the id and type of
            // the shared item.
            helper.Post<Empty>(helper.GetUrl("Api/CreateShareContent"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("account,expiredtime,id,type,title,content", account, expiredtime, id, type, title, content));
        }

        /// <summary>
        /// 下载方案施工图(Base64)
        /// </summary>
        public static void DownloadWorkingDrawing(string id, Action<WebFile, HTTPStatus> callback)
        {
            // The drawing comes back inside a WebFile reply.
            helper.Post<WebFile>(helper.GetUrl("Api/DownloadWorkingDrawing"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 标签列表
        /// </summary>
        public static void GetTags(int type, Action<List<TagItem>, HTTPStatus> callback)
        {
            // Only type is sent; the reply is a list of TagItem.
            helper.Post<List<TagItem>>(helper.GetUrl("Api/GetTags"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("type", type));
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        public static void AddTag(string name, int type, Action<TagItem, HTTPStatus> callback)
        {
            // Answers the created TagItem, so the caller learns the id the server gave the new
            // tag.
            helper.Post<TagItem>(helper.GetUrl("Api/AddTag"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("name,type", name, type));
        }

        /// <summary>
        /// 修改标签
        /// </summary>
        public static void ModifyTag(int id, string name, Action<Empty, HTTPStatus> callback)
        {
            // Sends the tag id and its new name; the reply is empty.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyTag"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id,name", id, name));
        }

        /// <summary>
        /// 删除标签
        /// </summary>
        public static void DeleteTag(int id, Action<Empty, HTTPStatus> callback)
        {
            // Sends only the tag id; the reply is empty.
            helper.Post<Empty>(helper.GetUrl("Api/DeleteTag"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 我的商品列表
        /// </summary>
        public static void GetGoodsItems(int category, int style, int color, int page, int pagesize, string keyword, int tag, int brand, int status, int accessrange, int librarytype, Action<GoodsItems, HTTPStatus> callback)
        {
            // Eleven filters are sent in the listed order, with page and pagesize third and fourth
            // from the left after category, style and color.
            helper.Post<GoodsItems>(helper.GetUrl("Api/GetGoodsItems"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("category,style,color,page,pagesize,keyword,tag,brand,status,accessrange,librarytype", category, style, color, page, pagesize, keyword, tag, brand, status, accessrange, librarytype));
        }

        /// <summary>
        /// 商品模型配置
        /// </summary>
        public static void GetGoodsModelConfig(string guid, Action<ModelConfig, HTTPStatus> callback)
        {
            // Unlike the int ids elsewhere, goods are addressed here by a string guid.
            helper.Post<ModelConfig>(helper.GetUrl("Api/GetGoodsModelConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 删除商品(ids 以 _ 连接)
        /// </summary>
        public static void DeleteGoods(string ids, Action<Empty, HTTPStatus> callback)
        {
            // Uses the same underscore-joined id string as OrderEffectPicture, for example "4_8"
            // for two goods.
            helper.Post<Empty>(helper.GetUrl("Api/DeleteGoods"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("ids", ids));
        }

        /// <summary>
        /// 企业认证信息
        /// </summary>
        public static void GetEnterpriseCert(Action<EnterpriseCert, HTTPStatus> callback)
        {
            // Takes no parameters and answers an EnterpriseCert.
            helper.Post<EnterpriseCert>(helper.GetUrl("Api/GetEnterpriseCert"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 申请企业认证
        /// </summary>
        public static void ApplyEnterpriseCert(string companyname, string contact, string contactphone, int established, int companysize, string servedareas, string introduction, byte[] businesslicense, int type, Action<Empty, HTTPStatus> callback)
        {
            // The business licence image goes as raw bytes in eighth place, matching its position
            // in the name list.
            helper.Post<Empty>(helper.GetUrl("Api/ApplyEnterpriseCert"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("companyname,contact,contactphone,established,companysize,servedareas,introduction,businesslicense,type", companyname, contact, contactphone, established, companysize, servedareas, introduction, businesslicense, type));
        }

        /// <summary>
        /// 内容配置(如服务协议)
        /// </summary>
        public static void GetContentConfig(int id, Action<ContentConfig, HTTPStatus> callback)
        {
            // Only the int id is sent, and it picks which content comes back.
            helper.Post<ContentConfig>(helper.GetUrl("Api/GetContentConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        public static void CheckForUpdates(string platform, string version, int beta, string os, Action<UpgradeNote, HTTPStatus> callback)
        {
            // Sends platform, version, beta and os in that order, with false as the third argument
            // like the login and registration calls.
            helper.Post<UpgradeNote>(helper.GetUrl("Api/CheckForUpdates"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false, helper.ConvertToDic("platform,version,beta,os", platform, version, beta, os));
        }

        /// <summary>
        /// 上传文件(图片等)
        /// </summary>
        public static void UploadFile(byte[] file, string extension, Action<WebFileAddress, HTTPStatus> callback)
        {
            // The file bytes and extension go as a pair; the reply is a WebFileAddress.
            helper.Post<WebFileAddress>(helper.GetUrl("Api/UploadFile"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("file,extension", file, extension));
        }
    }
}
