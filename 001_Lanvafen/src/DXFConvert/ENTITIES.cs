/*
 * Sorts the objects of the ENTITIES section by kind. SECTION.ReadProperty hands each code-0 pair
 * to ReadSonClass, which picks the entity class from the pair's value, adds the new entity to Sons
 * and to its own typed list, and lets it read its pairs. The entity stops at the next code-0 pair
 * and returns it, so the section's loop takes that pair as the next object or as ENDSEC. Any other
 * kind falls back to a plain Entity kept only in Sons. LWPOLYLINE also turns its 10/20 pairs into
 * a vertex list as it reads them.
 */
using System.Collections.Generic;

namespace DXFConvert
{
    /// <summary>
    /// 实体段：各类实体分别放入各自的列表
    /// </summary>
    public class ENTITIES : SECTION
    {
        /// <summary>
        /// Each entity sits in one typed list and also in Sons, so Sons keeps the file order across
        /// all kinds.
        /// </summary>
        public List<LINE> LINEList { get; private set; }
        public List<LWPOLYLINE> LWPOLYLINEList { get; private set; }
        public List<TEXT> TEXTList { get; private set; }
        public List<MTEXT> MTEXTList { get; private set; }
        public List<CIRCLE> CIRCLEList { get; private set; }
        public List<ARC> ARCList { get; private set; }
        public List<INSERT> INSERTList { get; private set; }
        public List<ELLIPSE> ELLIPSEList { get; private set; }
        public List<DIMENSION> DIMENSIONList { get; private set; }

        /// <summary>
        /// Both constructors make the lists, so the empty ENTITIES that DXFStructure sets up before
        /// loading still gives empty lists rather than null.
        /// </summary>
        public ENTITIES() { CreateLists(); }

        public ENTITIES(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { CreateLists(); }

        private void CreateLists()
        {
            LINEList = new List<LINE>();
            LWPOLYLINEList = new List<LWPOLYLINE>();
            TEXTList = new List<TEXT>();
            MTEXTList = new List<MTEXT>();
            CIRCLEList = new List<CIRCLE>();
            ARCList = new List<ARC>();
            INSERTList = new List<INSERT>();
            ELLIPSEList = new List<ELLIPSE>();
            DIMENSIONList = new List<DIMENSION>();
        }

        /// <summary>
        /// The match is exact and case-sensitive on the code-0 value. The return is the pair that
        /// ended the entity, or null at the end of the data.
        /// </summary>
        protected override Loader.Property ReadSonClass(Loader.Property prop)
        {
            switch (prop.Value)
            {
                case "LINE": return Read(new LINE(DXFData, prop), LINEList);
                case "LWPOLYLINE": return Read(new LWPOLYLINE(DXFData, prop), LWPOLYLINEList);
                case "TEXT": return Read(new TEXT(DXFData, prop), TEXTList);
                case "MTEXT": return Read(new MTEXT(DXFData, prop), MTEXTList);
                case "CIRCLE": return Read(new CIRCLE(DXFData, prop), CIRCLEList);
                case "ARC": return Read(new ARC(DXFData, prop), ARCList);
                case "INSERT": return Read(new INSERT(DXFData, prop), INSERTList);
                case "ELLIPSE": return Read(new ELLIPSE(DXFData, prop), ELLIPSEList);
                case "DIMENSION": return Read(new DIMENSION(DXFData, prop), DIMENSIONList);
                default: return base.ReadSonClass(prop);
            }
        }

        /// <summary>
        /// The entity goes into both lists before it reads, so it is kept even when the data ends
        /// inside it.
        /// </summary>
        private Loader.Property Read<T>(T entity, List<T> list) where T : Entity
        {
            Sons.Add(entity);
            list.Add(entity);
            return entity.ReadProperties();
        }
    }

    /// <summary>直线</summary>
    public class LINE : Entity
    {
        public LINE() { }
        public LINE(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>圆弧</summary>
    public class ARC : Entity
    {
        public ARC() { }
        public ARC(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>圆</summary>
    public class CIRCLE : Entity
    {
        public CIRCLE() { }
        public CIRCLE(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>单行文字</summary>
    public class TEXT : Entity
    {
        public TEXT() { }
        public TEXT(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>多行文字</summary>
    public class MTEXT : Entity
    {
        public MTEXT() { }
        public MTEXT(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>标注</summary>
    public class DIMENSION : Entity
    {
        public DIMENSION() { }
        public DIMENSION(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>椭圆</summary>
    public class ELLIPSE : Entity
    {
        public ELLIPSE() { }
        public ELLIPSE(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>块引用</summary>
    public class INSERT : Entity
    {
        public INSERT() { }
        public INSERT(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }

    /// <summary>
    /// 二维点
    /// </summary>
    public class Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// 轻量多段线：每个顶点一对10/20
    /// </summary>
    public class LWPOLYLINE : Entity
    {
        /// <summary>
        /// One point per vertex, in file order.
        /// </summary>
        public List<Point2D> P2D { get; private set; }

        public LWPOLYLINE() { P2D = new List<Point2D>(); }
        public LWPOLYLINE(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { P2D = new List<Point2D>(); }

        /// <summary>
        /// For the pairs 10 "1", 20 "2", 10 "3", 20 "4", this builds the points (1,2) and (3,4). A
        /// 20 that comes before any 10 makes no point. Every pair still goes to the base method, so
        /// it is saved, GetValue(10) gives the first vertex's X, and a code 0 still ends the
        /// polyline.
        /// </summary>
        protected override bool ReadProperty(Loader.Property prop)
        {
            if (prop.Code == 10)
            {
                // Y stays 0 until this vertex's 20 pair arrives; an unreadable value becomes 0.
                P2D.Add(new Point2D { X = ToDouble(prop.Value) });
            }
            else if (prop.Code == 20 && P2D.Count > 0)
            {
                P2D[P2D.Count - 1].Y = ToDouble(prop.Value);
            }
            return base.ReadProperty(prop);
        }
    }
}
