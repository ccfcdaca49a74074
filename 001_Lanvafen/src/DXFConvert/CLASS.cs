/*
 * A CLASS record read from DXF data; both constructors defer entirely to Entity.
 */
namespace DXFConvert
{
    public class CLASS : Entity
    {
        public CLASS(){}
        public CLASS(Loader.ILoader dxfData, Loader.Property prop):base(dxfData, prop){}
    }
}
