namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Three-block profile of the fourth template (type 501), sized like template 3. Details
    /// order: [OnceLength, SecondLength, ThirdLength, OnceHeight, SecondHeight, ThirdHeight].
    /// </summary>
    public class LoftingTemplet4 : LoftingTemplet3
    {
        public LoftingTemplet4()
        {
            Type = LowPolyType.TEMPLET4;
        }

        public static new LoftingTemplet4 FromLowPoly(LowPoly poly)
        {
            if (poly == null) return null;
            if (poly is LoftingTemplet4 same) return same;
            var result = new LoftingTemplet4();
            result.CopyFrom(poly, v => result.OnceLength = v, v => result.SecondLength = v, v => result.ThirdLength = v,
                v => result.OnceHeight = v, v => result.SecondHeight = v, v => result.ThirdHeight = v);
            return result;
        }
    }
}
