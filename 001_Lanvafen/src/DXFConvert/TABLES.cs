/*
 * Reads the TABLES section. Each TABLE is kept in both Sons and TABLEList, and collects its LAYER
 * objects in LAYERList. A TABLE is a SECTION that ends on ENDTAB. That ENDTAB pair is what it
 * returns, so TABLES reads one more pair to reach the next object.
 */
using System.Collections.Generic;

namespace DXFConvert
{
    /// <summary>
    /// 表段
    /// </summary>
    public class TABLES : SECTION
    {
        public List<TABLE> TABLEList { get; private set; }

        public TABLES()
        {
            TABLEList = new List<TABLE>();
        }

        public TABLES(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop)
        {
            TABLEList = new List<TABLE>();
        }

        protected override Loader.Property ReadSonClass(Loader.Property prop)
        {
            if (prop.Value == "TABLE")
            {
                var table = new TABLE(DXFData, prop);
                Sons.Add(table);
                TABLEList.Add(table);
                // The table stops on its ENDTAB; what follows ENDTAB is the next object.
                return table.ReadProperties() == null ? null : DXFData.Next();
            }
            return base.ReadSonClass(prop);
        }
    }

    /// <summary>
    /// 表（图层表、线型表……），读到ENDTAB为止
    /// </summary>
    public class TABLE : SECTION
    {
        public List<LAYER> LAYERList { get; private set; }

        public TABLE()
        {
            LAYERList = new List<LAYER>();
        }

        public TABLE(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop)
        {
            LAYERList = new List<LAYER>();
        }

        /// <summary>
        /// ENDTAB closes a table the way ENDSEC closes a section.
        /// </summary>
        protected override string EndName { get { return "ENDTAB"; } }

        /// <summary>
        /// Only an exact "LAYER" value is collected; other table entries, such as line types,
        /// become plain entities in Sons.
        /// </summary>
        protected override Loader.Property ReadSonClass(Loader.Property prop)
        {
            if (prop.Value == "LAYER")
            {
                var layer = new LAYER(DXFData, prop);
                Sons.Add(layer);
                LAYERList.Add(layer);
                return layer.ReadProperties();
            }
            return base.ReadSonClass(prop);
        }
    }

    /// <summary>
    /// 图层：C2名称，C62颜色号
    /// </summary>
    public class LAYER : Entity
    {
        public LAYER() { }
        public LAYER(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }
    }
}
