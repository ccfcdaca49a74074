/*
 * Controls the tag window on the top layer. PassValue expects an int tag type in args[0], stores
 * it on the view, asks TagManager for that type's tags and passes them to the view when they
 * arrive. An optional Action in args[1] runs when the close button is clicked, just before the
 * window is destroyed.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 新设计标签
/// </summary>
public class NewTagController : UIController
{
    private NewTagView newTagView;

    public NewTagController() : base(UIType.NewTagView, UILayer.Top, UIDepth.Forward)
    {
    }


    public override void PassValue(object[] args)
    {
        // An empty args array leaves the window unfilled; because view is cast here, the view must
        // already exist.
        if (args.Length > 0)
        {
           
            (view as NewTagView).type = (int)args[0];

            Singleton<TagManager>.Instance.GetTags((int)args[0], (List<TagItem> tags) => {
                FillContent(tags);
                Debug.Log(tags.Count+"数量数量数量");
            });
            // The close action is set only when there are exactly two arguments.
            if (args.Length == 2)
            {
                (view as NewTagView).closeAction = (Action)args[1];
            }
        }
    }

    protected override void SetView()
    {
        newTagView = view as NewTagView;

        newTagView.close.AddClickListener(CloseBtnClick);
    }
    
    void CloseBtnClick(GameObject obj)
    {
        newTagView.closeAction?.Invoke();
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewTagView, null);
        
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {

            base.DestroyView(callback);
        }
    }

    void FillContent(List<TagItem> tags)
    {

        newTagView.FillContent( tags);
    }
}
