namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Four-step profile (type 601). Details order: [OnceLength, SecondLength, ThirdLength,
    /// FourthLength, OnceHeight, SecondHeight, ThirdHeight, FourthHeight].
    /// </summary>
    public class LoftingTemplet5 : LoftingTemplet3
    {
        private float fourthLength = 0.02f;
        private float fourthHeight = 0.02f;

        public LoftingTemplet5()
        {
            Type = LowPolyType.TEMPLET5;
        }

        [UIRange(0.01f, 10f)]
        public float FourthLength { get => fourthLength; set => fourthLength = value; }
        [UIRange(0.01f, 10f)]
        public float FourthHeight { get => fourthHeight; set => fourthHeight = value; }

        public static new LoftingTemplet5 FromLowPoly(LowPoly poly)
        {
            if (poly == null) return null;
            if (poly is LoftingTemplet5 same) return same;
            var result = new LoftingTemplet5();
            result.CopyFrom(poly, v => result.OnceLength = v, v => result.SecondLength = v, v => result.ThirdLength = v, v => result.FourthLength = v,
                v => result.OnceHeight = v, v => result.SecondHeight = v, v => result.ThirdHeight = v, v => result.FourthHeight = v);
            return result;
        }
    }
}
