namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Stepped profile of two blocks (type 201): a first block OnceLength by OnceHeight and a
    /// second SecondLength by SecondHeight on it. Details order: [OnceLength, SecondLength,
    /// OnceHeight, SecondHeight].
    /// </summary>
    public class LoftingTemplet1 : LoftingRect
    {
        private float secondLength = 0.05f;
        private float secondHeight = 0.05f;

        public LoftingTemplet1()
        {
            Type = LowPolyType.TEMPLET1;
        }

        [UIRange(0.01f, 10f)]
        public float SecondLength { get => secondLength; set => secondLength = value; }
        [UIRange(0.01f, 10f)]
        public float SecondHeight { get => secondHeight; set => secondHeight = value; }
    }
}
