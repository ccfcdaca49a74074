/*
 * Shared singleton state: the last light states for the house layout and the currently selected
 * icon items.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

public class DynamicShowModel : Singleton<DynamicShowModel>
{
    //当前灯光列表，记录户型中各个灯光最后的状态
    public List<Lighting> lightList;
    // 获取当前选中的item列表
    public List<DynamicItem> curSelectItemList = new List<DynamicItem>();
}
