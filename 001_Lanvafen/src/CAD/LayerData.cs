/*
 * Holds the entities of one layer, taken from a parsed DXF structure. For each of nine entity
 * kinds, Load keeps only the entries whose C8 value equals the layer name and stores them as a new
 * list in the matching property. The properties are null until Load runs, and each later call
 * replaces all nine lists.
 */
using DXFConvert;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CAD
{
    /// <summary>
    /// 图层数据
    /// </summary>
    public class LayerData
    {
        /// <summary>
        /// 筛选dxf数据中指定图层名称的数据
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="dxf">dxf数据</param>
        public void Load(string layerName, DXFStructure dxf)
        {
            // The == comparison is an ordinal, case-sensitive string match, so "Wall" does not
            // select entities on "WALL". Entities on other layers are skipped, and an empty list
            // is stored when nothing matches.
            LINEList = dxf.ENTITIES.LINEList.Where(x => x.C8 == layerName).ToList();
            LWPOLYLINEList = dxf.ENTITIES.LWPOLYLINEList.Where(x => x.C8 == layerName).ToList();
            TEXTList = dxf.ENTITIES.TEXTList.Where(x => x.C8 == layerName).ToList();
            CIRCLEList = dxf.ENTITIES.CIRCLEList.Where(x => x.C8 == layerName).ToList();
            ARCList = dxf.ENTITIES.ARCList.Where(x => x.C8 == layerName).ToList();
            INSERTList = dxf.ENTITIES.INSERTList.Where(x => x.C8 == layerName).ToList();
            ELLIPSEList = dxf.ENTITIES.ELLIPSEList.Where(x => x.C8 == layerName).ToList();
            MTEXTList = dxf.ENTITIES.MTEXTList.Where(x => x.C8 == layerName).ToList();
            DIMENSIONList = dxf.ENTITIES.DIMENSIONList.Where(x => x.C8 == layerName).ToList();
        }
        /// <summary>
        /// 线
        /// </summary>
        public List<LINE> LINEList { get; private set; }
        /// <summary>
        /// 多段线
        /// </summary>
        public List<LWPOLYLINE> LWPOLYLINEList { get; private set; }
        /// <summary>
        /// 多行文字
        /// </summary>
        public List<MTEXT> MTEXTList { get; private set; }
        /// <summary>
        /// 单行文字
        /// </summary>
        public List<TEXT> TEXTList { get; private set; }
        /// <summary>
        /// 圆
        /// </summary>
        public List<CIRCLE> CIRCLEList { get; private set; }
        /// <summary>
        /// 圆弧
        /// </summary>
        public List<ARC> ARCList { get; private set; }
        /// <summary>
        /// 块
        /// </summary>
        public List<INSERT> INSERTList { get; private set; }
        /// <summary>
        /// 椭圆
        /// </summary>
        public List<ELLIPSE> ELLIPSEList { get; private set; }
        /// <summary>
        /// 标注
        /// </summary>
        public List<DIMENSION> DIMENSIONList { get; private set; }
    }
}
