namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Three-step profile (type 401). Details order: [OnceLength, SecondLength, ThirdLength,
    /// OnceHeight, SecondHeight, ThirdHeight].
    /// </summary>
    public class LoftingTemplet3 : LoftingTemplet1
    {
        private float thirdLength = 0.03f;
        private float thirdHeight = 0.03f;

        public LoftingTemplet3()
        {
            Type = LowPolyType.TEMPLET3;
        }

        [UIRange(0.01f, 10f)]
        public float ThirdLength { get => thirdLength; set => thirdLength = value; }
        [UIRange(0.01f, 10f)]
        public float ThirdHeight { get => thirdHeight; set => thirdHeight = value; }
    }
}
