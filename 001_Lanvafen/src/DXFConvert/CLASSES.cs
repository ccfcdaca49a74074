/*
 * Reads a CLASSES section: each child whose value is CLASS becomes a CLASS object kept in Sons,
 * while other children and all properties are handled by SECTION.
 */
namespace DXFConvert
{
    /// <summary>
    /// 对象名称
    /// </summary>
    public class CLASSES:SECTION
    {
        public CLASSES()
        {

        }

        public CLASSES(Loader.ILoader dxfData, Loader.Property prop):base(dxfData, prop)
        {

        }

        protected override Loader.Property ReadSonClass(Loader.Property prop)
        {
            switch (prop.Value)
            {
                case ("CLASS"):
                    var scalePoints = new CLASS(DXFData, prop);
                    Sons.Add(scalePoints);
                    // The child reads its own properties, and the property it returns is passed
                    // back unchanged to this method's caller.
                    Loader.Property ret = scalePoints.ReadProperties();
                    return ret;
                default:
                    return base.ReadSonClass(prop);
            }
        }

        protected override bool ReadProperty(Loader.Property prop)
        {
            return base.ReadProperty(prop);
        }
    }

}
