/*
 * Stores wiring state for a plan: flags and direction values, the switch ids linked to each lamp
 * id, per-model lists of world points, and segment records that hold a type and 2D start and end
 * points. The parameterless constructors create empty lists, so entries can be added right away.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;

namespace Lanvafen.MelvoVio.Models
{
    // 供电模型信息
    public class HydropowerConfig
    {
        public HydropowerConfig()
        {
            IsChangedWire = false;
            // These two start at -1 rather than the int default of 0, so a fresh config differs
            // from one where 0 was explicitly set.
            WireAndPipeDirection = -1;
            IsChangedLineAlignment = -1;
            LampIdSwithsId = new List<LampSwiths>();
            ModelVectors = new List<ModelWireVectors>();
            AllModelVectors = new List<WireIVector2>();
        }
        // 完成对灯光供电
        public bool IsChangedWire { get; set; }
        // 布线和管线方向
        public int WireAndPipeDirection { get; set; }
        // 改变线对齐方式
        public int IsChangedLineAlignment { get; set; }
        // 模型和关联的开关id
        public List<LampSwiths> LampIdSwithsId { get; set; }
        // 记录被点击的模型原始id和解析需要用到的世界坐标点位
        public List<ModelWireVectors> ModelVectors { get; set; }
        // 所有模型是否需要解析的点位信息
        public List<WireIVector2> AllModelVectors { get; set; }
    }

    // 灯的id和开关的id集合
    public class LampSwiths
    {
        public LampSwiths()
        {
            SwithsId = new List<string>();
        }
        public string LampId { get; set; }
        public List<string> SwithsId { get; set; }
    }
    public class  ModelWireVectors
    {
        public ModelWireVectors()
        {
            ModelVectors = new List<IVector3>();
        }
        /// <summary>
        /// This constructor stores the given list reference directly, so later changes to the
        /// caller's list show here. Passing null leaves ModelVectors null, unlike the parameterless
        /// constructor.
        /// </summary>
        public ModelWireVectors(string id,List<IVector3> vectors)
        {
            ModelId = id;
            ModelVectors = vectors;
        }
        // 模型id
        public string ModelId { get; set; }
        // 世界坐标信息
        public List<IVector3> ModelVectors { get; set; }
    }

    public class WireIVector2
    {
        /// <summary>
        /// Leaves ToModelType at 0 and both positions at their type's default value.
        /// </summary>
        public WireIVector2() { }
        public WireIVector2(int type,IVector2 start,IVector2 end)
        {
            ToModelType = type;
            StartPos = start;
            EndPos = end;
        }
        // 模型类型（0-地面，1-墙壁，2-天花板）
        public int ToModelType { get; set; }
        // 模型起点位置
        public IVector2 StartPos { get; set; }
        // 模型终点位置
        public IVector2 EndPos { get; set; }
    }
}
