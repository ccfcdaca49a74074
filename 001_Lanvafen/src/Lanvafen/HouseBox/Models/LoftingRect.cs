namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Rectangular profile OnceLength wide and OnceHeight high swept along the track (type 101).
    /// Details order: [OnceLength, OnceHeight].
    /// </summary>
    public class LoftingRect : LoftingBase
    {
        private float onceLength = 0.1f;

        public LoftingRect()
        {
            Type = LowPolyType.RECT;
        }

        [UIRange(0.01f, 10f)]
        public float OnceLength { get => onceLength; set => onceLength = value; }
    }
}
