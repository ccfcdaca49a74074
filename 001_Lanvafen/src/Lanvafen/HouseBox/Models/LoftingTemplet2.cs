namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Two-block profile of the second template (type 301), same sizes as template 1 but the
    /// second block stands at the far side. Details order: [OnceLength, SecondLength, OnceHeight,
    /// SecondHeight].
    /// </summary>
    public class LoftingTemplet2 : LoftingTemplet1
    {
        public LoftingTemplet2()
        {
            Type = LowPolyType.TEMPLET2;
        }

        public static new LoftingTemplet2 FromLowPoly(LowPoly poly)
        {
            if (poly == null) return null;
            if (poly is LoftingTemplet2 same) return same;
            var result = new LoftingTemplet2();
            result.CopyFrom(poly, v => result.OnceLength = v, v => result.SecondLength = v,
                v => result.OnceHeight = v, v => result.SecondHeight = v);
            return result;
        }
    }
}
