/*
 * Exposes the HouseBox web API as static methods over one shared APIHelper instance, which Init
 * creates and binds once with a url, key and device id. Each endpoint method builds its address
 * with GetUrl from a fixed "Api/..." path and packs its arguments with ConvertToDic. It then calls
 * the inherited generic Post, whose type argument is the model the response is read into. The
 * caller's callback may be null; otherwise it gets the result and HTTPStatus unchanged. DoWaiting,
 * AbortPrevious, ProgressAction and AccessToken write onto the same instance, and every member
 * except Init dereferences it, so Init must run first.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;


namespace Lanvafen.HouseBox
{
    /// <summary>
    /// Bind, Post, GetUrl, ConvertToDic, UploadFile and the doWaiting, abortPrevious, onProgress
    /// and accessToken fields are not declared here, so they come from PrisaVan; the class itself
    /// only forwards static calls to them.
    /// </summary>
    public class APIHelper : PrisaVan
    {
        /// <summary>
        /// The single instance the static methods work through; it stays null until Init runs, and
        /// any other static member called before then throws a NullReferenceException when it
        /// dereferences helper.
        /// </summary>
        private static APIHelper helper;
        /// <summary>
        /// The public constructor lets other code create more instances, but the static methods
        /// here only ever use the one held in helper.
        /// </summary>
        public APIHelper() { }
        /// <summary>
        /// Only the first call does anything: once helper is set, later calls return at once even
        /// if they pass a different url, key or deviceId.
        /// </summary>
        public static void Init(string url, string key, string deviceId)
        {
            if (helper == null)
            {
                helper = new APIHelper();
                // helper is assigned before Bind runs, so if Bind throws, helper stays non-null
                // but unbound and a later Init call will not retry.
                helper.Bind(url, key, deviceId);
            }
        }

        /// <summary>
        /// 启动 Waiting
        /// </summary>
        public static void DoWaiting()
        {
            // Sets the flag on the shared instance to true; nothing in this class sets it back to
            // false, so the setting outlasts the call that made it.
            helper.doWaiting = true;
        }

        /// <summary>
        /// 启动 abortPrevious
        /// </summary>
        public static void AbortPrevious()
        {
            // Like DoWaiting, this only sets a flag to true on the shared instance; how it affects
            // requests is decided by the base class, and nothing here clears it.
            helper.abortPrevious = true;
        }

        /// <summary>
        /// 启动 onProgress
        /// </summary>
        public static void ProgressAction(Action<float, float> onProgress)
        {
            // Replaces any handler stored earlier, since there is one field on the shared
            // instance; passing null stores null.
            helper.onProgress = onProgress;
        }

        /// <summary>
        /// 请求令牌
        /// </summary>
        public static string AccessToken
        {
            // Reads and writes the token on the shared instance, so a value set here is the one
            // every later call through helper sees.
            get { return helper.accessToken; }
            set { helper.accessToken = value; }
        }

        /// <summary>
        /// APP基本信息
        /// </summary>
        public static void GetConfig(string flag, string platform, string version, string model, string deviceid, int usetime, string uversion, string channel, string os,
            Action<Config, HTTPStatus> callback)
        {
            // The name list is written in the same order as the values after it, e.g. "usetime"
            // sits fifth in both; an int like usetime goes into the same object list as the
            // strings.
            helper.Post<Config>(helper.GetUrl("Api/GetConfig"), (data, status) =>
            {
                // The wrapper exists only to skip a null callback, so callers that do not need the
                // result can pass null; the same guard repeats in every endpoint below.
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false,
                helper.ConvertToDic("flag,platform,version,model,deviceid,usetime,uversion,channel,os", flag, platform, version, model, deviceid, usetime, uversion, channel, os));
        }

        /// <summary>
        /// 类别配置
        /// </summary>
        public static void GetCategoryConfig(Action<CategoryConfig, HTTPStatus> callback)
        {
            // ConvertToDic(null) is the form used for endpoints that send no named parameters.
            helper.Post<CategoryConfig>(helper.GetUrl("Api/GetCategoryConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, false, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 国家列表
        /// </summary>
        public static void GetCountries(Action<List<Country>, HTTPStatus> callback)
        {
            // The result type is a List of models rather than a wrapper object; the lambda
            // parameter is named list for that reason only.
            helper.Post<List<Country>>(helper.GetUrl("Api/GetCountries"), (list, status) =>
            {
                if (callback != null)
                {
                    callback(list, status);
                }
            }, false, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 热门城市列表
        /// </summary>
        public static void GetHotCities(Action<List<City>, HTTPStatus> callback)
        {
            // Like the three calls above, this passes false as Post's third argument; the
            // endpoints after this one pass true.
            helper.Post<List<City>>(helper.GetUrl("Api/GetHotCities"), (list, status) =>
            {
                if (callback != null)
                {
                    callback(list, status);
                }
            }, false, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 资产列表
        /// </summary>
        public static void GetAssetItems(int category, int page, int pagesize, string keyword, string filters, string stylefilters, string spaceid, int tag,
            string memberid, int librarytype, int brandid, int brandsortid, Action<AssetItems, HTTPStatus> callback)
        {
            // Twelve names go with twelve values; keeping both lists in step matters, since a name
            // added to one list but not the other misaligns every name that follows.
            helper.Post<AssetItems>(helper.GetUrl("Api/GetAssetItems"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("category,page,pagesize,keyword,filters,stylefilters,spaceid,tag,memberid,librarytype,brandid,brandsortid", category,
                page, pagesize, keyword, filters, stylefilters, spaceid, tag, memberid, librarytype, brandid, brandsortid));
        }

        /// <summary>
        /// 资产列表，按属性选项筛选（options为选项id）
        /// </summary>
        public static void GetAssetItems(int category, int page, int pageSize, string options, int libraryType, Action<AssetItems, HTTPStatus> onComplete)
        {
            // Fills the long overload with defaults: options goes in as filters, keyword,
            // stylefilters, spaceid and memberid are null, and tag, brandid and brandsortid are 0.
            // For example GetAssetItems(3, 1, 20, "5,9", 2, cb) sends category 3, page 1, pagesize
            // 20, filters "5,9" and librarytype 2.
            GetAssetItems(category, page, pageSize, null, options, null, null, 0, null, libraryType, 0, 0, onComplete);
        }

        /// <summary>
        /// 精细化资产列表
        /// </summary>
        public static void GetAssetItemsByGUID(Action<AssetItems, HTTPStatus> callback)
        {
            // Sends no named parameters, unlike GetAssetStyles below, which sends a guid.
            helper.Post<AssetItems>(helper.GetUrl("Api/GetAssetItemsByGUID"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 资产风格列表
        /// </summary>
        public static void GetAssetStyles(string guid, Action<List<AssetStyle>, HTTPStatus> callback)
        {
            // Sends one guid and expects a list of styles back.
            helper.Post<List<AssetStyle>>(helper.GetUrl("Api/GetAssetStyles"), (list, status) =>
            {
                if (callback != null)
                {
                    callback(list, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 精细资产风格列表
        /// </summary>
        public static void GetAssetStyleDetails(string guids, Action<List<AssetStyleDetail>, HTTPStatus> callback)
        {
            // guids is a single string sent under one key; any splitting into separate values is
            // left to the server.
            helper.Post<List<AssetStyleDetail>>(helper.GetUrl("Api/GetAssetStyleDetails"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guids", guids));
        }

        /// <summary>
        /// 风格配置信息
        /// </summary>
        public static void GetAssetConfig<T>(string guid, Action<T, HTTPStatus> callback) where T : new()
        {
            // The caller chooses the response model through T, which needs a parameterless
            // constructor because Post's type argument carries the same new() constraint.
            helper.Post<T>(helper.GetUrl("Api/GetAssetConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 装修风格配置
        /// </summary>
        public static void GetStyleConfig(string guid, Action<StyleConfig, HTTPStatus> callback)
        {
            // Same shape as GetAssetConfig, but with a fixed StyleConfig result.
            helper.Post<StyleConfig>(helper.GetUrl("Api/GetStyleConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 材料配置
        /// </summary>
        public static void GetMaterialConfig(string guid, Action<MaterialConfig, HTTPStatus> callback)
        {
            // Sends the guid under the key "guid" and reads the reply as a MaterialConfig.
            helper.Post<MaterialConfig>(helper.GetUrl("Api/GetMaterialConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 组合配置
        /// </summary>
        public static void GetGroupConfig(Action<GroupConfig, HTTPStatus> callback)
        {
            // No input; the reply is read as a GroupConfig.
            helper.Post<GroupConfig>(helper.GetUrl("Api/GetGroupConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 铺贴配置
        /// </summary>
        public static void GetPavingConfig(Action<PavingConfig, HTTPStatus> callback)
        {
            // No input; the reply is read as a PavingConfig.
            helper.Post<PavingConfig>(helper.GetUrl("Api/GetPavingConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 多面体配置
        /// </summary>
        public static void GetPolygonConfig(Action<PolygonConfig, HTTPStatus> callback)
        {
            // No input; the reply is read as a PolygonConfig.
            helper.Post<PolygonConfig>(helper.GetUrl("Api/GetPolygonConfig"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 用户账户信息
        /// </summary>
        public static void GetUserAccount(Action<Account, HTTPStatus> callback)
        {
            // No input; the reply is read as an Account.
            helper.Post<Account>(helper.GetUrl("Api/GetUserAccount"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 切换成员空间
        /// </summary>
        public static void SwitchWorkspace(string guid, Action<Workspace, HTTPStatus> callback)
        {
            // The reply is read as a Workspace, so the caller gets the workspace data back after
            // the switch.
            helper.Post<Workspace>(helper.GetUrl("Api/SwitchWorkspace"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 实名验证
        /// </summary>
        public static void VerifyAccount(string phone, string authcode, Action<Empty, HTTPStatus> callback)
        {
            // Empty is the result type for endpoints whose reply carries no payload, so callers of
            // this and similar calls mainly need the HTTPStatus.
            helper.Post<Empty>(helper.GetUrl("Api/VerifyAccount"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("phone,authcode", phone, authcode));
        }

        /// <summary>
        /// 修改 Email
        /// </summary>
        public static void ModifyEmail(string code, string newemail, string newcode, Action<Empty, HTTPStatus> callback)
        {
            // Sends the current code together with the new address and its own code, under three
            // separate keys.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyEmail"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("code,newemail,newcode", code, newemail, newcode));
        }

        /// <summary>
        /// 修改手机号码
        /// </summary>
        public static void ModifyPhone(string code, string newphone, string newcode, Action<Empty, HTTPStatus> callback)
        {
            // Same three-part shape as ModifyEmail, with newphone in place of newemail.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyPhone"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("code,newphone,newcode", code, newphone, newcode));
        }

        /// <summary>
        /// 修改默认城市
        /// </summary>
        public static void ModifyLocation(int cityid, Action<Empty, HTTPStatus> callback)
        {
            // cityid is an int and goes into the dictionary as one.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyLocation"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("cityid", cityid));
        }

        /// <summary>
        /// 设计师首页
        /// </summary>
        public static void GetDesignerHome(Action<DesignerHome, HTTPStatus> callback)
        {
            // No input; the reply is read as a DesignerHome.
            helper.Post<DesignerHome>(helper.GetUrl("Api/GetDesignerHome"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 修改设计师首页配置
        /// </summary>
        public static void ModifyDesignerHome(string profile, int workingyears, string styleids, string designsorder, string company, string serviceareas, Action<Empty, HTTPStatus> callback)
        {
            // Six values go with six names; workingyears is the only non-string among them.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyDesignerHome"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("profile,workingyears,styleids,designsorder,company,serviceareas", profile, workingyears, styleids, designsorder, company, serviceareas));
        }

        /// <summary>
        /// 公司详情
        /// </summary>
        public static void GetCompanyDetail(string guid, Action<CompanyDetail, HTTPStatus> callback)
        {
            // Reads one company by guid.
            helper.Post<CompanyDetail>(helper.GetUrl("Api/GetCompanyDetail"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 修改公司详情
        /// </summary>
        public static void ModifyCompanyDetail(string guid, string name, int cityid, string logo, string splashlogo, string splashbg, string banner1, string banner2, string banner3, string homelogo, Action<Empty, HTTPStatus> callback)
        {
            // The ten names and ten values are split across two text lists that must stay in the
            // same order: cityid is third in both.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyCompanyDetail"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid,name,cityid,logo,splashlogo, splashbg,banner1,banner2,banner3,homelogo", guid, name, cityid, logo,splashlogo, splashbg, banner1, banner2, banner3, homelogo));
        }

        /// <summary>
        /// 公司首页
        /// </summary>
        public static void GetCompanyHome(string guid, Action<CompanyHome, HTTPStatus> callback)
        {
            // Reads a company's home data by guid; the reply is read as a CompanyHome.
            helper.Post<CompanyHome>(helper.GetUrl("Api/GetCompanyHome"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true,
            helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 修改公司首页配置
        /// </summary>
        public static void ModifyCompanyHome(string profile, int years, string styleids, string designsorder, string serviceareas, string members,
            Action<Empty, HTTPStatus> callback)
        {
            // Unlike ModifyCompanyDetail, this sends no guid; the six fields go under the names
            // listed in the same order as the values.
            helper.Post<Empty>(helper.GetUrl("Api/ModifyCompanyHome"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("profile,years,styleids,designsorder,serviceareas,members", profile, years, styleids,
            designsorder, serviceareas, members));
        }

        /// <summary>
        /// 获取用户可获得的积分列表
        /// </summary>
        public static void GetScoreTasks(Action<List<ScoreTask>, HTTPStatus> callback)
        {
            // No input; the reply is a list of ScoreTask models.
            helper.Post<List<ScoreTask>>(helper.GetUrl("Api/GetScoreTasks"), (list, status) =>
            {
                if (callback != null)
                {
                    callback(list, status);
                }
            }, true, helper.ConvertToDic(null));
        }

        /// <summary>
        /// 获取积分详情
        /// </summary>
        public static void GetScoreDetails(int page, int pagesize, Action<ScoreDetails, HTTPStatus> callback)
        {
            // Paging is passed straight through as page and pagesize, with no range check here.
            helper.Post<ScoreDetails>(helper.GetUrl("Api/GetScoreDetails"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("page,pagesize", page, pagesize));
        }

        /// <summary>
        /// 申请完成积分任务
        /// </summary>
        public static void ApplyScoreTask(int id, Action<Empty, HTTPStatus> callback)
        {
            // The task id is an int sent under the key "id".
            helper.Post<Empty>(helper.GetUrl("Api/ApplyScoreTask"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("id", id));
        }

        /// <summary>
        /// 资产文件信息
        /// </summary>
        public static void GetAssetFile(string signature, Action<AssetFile, HTTPStatus> callback)
        {
            // Looks up file information by the signature string alone.
            helper.Post<AssetFile>(helper.GetUrl("Api/GetAssetFile"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("signature", signature));
        }

        /// <summary>
        /// 上传资产文件
        /// </summary>
        public static void UploadAssetFile(string url, byte[] file, int options, string filename, string guid, byte[] mtl, Action<AssetFile, HTTPStatus> callback)
        {
            // Unlike most endpoints, this passes the caller's url to the two-argument GetUrl
            // overload along with the path. file and mtl go into the dictionary as raw byte arrays
            // next to the string and int fields.
            helper.Post<AssetFile>(helper.GetUrl(url, "Api/UploadAssetFile"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("file,options,filename,guid,mtl", file, options, filename, guid, mtl));
        }

        /// <summary>
        /// 上传大文件
        /// </summary>
        public static HTTPRequest UploadLargeAssetFile(string url, string filePath, Action<AssetFile, HTTPStatus> callback)
        {
            // Goes through UploadFile with a file path instead of Post with a dictionary, and
            // returns the HTTPRequest it gets back so the caller keeps a handle on the upload;
            // here too the caller's url is passed to GetUrl.
            return helper.UploadFile<AssetFile>(helper.GetUrl(url, "Api/UploadLargeAssetFile"), filePath, (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            });
        }

        /// <summary>
        /// 添加资产(非plan类型)
        /// </summary>
        public static void AddAsset(string guid, int category, string tags, int accesslevel, string attributes, string size,
                string angle, string fileguid, int allowcopy, int attachlayer, string sourceid, int library, Action<RecordId, HTTPStatus> callback)
        {
            // Twelve fields in one call; sourceid is the only string between the int fields
            // allowcopy, attachlayer and library at the end.
            helper.Post<RecordId>(helper.GetUrl("Api/AddAsset"), (data, status) =>
           {
               if (callback != null)
               {
                   callback(data, status);
               }
           }, true, helper.ConvertToDic("guid,category,tags,accesslevel,attributes,size,angle,fileguid,allowcopy,attachlayer,sourceid,library",
           guid, category, tags, accesslevel, attributes, size, angle, fileguid, allowcopy, attachlayer, sourceid, library));
        }

        /// <summary>
        /// 添加方案类资产包
        /// </summary>
        public static void AddPlanAsset(string guid, string size, string addfiles, string deletefiles, string addmembers,
            string deletemembers, int type, byte[] config, int library, int attachlayer, Action<PlanAsset, HTTPStatus> callback)
        {
            // config is sent as a byte array, and addfiles, deletefiles, addmembers and
            // deletemembers each go as one string.
            helper.Post<PlanAsset>(helper.GetUrl("Api/AddPlanAsset"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid,size,addfiles,deletefiles,addmembers,deletemembers,type,config,library,attachlayer",
            guid, size, addfiles, deletefiles, addmembers, deletemembers, type, config, library, attachlayer));
        }

        /// <summary>
        /// 删除资产
        /// </summary>
        public static void DeleteAsset(string ids, Action<Empty, HTTPStatus> callback)
        {
            // ids is one string under one key, so several ids must be joined by the caller in
            // whatever form the server accepts.
            helper.Post<Empty>(helper.GetUrl("Api/DeleteAsset"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("ids", ids));
        }

        /// <summary>
        /// 添加资产风格（自由创建）
        /// </summary>
        public static void AddAssetStyle(string guid, string addfiles, string deletefiles, string attributes, string name,
            string thumb, string explain, byte[] config, string assetid, int type, int brandid, string addmembers, string deletemembers, string size, Action<RecordId, HTTPStatus> callback)
        {
            // Fourteen names and values; config is the one byte array, and type and brandid are
            // the ints among them. The new record's id comes back as a RecordId.
            helper.Post<RecordId>(helper.GetUrl("Api/AddAssetStyle"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid,addfiles,deletefiles,attributes,name,thumb,explain,config,assetid,type,brandid,addmembers,deletemembers,size",
            guid, addfiles, deletefiles, attributes, name, thumb, explain, config, assetid, type, brandid, addmembers, deletemembers, size));
        }

        /// <summary>
        /// 删除资产风格
        /// </summary>
        public static void DeleteAssetStyle(string guid, Action<Empty, HTTPStatus> callback)
        {
            // Deletes one style by its guid.
            helper.Post<Empty>(helper.GetUrl("Api/DeleteAssetStyle"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 拥有资产列表
        /// </summary>
        public static void GetPersonalAssets(int category, int curpage, int pagesize, string keyword, int tag, int accessrange, int librarytype,
            Action<PersonalAssets, HTTPStatus> callback)
        {
            // Paging here uses the key "curpage", not the "page" key used by GetAssetItems and
            // GetFavoriteAssets.
            helper.Post<PersonalAssets>(helper.GetUrl("Api/GetPersonalAssets"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("category,curpage,pagesize,keyword,tag,accessrange,librarytype",
            category, curpage, pagesize, keyword, tag, accessrange, librarytype));
        }

        /// <summary>
        /// 拥有资产风格详情
        /// </summary>
        public static void GetPersonalAssetDetail(string guid, Action<PersonalAssetDetail, HTTPStatus> callback)
        {
            // Reads one owned asset's detail by guid.
            helper.Post<PersonalAssetDetail>(helper.GetUrl("Api/GetPersonalAssetDetail"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 资产处理状态
        /// </summary>
        public static void GetAssetStatus(string guid, Action<AssetProcessingStatus, HTTPStatus> callback)
        {
            // The reply is read as an AssetProcessingStatus.
            helper.Post<AssetProcessingStatus>(helper.GetUrl("Api/GetAssetStatus"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 收藏资产
        /// </summary>
        public static void FavoriteAsset(string guid, Action<Empty, HTTPStatus> callback)
        {
            // Sends only the guid; the reply carries no payload.
            helper.Post<Empty>(helper.GetUrl("Api/FavoriteAsset"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 收藏资产列表
        /// </summary>
        public static void GetFavoriteAssets(int category, int page, int pagesize, string keyword, int brandid, string filters, string stylefilters, string spaceid,int tag,
            string memberid, int librarytype, Action<AssetItems, HTTPStatus> callback)
        {
            // Takes most of GetAssetItems' filters but puts brandid right after keyword and has no
            // brandsortid; the name list follows the same order as the values.
            helper.Post<AssetItems>(helper.GetUrl("Api/GetFavoriteAssets"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("category,page,pagesize,keyword,brandid,filters,stylefilters,spaceid,tag,memberid,librarytype",
            category, page, pagesize, keyword,brandid, filters, stylefilters, spaceid, tag, memberid, librarytype));
        }

        /// <summary>
        /// 取消收藏资产
        /// </summary>
        public static void UnfavoriteAsset(string guid, Action<Empty, HTTPStatus> callback)
        {
            // Sends the same single guid as FavoriteAsset, to a different path.
            helper.Post<Empty>(helper.GetUrl("Api/UnfavoriteAsset"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// 点评风格
        /// </summary>
        public static void CommentAsset(string guid, string content, int rating, int anonymous, Action<Empty, HTTPStatus> callback)
        {
            // rating and anonymous are ints sent as they are, with no range check here.
            helper.Post<Empty>(helper.GetUrl("Api/CommentAsset"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid,content,rating,anonymous", guid, content, rating, anonymous));
        }

        /// <summary>
        /// 品牌列表
        /// </summary>
        public static void GetBrands(string keyword, Action<List<Brand>, HTTPStatus> callback)
        {
            // keyword is passed through as given, including null.
            helper.Post<List<Brand>>(helper.GetUrl("Api/GetBrands"), (list, status) =>
            {
                if (callback != null)
                {
                    callback(list, status);
                }
            }, true, helper.ConvertToDic("keyword", keyword));
        }

        /// <summary>
        /// 创建品牌
        /// </summary>
        public static void CreateBrand(string name, byte[] logo, string description, string categorys, Action<Empty, HTTPStatus> callback)
        {
            // logo is sent as raw bytes alongside the text fields; the reply carries no payload.
            helper.Post<Empty>(helper.GetUrl("Api/CreateBrand"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("name,logo,description,categorys", name, logo, description, categorys));
        }

        /// <summary>
        /// 产品信息
        /// </summary>
        public static void GetGoodsDetails(string guid, Action<GoodsDetails, HTTPStatus> callback)
        {
            // Reads one product's details by guid.
            helper.Post<GoodsDetails>(helper.GetUrl("Api/GetGoodsDetails"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// Sends nine fields under the listed names: price is a string, and brandid and brandsortid
        /// are the only ints. The new record's id comes back as a RecordId.
        /// </summary>
        public static void AddGoodsDetails(string guid, string price, string sku, string link, string assetstyleguid, int brandid, string brandname, int brandsortid, string brandsortname,
            Action<RecordId, HTTPStatus> callback) 
        {
            helper.Post<RecordId>(helper.GetUrl("Api/AddGoodsDetails"), (data, status) =>
           {
               if (callback != null)
               {
                   callback(data, status);
               }
           }, true, helper.ConvertToDic("guid,price,sku,link,assetstyleguid,brandid,brandname,brandsortid,brandsortname", guid, price, sku, link, assetstyleguid, brandid, brandname, brandsortid, brandsortname));
        }

        /// <summary>
        /// Deletes one product record by its guid; the reply carries no payload.
        /// </summary>
        public static void DeleteGoodsDetails(string guid, Action<Empty, HTTPStatus> callback)
        {
            helper.Post<Empty>(helper.GetUrl("Api/DeleteGoodsDetails"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("guid", guid));
        }

        /// <summary>
        /// Sends two guids, the goods one and the asset style one.
        /// </summary>
        public static void BindingGoods(string goodsguid, string assetstyleguid, Action<Empty, HTTPStatus> callback)
        {
            helper.Post<Empty>(helper.GetUrl("Api/BindingGoods"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("goodsguid,assetstyleguid", goodsguid, assetstyleguid));
        }

        /// <summary>
        /// Sends only the asset style guid, not the goods guid that BindingGoods sends.
        /// </summary>
        public static void UnbindingGoods(string assetstyleguid, Action<Empty, HTTPStatus> callback)
        {
            helper.Post<Empty>(helper.GetUrl("Api/UnbindingGoods"), (data, status) =>
            {
                if (callback != null)
                {
                    callback(data, status);
                }
            }, true, helper.ConvertToDic("assetstyleguid", assetstyleguid));
        }
    }
}
