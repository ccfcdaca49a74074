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
    }
}
