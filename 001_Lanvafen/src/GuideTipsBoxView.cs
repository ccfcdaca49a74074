/*
 * Shows and closes one guide tip box for this UI object according to guideTipsBoxDto.showType,
 * while GuideTipsBoxManager holds the open boxes by aliasName. Auto shows the box at Start, and
 * OnClick shows it when a left click lands on this object. Invok closes the open box when a click
 * misses both this object and that box, and disabling the object closes the box by alias.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideTipsBoxView : MonoBehaviour
{
    public GuideTipsBoxDto guideTipsBoxDto;
    void Start()
    {
        if (guideTipsBoxDto != null)
        {
            if(guideTipsBoxDto.showType == ShowType.Auto)
            {
                GuideTipsBoxManager.Display(this.transform,guideTipsBoxDto);
            }
        }
    }

    private void OnDisable() {
        if(guideTipsBoxDto != null && this.gameObject != null)
        {
            GuideTipsBoxManager.CloseByAliasName(guideTipsBoxDto.aliasName);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(this.transform,()=> {
                if(guideTipsBoxDto.showType == ShowType.OnClick)
                {
                    GuideTipsBoxManager.Display(this.transform,guideTipsBoxDto);
                }
            },()=> {
                if(guideTipsBoxDto.showType == ShowType.Invok)
                {
                    if(GuideTipsBoxManager.curGuideTipsView.ContainsKey(guideTipsBoxDto.aliasName))
                    {
                        // This second check passes only a miss callback, so a click inside the
                        // open box itself leaves it shown.
                        UIUtility.IsHitUI(GuideTipsBoxManager.curGuideTipsView[guideTipsBoxDto.aliasName].transform,null,()=> {
                            GuideTipsBoxManager.CloseByAliasName(guideTipsBoxDto.aliasName);
                        });
                    }
                }
            });
        }
    }
}
