using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AnimationManager for an item with fittings (handles, leaves, ...): every animation on the
/// animated object and its parts plays together, and the end comes when the longest is over.
/// </summary>
public class MULAnimationManager : AnimationManager
{
    public MULAnimationManager(IAnimationbility target, animcalltype calltype, animmode mode)
        : base(target, calltype, mode)
    {
    }

    protected override List<Animation> Animations()
    {
        var list = new List<Animation>();
        GameObject ob = target == null ? null : target.animob;
        if (ob == null)
        {
            return list;
        }
        list.AddRange(ob.GetComponentsInChildren<Animation>());
        AddFittings(list);
        return list;
    }
}
