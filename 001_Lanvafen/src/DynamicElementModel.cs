/*
 * Singleton with no state, only an empty public constructor.
 */
using UnityEngine;
/// <summary>
/// 动态元素model
/// </summary>
public class DynamicElementModel : Singleton<DynamicElementModel>
{
    public DynamicElementModel()
    {
    }
}
