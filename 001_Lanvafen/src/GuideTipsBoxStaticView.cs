/*
 * Shows its assigned Auto tip at start, positioned against this object through
 * GuideTipsBoxManager.Display.
 */
using UnityEngine;

public class GuideTipsBoxStaticView : MonoBehaviour
{
    public GuideTipsBoxDto guideTipsBoxDto;
    void Start()
    {
        if (guideTipsBoxDto != null && guideTipsBoxDto.showType == ShowType.Auto)
        {
            GuideTipsBoxManager.Display(transform,guideTipsBoxDto);
        }
    }
}
