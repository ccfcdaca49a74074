/*
 * Extends ThirdLevel with a string Seletx and an int SecondId. Both are plain get/set properties,
 * and the class adds no other behaviour.
 */
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 三级带选中标志
/// </summary>
public class ThirdLevelDto : ThirdLevel
{
    private string seletx;
    private int secondId;


    public string Seletx
    {
        get
        {
            return seletx;
        }

        set
        {
            seletx = value;
        }
    }

    public int SecondId
    {
        get
        {
            return secondId;
        }

        set
        {
            secondId = value;
        }
    }
}
