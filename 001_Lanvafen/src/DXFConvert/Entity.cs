using System.Collections.Generic;
using System.Globalization;

namespace DXFConvert
{
    /// <summary>
    /// 实体基类：保存读到的组码/值，直到下一个组码0
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// The entity's own code/value pairs, in file order.
        /// </summary>
        public List<Loader.Property> Properties { get; private set; }

        protected Loader.ILoader DXFData { get; private set; }

        /// <summary>
        /// The code-0 value that started this entity (LINE, SECTION, ...).
        /// </summary>
        public string Name { get; private set; }

        public Entity()
        {
            Properties = new List<Loader.Property>();
        }

        public Entity(Loader.ILoader dxfData, Loader.Property prop) : this()
        {
            DXFData = dxfData;
            Name = prop == null ? null : prop.Value;
        }

        /// <summary>
        /// Reads pairs until ReadProperty says the entity has ended, and returns the pair that ended
        /// it (the code-0 pair that starts whatever follows); null at the end of the data.
        /// </summary>
        public Loader.Property ReadProperties()
        {
            Loader.Property prop;
            while ((prop = DXFData.Next()) != null)
            {
                if (ReadProperty(prop))
                {
                    return prop;
                }
            }
            return null;
        }

        /// <summary>
        /// A code-0 pair starts the next entity; any other pair belongs to this one.
        /// </summary>
        protected virtual bool ReadProperty(Loader.Property prop)
        {
            if (prop.Code == 0)
            {
                return true;
            }
            SaveProperty(prop);
            return false;
        }

        public void SaveProperty(Loader.Property prop)
        {
            Properties.Add(prop);
        }

        /// <summary>
        /// The first value written under a code, or null.
        /// </summary>
        public string GetValue(int code)
        {
            foreach (var p in Properties)
            {
                if (p.Code == code)
                {
                    return p.Value;
                }
            }
            return null;
        }

        public double GetDouble(int code)
        {
            return ToDouble(GetValue(code));
        }

        /// <summary>
        /// A number as DXF writes it (invariant culture); 0 for a missing or unreadable value.
        /// </summary>
        public static double ToDouble(string value)
        {
            double result;
            return value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public int GetInt(int code)
        {
            return (int)GetDouble(code);
        }

        /// <summary>文字</summary>
        public string C1 { get { return GetValue(1); } }
        /// <summary>名称</summary>
        public string C2 { get { return GetValue(2); } }
        /// <summary>图层名</summary>
        public string C8 { get { return GetValue(8); } }
        /// <summary>起点/中心/插入点</summary>
        public double C10 { get { return GetDouble(10); } }
        public double C20 { get { return GetDouble(20); } }
        public double C30 { get { return GetDouble(30); } }
        /// <summary>终点</summary>
        public double C11 { get { return GetDouble(11); } }
        public double C21 { get { return GetDouble(21); } }
        public double C31 { get { return GetDouble(31); } }
        /// <summary>厚度</summary>
        public double C39 { get { return GetDouble(39); } }
        /// <summary>半径/文字高度</summary>
        public double C40 { get { return GetDouble(40); } }
        /// <summary>起始角度、终止角度</summary>
        public double C50 { get { return GetDouble(50); } }
        public double C51 { get { return GetDouble(51); } }
        /// <summary>颜色号</summary>
        public int C62 { get { return GetInt(62); } }
        /// <summary>子类标记</summary>
        public string C100 { get { return GetValue(100); } }
        /// <summary>拉伸方向</summary>
        public double C210 { get { return GetDouble(210); } }
        public double C220 { get { return GetDouble(220); } }
        public double C230 { get { return GetDouble(230); } }
    }
}
