/*
 * Holds the whole saved scene of one house plan: version markers, environment and sun settings,
 * navigation data, and geometry as vertices, walls, rooms and doorways. It also holds placed goods
 * and groups, lights, paving, area and wall-part records, and the wiring configuration. The class
 * creates none of these, so every list is null until a loader or caller assigns it. Entries refer
 * to each other by id strings such as Doorway.WallId and Goods.RoomId. Nothing here checks those
 * ids against Walls or Rooms, so the caller must keep them consistent.
 */
using Lanvafen.MelvoVio;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.HouseBox.Models;

namespace Lanvafen.MelvoVio.Models
{
    public class HousePlan
    {

        /// <summary>
        /// Id and the Flag and Version strings are stored as given; this class does not parse or
        /// compare versions.
        /// </summary>
        private string id;
        /// <summary>
        /// 版本标记
        /// </summary>
        private string flag;
        /// <summary>
        /// 数据版本
        /// </summary>
        private string version;
        /// <summary>
        /// 环境设置 需要时间，天气，Environment;
        /// </summary>
        private List<EnvironmentSetting> environmentsettings;
        /// <summary>
        /// 导航图 楼梯，幅面-楼层信息
        /// </summary>
        private List<Navway> navways;
        /// <summary>
        /// 模型素材替换历史
        /// </summary>
        private List<AssetChangeHistory> assethistories;
        /// <summary>
        ///面积计算集合  SurfaceArea
        /// </summary>
        private List<SurfaceArea> surfaceareas;
        /// <summary>
        /// 墙体分块信息
        /// </summary>
        private List<StructuralPart> structuralparts;
        /// <summary>
        /// 唯一太阳光 Sunlight
        /// </summary>
        private SunLight sunlight;
        /// <summary>
        /// 保存后置为false, 加载覆盖模式以及用户小程序保存格式版本号时才置为true
        /// </summary>
        private bool changed;
        /// <summary>
        /// 层高
        /// </summary>
        private float floorheight;
        /// <summary>
        /// 顶点
        /// </summary>
        private List<Vertex> vertexs;
        /// <summary>
        /// 墙列表 Wall
        /// </summary>
        private List<Wall> walls;
        /// <summary>
        /// 房间 所属ColorOnly组的物品会解除绑定，转移到此Room * Room
        /// </summary>
        private List<Room> rooms;
        /// <summary>
        /// 门窗洞 因为存有折线墙情况，模型位置发生变化
        /// </summary>
        private List<Doorway> doorways;
        /// <summary>
        /// 物品的组 DecorateItemsGroup
        /// </summary>
        private List<DecorateItemsGroup> groupslist;
        /// <summary>
        /// 装饰物品 DecorUps ，地面物品带有尺寸       该字段兼容旧版，增加后放弃
        /// </summary>
        private List<DecorAsset> decors;
        /// <summary>
        /// 无参组物品 * GoodsItem
        /// </summary>
        private List<Goods> decoratelist;
        /// <summary>
        /// 灯光 Lightings
        /// </summary>
        private List<Lighting> lights;
        /// <summary>
        /// 铺装面 PavingAreas
        /// </summary>
        private List<PavingArea> pavingareas;
        /// <summary>
        /// 布线和开关盒配置
        /// </summary>
        private HydropowerConfig hydropowerconfig;

        public string Id { get => id; set => id = value; }
        public string Flag { get => flag; set => flag = value; }
        public string Version { get => version; set => version = value; }
        public List<EnvironmentSetting> EnvironmentSettings { get => environmentsettings; set => environmentsettings = value; }
        public List<Navway> Navways { get => navways; set => navways = value; }
        /// <summary>
        /// AssetHistories and Changed are internal, so only code in this assembly can read or write
        /// them, unlike the public members around them.
        /// </summary>
        internal List<AssetChangeHistory> AssetHistories { get => assethistories; set => assethistories = value; }
        public List<SurfaceArea> SurfaceAreas { get => surfaceareas; set => surfaceareas = value; }
        public List<StructuralPart> StructuralParts { get => structuralparts; set => structuralparts = value; }
        public SunLight SunLight { get => sunlight; set => sunlight = value; }
        /// <summary>
        /// Changed defaults to false and has no logic of its own. The rule in its field comment
        /// holds only if the code that saves and loads plans sets it.
        /// </summary>
        internal bool Changed { get => changed; set => changed = value; }
        public float FloorHeight { get => floorheight; set => floorheight = value; }
        public List<Vertex> Vertexs { get => vertexs; set => vertexs = value; }
        public List<Wall> Walls { get => walls; set => walls = value; }
        public List<Room> Rooms { get => rooms; set => rooms = value; }
        public List<Doorway> Doorways { get => doorways; set => doorways = value; }
        public List<DecorateItemsGroup> GroupsList { get => groupslist; set => groupslist = value; }
        public List<DecorAsset> Decors { get => decors; set => decors = value; }
        public List<Goods> DecorateList { get => decoratelist; set => decoratelist = value; }
        public List<Lighting> Lights { get => lights; set => lights = value; }
        public List<PavingArea> PavingAreas { get => pavingareas; set => pavingareas = value; }
        /// <summary>
        /// HydropowerConfig is null until assigned. A config built with its own constructor starts
        /// with empty lists and -1 values rather than nulls.
        /// </summary>
        public HydropowerConfig HydropowerConfig { get => hydropowerconfig; set => hydropowerconfig = value; }
    }
}
