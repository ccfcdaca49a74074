using System.Collections.Generic;

namespace DXFConvert
{
    /// <summary>
    /// 段：读到ENDSEC为止，其中的组码0各成一个子对象
    /// </summary>
    public class SECTION : Entity
    {
        public List<Entity> Sons { get; private set; }

        public SECTION()
        {
            Sons = new List<Entity>();
        }

        public SECTION(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop)
        {
            Sons = new List<Entity>();
        }

        /// <summary>
        /// The marker that closes this container.
        /// </summary>
        protected virtual string EndName { get { return "ENDSEC"; } }

        /// <summary>
        /// An object this section doesn't know is kept as a plain entity; returns the pair that
        /// follows it.
        /// </summary>
        protected virtual Loader.Property ReadSonClass(Loader.Property prop)
        {
            var son = new Entity(DXFData, prop);
            Sons.Add(son);
            return son.ReadProperties();
        }

        protected override bool ReadProperty(Loader.Property prop)
        {
            while (prop != null && prop.Code == 0)
            {
                if (prop.Value == EndName)
                {
                    return true;
                }
                prop = ReadSonClass(prop);
            }
            // The data ended inside the section.
            if (prop == null)
            {
                return true;
            }
            SaveProperty(prop);
            return false;
        }
    }
}
