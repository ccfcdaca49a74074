/*
 * Stores the goods ID on a grid row so GoodsView can map rows to IDs.
 */
using UnityEngine;

public class SingleGoods : MonoBehaviour
{
    private int id;

    public int ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
}
