/*
 * Singleton holding goods items keyed by integer index.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class ReplaceGoodsModel : Singleton<ReplaceGoodsModel>
{
    public Dictionary<int, GoodsItem> goodsItemDict = new Dictionary<int, GoodsItem>();
}
