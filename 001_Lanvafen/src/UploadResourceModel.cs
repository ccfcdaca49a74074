/*
 * Keeps every upload of the session in one list and runs each through a chain of server calls:
 * hash lookup, file upload when no asset comes back for the hash, asset registration, then status
 * polling. Items wait in queueWaitList while six uploads are active. Each finished upload or
 * failed lookup calls UploadNextResource, which starts the oldest waiting item. Every state change
 * is written onto the ResourceItem as progress, label and status code, then announced through
 * OnProgress with the item's index in ResourceItemList, which the view uses as a row index. Items
 * still being processed sit in waitGetStatusQueue until GetWaitGetListStatus runs again.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UploadResourceModel : Singleton<UploadResourceModel>
{
    /// <summary>
    /// Receives the item's index in ResourceItemList and the item after each change; the index is
    /// -1 if the item has been deleted.
    /// </summary>
    public Action<int, ResourceItem> OnProgress;

    //全部列表
    private List<ResourceItem> resourceItemList = new List<ResourceItem>() ;
    //当前正在上传的列表
    private List<ResourceItem> curUploadList = new List<ResourceItem>();
    //等候列表
    private List<ResourceItem> queueWaitList = new List<ResourceItem>();
    //等待检查状态队列
    private Queue<ResourceItem> waitGetStatusQueue = new Queue<ResourceItem>();

    // 全部列表
    public List<ResourceItem> ResourceItemList { get => resourceItemList; set => resourceItemList = value; }

    /// <summary>
    /// A new item starts at once while curUploadList holds at most five, so up to six run together;
    /// with six active, a seventh is queued. Either way it is appended to ResourceItemList,
    /// matching the row the view just appended.
    /// </summary>
    public void AddResourceItem(ResourceItem resourceItem)
    {
        if (curUploadList.Count <= 5)
        {
            ResourceItemList.Add(resourceItem);
            curUploadList.Add(resourceItem);
            UploadResource(ResourceItemList.IndexOf(resourceItem), resourceItem);
        }
        else
        {
            ResourceItemList.Add(resourceItem);
            queueWaitList.Add(resourceItem);
        }
    }
    /// <summary>
    /// 一共要上传的数量
    /// </summary>
    /// <returns></returns>
    public int GetResourceNum()
    {
        return ResourceItemList.Count;
    }

    /// <summary>
    /// Counts only items not yet past the upload step; finished, failed and deleted-while-queued
    /// items are excluded.
    /// </summary>
    public int GetUploadNum()
    {
        return curUploadList.Count + queueWaitList.Count;
    }
    /// <summary>
    /// 获取总数据的进度
    /// </summary>
    public float GetUploadTotalProgress()
    {
        // The result is bytes sent over the bytes of all active and waiting items. Example: active
        // 10 MB with 4 MB sent and 20 MB with none, plus 10 MB waiting, gives 4/40 = 0.1. With
        // nothing active or waiting it returns 1.
        int a = 0;
        int b = 0;
        for (int i = 0; i < curUploadList.Count; i++)
        {
            a += curUploadList[i].curUploadLength;
            b += curUploadList[i].length;
        }
        for (int i = 0; i < queueWaitList.Count; i++)
        {
            b += queueWaitList[i].length;
        }


        if (b == 0) return 1;
        return 1f*a/b;
    }
    /// <summary>
    /// 删除列表中item
    /// </summary>
    /// <param name="index"></param>
    public void DeleteResource(int index)
    {
        // index must be a valid position in ResourceItemList, or the indexer throws. A queued item
        // is dropped from the wait list so it never starts; an item already in curUploadList stays
        // there until its upload callback runs.
        if (queueWaitList.Contains(ResourceItemList[index]))
        {
            queueWaitList.Remove(ResourceItemList[index]);
        }
        ResourceItemList.RemoveAt(index);
    }

    /// <summary>
    /// Drains the queue of items still being processed and asks the server for each one's status.
    /// GetAssetStatus puts back any that are still pending, and the view calls this every two
    /// seconds.
    /// </summary>
    public void GetWaitGetListStatus()
    {
        while (true)
        {
            if (waitGetStatusQueue.Count == 0) break;
            ResourceItem resourceItem = waitGetStatusQueue.Dequeue();
            GetAssetStatus(resourceItem.guid, ResourceItemList.IndexOf(resourceItem), resourceItem);
        }
    }
    /// <summary>
    /// 结束当前上传并开始等候列表中的下一个
    /// </summary>
    /// <param name="resourceItem"></param>
    void UploadNextResource(ResourceItem resourceItem)
    {
        // The finished item is removed first. The oldest waiting item (index 0) is then started
        // and moved over; with an empty wait list only the removal happens.
        curUploadList.Remove(resourceItem);
        if (queueWaitList.Count > 0)
        {
            UploadResource(ResourceItemList.IndexOf(queueWaitList[0]), queueWaitList[0]);
            curUploadList.Add(queueWaitList[0]);
            queueWaitList.Remove(queueWaitList[0]);
        }

    }

    /// <summary>
    /// 上传
    /// </summary>
    private void UploadResource(int index, ResourceItem resourceItem)
    {
        // The file's MD5 is looked up first, and bytes are uploaded only when no asset file comes
        // back for that hash.
        string md5 = AssignMaterial.GetMd5(resourceItem.path);
        APIHelper.GetAssetFile(md5, (assetFile, getStatus) =>
        {
            if (getStatus == HTTPStatus.OK)
            {
                if (resourceItem == null)
                {
                    return;
                }
                if (assetFile == null)
                {
                    // The whole file is read into memory before the upload call.
                    byte[] bytes = System.IO.File.ReadAllBytes(resourceItem.path);
                    string fileName = Path.GetFileName(resourceItem.path);

                    resourceItem.uploadProgress = 0;
                    // Skipped when nothing is subscribed (the view only subscribes while enabled).
                    OnProgress?.Invoke(index, resourceItem);

                    APIHelper.ProgressAction((float upload, float download) =>
                    {
                        if (resourceItem == null)
                        {
                            return;
                        }
                        resourceItem.uploadProgress = upload;
                        // upload is a 0–1 fraction; 0.25 of an 8,000,000-byte item sets
                        // curUploadLength to 2,000,000, which GetUploadTotalProgress sums.
                        resourceItem.curUploadLength = Mathf.RoundToInt(upload * resourceItem.length);
                        OnProgress?.Invoke(ResourceItemList.IndexOf(resourceItem), resourceItem);
                    });

                    //如果是上传.obj文件的话就优先检测是否有 .mtl
                    byte[] datamtl = null;
                    // Contains matches ".obj" anywhere in the path. A .mtl with the same base name
                    // beside the file is sent along; otherwise null is passed.
                    if (resourceItem.path.Contains(".obj") && File.Exists(Path.ChangeExtension(resourceItem.path, ".mtl")))
                    {
                        datamtl = System.IO.File.ReadAllBytes(Path.ChangeExtension(resourceItem.path, ".mtl"));
                    }
                    APIHelper.UploadAssetFile(WebConfigHelper.Config.AssetPath,
              bytes, 0, fileName, string.Empty, datamtl, (result, uploadStatus) =>
              {

                  if (resourceItem == null)
                  {
                      return;
                  }

                  // The slot is freed as soon as the upload answers, success or not, so
                  // server-side processing does not hold up the queue.
                  UploadNextResource(resourceItem);

                  if (uploadStatus == HTTPStatus.OK && result != null)
                  {
                      // A progress of -1 tells the view to hide the bar, and status 3 disables the
                      // row's button until polling reports an end state.
                      resourceItem.uploadProgress = -1;
                      resourceItem.inHandle = "处理中...";
                      resourceItem.status = 3;

                      // The index is looked up again because rows may have been deleted since the
                      // upload started.
                      int curIndex = ResourceItemList.IndexOf(resourceItem);
                      AddAsset(result.Guid, curIndex, resourceItem);

                      if (OnProgress != null)
                      {
                          OnProgress(curIndex, resourceItem);
                      }
                      else
                      {
                          Debug.LogException(new Exception("OnProgress为空？"));
                      }
                  }
                  else
                  {
                      // Status -1 marks an upload failure. The item stays in ResourceItemList but
                      // has left curUploadList, so it no longer counts toward total progress.
                      resourceItem.uploadProgress = -1;
                      resourceItem.inHandle = "上传失败";
                      resourceItem.status = -1;

                      OnProgress?.Invoke(ResourceItemList.IndexOf(resourceItem), resourceItem);
                  }
              });
                }
                else
                {
                    // An asset already exists for this hash, so no bytes are sent and its Guid
                    // goes straight to registration.
                    UploadNextResource(resourceItem);

                    resourceItem.inHandle = "处理中...";
                    resourceItem.status = 3;

                    resourceItem.uploadProgress = -1;
                    // This branch uses the index captured when the upload started, not a fresh
                    // lookup.
                    OnProgress?.Invoke(index, resourceItem);

                    AddAsset(assetFile.Guid, index, resourceItem);
                }
            }
            else
            {
                // When the hash lookup fails, the item only gives up its slot; its fields stay
                // unchanged and nothing is announced.
                UploadNextResource(resourceItem);
            }
        });
    }

    /// <summary>
    /// Registers the file as an asset by guid. On success, polling starts for the new asset's Guid
    /// and MyGoodView is shown; on failure the item gets status -2.
    /// </summary>
    private void AddAsset(string guid, int index, ResourceItem resourceItem)
    {
        APIHelper.AddAsset(string.Empty, 0, string.Empty, 1, string.Empty,
                Vector3.zero.ToString(), Vector3.zero.ToString(), guid, 0, 0, string.Empty, 0, (result, addStatus) =>
                {

                    if (resourceItem == null)
                    {
                        return;
                    }

                    if (addStatus == HTTPStatus.OK)
                    {
                        // The index is looked up afresh here, while the failure branch below
                        // reuses the one passed in.
                        GetAssetStatus(result.Guid, ResourceItemList.IndexOf(resourceItem), resourceItem);
                        Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView, null, true);
                    }
                    else
                    {
                        resourceItem.inHandle = "添加失败";
                        resourceItem.status = -2;
                        OnProgress?.Invoke(index, resourceItem);
                    }

                });
    }
    /// <summary>
    /// 从云端服务器获取上传信息状态
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="index"></param>
    /// <param name="resourceItem"></param>
    private void GetAssetStatus(string guid, int index, ResourceItem resourceItem)
    {
        // Maps the server's processing status onto the item. -1 means finished: status 5, and the
        // goods view's buttons are refreshed. 0 and 1 are pending and queued for another poll. 2
        // is failure, with the server's tips kept for the tooltip. Any other value, or a non-OK
        // reply, ends polling for the item.
        APIHelper.GetAssetStatus(guid, (assetProcessingStatus, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (resourceItem == null)
                {
                    return;
                }
                // Storing the guid lets GetWaitGetListStatus poll the same asset again.
                resourceItem.guid = guid;
                switch (assetProcessingStatus.Status)
                {
                    case -1:
                        resourceItem.inHandle = "正常";
                        resourceItem.status = 5;
                        ((Singleton<UIManager>.Instance.GetController(UIType.MyGoodView) as GoodsController).View as MyGoodView).UpdateBtn();
                        break;
                    case 0:
                        // Status 0 keeps the current label and only schedules another check.
                        waitGetStatusQueue.Enqueue(resourceItem);
                        break;
                    case 1:
                        resourceItem.inHandle = "队列等待";
                        resourceItem.status = 4;
                        waitGetStatusQueue.Enqueue(resourceItem);
                        break;
                    case 2:
                        resourceItem.inHandle = "处理失败";
                        resourceItem.status = -3;
                        resourceItem.tips = assetProcessingStatus.Tips;
                        break;
                }

                OnProgress?.Invoke(index, resourceItem);
            }

        });
    }
}
