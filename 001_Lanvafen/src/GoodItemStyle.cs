/*
 * Component holding an AssetStyle together with a selection GameObject.
 */
using Lanvafen.HouseBox.Models;
using UnityEngine;

public class GoodItemStyle : MonoBehaviour
{
    public AssetStyle goodsStyle;
    public GameObject selectObj;
}
