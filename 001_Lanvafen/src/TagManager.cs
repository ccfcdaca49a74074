/*
 * Caches tags per type number and fetches a type from APIHelper the first time it is requested.
 * Add, delete and rename calls go to the server, and on success the cached lists are changed the
 * same way. While one fetch is running, later requests for uncached tags are queued on a shared
 * multicast delegate. All of them are answered when the fetch succeeds. ClearData drops every
 * cached list, so later requests fetch again.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using System;
public class TagManager : Singleton<TagManager>
{
    /// <summary>
    /// The key is the tag type and the value is the cached list, which the callbacks receive
    /// directly.
    /// </summary>
    public Dictionary<int, List<TagItem>> tagsDict;
    /// <summary>
    /// Holds the callbacks waiting on the running fetch. It is emptied after they are invoked.
    /// </summary>
    private Action<List<TagItem>> actions;

    /// <summary>
    /// True from the start of a fetch until its response arrives. A second call in that window only
    /// queues its callback.
    /// </summary>
    private bool isGetTagsing;

    protected override void Init()
    {
        tagsDict = new Dictionary<int, List<TagItem>>();
    }

    public void ClearData()
    {
        tagsDict = new Dictionary<int, List<TagItem>>();
    }
    public void GetTags(int type, Action<List<TagItem>> action)
    {
        List<TagItem> tagList = null;
        // A cached type answers synchronously, before GetTags returns.
        if (tagsDict.ContainsKey(type))
        {
            tagList = tagsDict[type];
            action(tagList);
        }
        else
        {
            // The callback is queued before the in-flight check so that the running fetch answers
            // it as well.
            actions += action;
            if (isGetTagsing)
                return;
            isGetTagsing = true;
            APIHelper.GetTags(type, (List<TagItem> list, HTTPStatus status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    tagList = list;
                    // The type may already have been added, e.g. by AddTag while the fetch was
                    // running; its tags are kept alongside the fetched ones.
                    List<TagItem> added;
                    if (tagsDict.TryGetValue(type, out added))
                        foreach (var item in added)
                            if (!list.Exists(t => t.Id == item.Id))
                                list.Add(item);
                    // Tags already cached for the type are merged by Id. For example, fetched ids
                    // 1 and 2 plus cached ids 2 and 5 give 1, 2 and 5.
                    tagsDict[type] = list;
                    actions(tagList);
                    while (actions != null)
                    {
                        // Subtracting the delegate from itself removes its whole invocation list.
                        // The loop repeats until the field is null.
                        actions -= actions;
                    }
                    isGetTagsing = false;
                    Debug.Log("获取数据成功");
                }
                else
                {
                    // On failure only the flag is reset. Queued callbacks stay and are answered by
                    // the next successful fetch.
                    isGetTagsing = false;
                }
            });
        }
    }

    public TagItem AddTag(int type, string name, Action<TagItem> action)
    {
        TagItem tagItem = null;
        APIHelper.DoWaiting();
        APIHelper.AddTag(name, type, (TagItem item, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // Creates the list for a type not yet cached, which is the list a running GetTags
                // merges in.
                if (!tagsDict.ContainsKey(type))
                {
                    List<TagItem> newList = new List<TagItem>();
                    tagsDict.Add(type, newList);
                }
                tagItem = item;
                tagItem.Name = name;
                tagItem.Id = item.Id;
                tagsDict[type].Add(item);
                action(item);
            }
            Debug.Log("增加完标签" + item.Id + " " + item.Name);
        });
        return tagItem;
    }

    public void DeleteTag(int id, Action<HTTPStatus> action)
    {
        Debug.Log("删除id:" + id);
        APIHelper.DoWaiting();
        APIHelper.DeleteTag(id, (Empty empty, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // Removes the first tag with this id from each type's list. The loop breaks right
                // after Remove, so the index shift does no harm.
                foreach (var value in tagsDict.Values)
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        if (id == value[i].Id)
                        {
                            value.Remove(value[i]);
                            break;
                        }
                    }
                }
            }
            // Called for every status, unlike ModifyTag's callback, which runs only on OK.
            action(status);
        });
    }

    public void ModifyTag(int id, string name, Action<HTTPStatus> action)
    {
        APIHelper.ModifyTag(id, name, (Empty empty, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                foreach (var value in tagsDict.Values)
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        if (id == value[i].Id)
                        {
                            // The name is changed in place on the cached object, so lists already
                            // handed out see the new name.
                            value[i].Name = name;
                            break;
                        }
                    }
                }
                action(status);
            }

        });
    }

    /// <summary>
    /// Returns an empty string when the type is not cached or no tag in it has the id.
    /// </summary>
    public string LookUpTag(int type, int id)
    {
        if (tagsDict.ContainsKey(type))
        {
            foreach (var item in tagsDict[type])
            {
                if (item.Id == id)
                {
                    return item.Name;
                }
            }
        }
        return string.Empty;
    }
}
