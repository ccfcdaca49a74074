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
    }
}
