/*
 * Handles the properties of an ENDBLK entity by saving each one until a code-0 BLOCK or ENDSEC
 * marker appears.
 */
namespace DXFConvert
{
    /// <summary>
    /// 对象名称
    /// 该类用于表示DXF文件中的ENDBLK实体，继承自Entity类。
    /// </summary>
    public class ENDBLK : Entity
    {
        public ENDBLK()
        {

        }

        public ENDBLK(Loader.ILoader dxfData, Loader.Property prop) : base(dxfData, prop)
        {

        }

        /// <summary>
        /// 读取属性
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        protected override bool ReadProperty(Loader.Property prop)
        {
            // Both markers return true before SaveProperty is reached, so neither is stored with
            // this entity.
            if (prop.Code == 0 && prop.Value == "BLOCK")
            {
                return true;
            }

            //段结束
            if (prop.Code == 0 && prop.Value == "ENDSEC")
            {
                return true;
            }

            // Any other property, including other code-0 values, is stored and yields false.
            SaveProperty(prop);

            return false;
        }


    }

}
