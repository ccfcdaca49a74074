/*
 * Pairs a GoodsDetail with an integer Exis that starts at 1. Both are plain get/set properties
 * with no checks.
 */
using Lanvafen.MelvoVio.Models;

public class SupGoodsDetail
{
    private GoodsDetail goodsDetail;
    private int exis = 1;

    public GoodsDetail GoodsDetail
    {
        get
        {
            return goodsDetail;
        }

        set
        {
            goodsDetail = value;
        }
    }

    public int Exis
    {
        get
        {
            return exis;
        }

        set
        {
            exis = value;
        }
    }
}
