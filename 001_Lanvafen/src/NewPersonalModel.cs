/*
 * Keeps the personal page's state as a singleton: a list of house plans and the size of the
 * temporary cache folder, which Init measures once. CacheSize walks the cache folder with the
 * recursive DirectorySize. DeleteCache empties a directory but leaves the directory itself in
 * place. UpdateAvatar and UpdateName pass refreshes on to the personal view's controller, but only
 * while that view is loaded.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NewPersonalModel : Singleton<NewPersonalModel>
{
    public List<HousePlanInfo> designList;
    //缓存空间大小
    public float cacheLength;
    protected override void Init()
    {
        designList = new List<HousePlanInfo>();
        CacheSize();
    }

    public void CacheSize() {
        DirectoryInfo di = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
        long len = DirectorySize(di);
        // DirectorySize returns a long, so dividing by 1048576 is integer division and drops the
        // fraction before Mathf.Round runs; for example, 3,500,000 bytes gives 3, not 3.34.
        cacheLength = Mathf.Round(len / 1048576);
    }

    /// <summary>
    /// 删除一个目录下所有内容
    /// </summary>
    /// <param name="path"></param>
    public void DeleteCache(string path)
    {
        DirectoryInfo di = new DirectoryInfo(path);
        // Only the direct children are listed; each subdirectory is deleted with its whole
        // contents by Delete(true), so the root directory is kept but ends up empty.
        FileSystemInfo[] fileInfos = di.GetFileSystemInfos();
        foreach (FileSystemInfo info in fileInfos)
        {
            if (info is DirectoryInfo)
            {
                DirectoryInfo subdir = new DirectoryInfo(info.FullName);
                subdir.Delete(true);
            }
            else
            {
                File.Delete(info.FullName);
            }
        }
    }

    /// <summary>
    /// 根据文件夹大小
    /// </summary>
    /// <param name="df"></param>
    /// <returns></returns>
    private long DirectorySize(DirectoryInfo df)
    {
        // Adds the lengths of the files in this folder, then recurses into every subdirectory, so
        // the result is the total byte size of the whole tree.
        long len = 0;
        FileInfo[] aryFi = df.GetFiles();
        foreach (FileInfo info in aryFi)
        {
            len = len + info.Length;
        }

        DirectoryInfo[] aryDi = df.GetDirectories();
        foreach (DirectoryInfo info in aryDi)
        {
            len += DirectorySize(info);
        }
        return len;
    }

    public void UpdateAvatar()
    {
        // Asking only when the view is loaded keeps GetController from being called for a view
        // that isn't open; if the controller isn't a NewPurePersonalController, the `as` cast
        // yields null.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewPurePersonalView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).UpdateAvatar();
        }
    }
    public void UpdateName()
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewPurePersonalView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).UpdateInfoName();
        }
    }
}
