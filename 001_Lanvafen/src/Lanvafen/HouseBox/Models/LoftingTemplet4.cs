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
    }
}
