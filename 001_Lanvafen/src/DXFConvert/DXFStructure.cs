namespace DXFConvert
{
    /// <summary>
    /// DXF文件结构：HEADER、CLASSES、TABLES、BLOCKS、ENTITIES、OBJECTS各段
    /// </summary>
    public class DXFStructure
    {
        private readonly Loader.ILoader dxfData;

        public TABLES TABLES { get; private set; }
        public ENTITIES ENTITIES { get; private set; }

        public DXFStructure(Loader.ILoader dxfData)
        {
            this.dxfData = dxfData;
            // A file without some section still reads as empty lists.
            TABLES = new TABLES();
            ENTITIES = new ENTITIES();
        }

        /// <summary>
        /// Reads the sections in file order until EOF or the end of the data. A malformed pair
        /// fails the way DiskFile.Next does.
        /// </summary>
        public void Load()
        {
            Loader.Property prop;
            while ((prop = dxfData.Next()) != null)
            {
                if (prop.Code != 0) { continue; }
                if (prop.Value == "EOF") { break; }
                if (prop.Value != "SECTION") { continue; }

                Loader.Property name = dxfData.Next();
                if (name == null) { break; }
                SECTION section;
                switch (name.Value)
                {
                    case "CLASSES": section = new CLASSES(dxfData, prop); break;
                    case "TABLES": section = TABLES = new TABLES(dxfData, prop); break;
                    case "BLOCKS": section = new BLOCKS(dxfData, prop); break;
                    case "ENTITIES": section = ENTITIES = new ENTITIES(dxfData, prop); break;
                    // HEADER, OBJECTS and others are read past; nothing reads them.
                    default: section = new SECTION(dxfData, prop); break;
                }
                section.SaveProperty(name);
                section.ReadProperties();
            }
        }
    }

    /// <summary>
    /// 块段：BLOCK、块内实体、ENDBLK
    /// </summary>
    public class BLOCKS : SECTION
    {
        public BLOCKS() { }
        public BLOCKS(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop) { }

        protected override Loader.Property ReadSonClass(Loader.Property prop)
        {
            if (prop.Value == "ENDBLK")
            {
                var end = new ENDBLK(DXFData, prop);
                Sons.Add(end);
                return end.ReadProperties();
            }
            return base.ReadSonClass(prop);
        }
    }
}
