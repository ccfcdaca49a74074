/*
 * Lets the user pick a local image through a file dialog and delivers it as a Texture2D through
 * the shared callback. SelectFilePic copies the file into the temporary cache, loads it in a
 * coroutine, crops it to the given size and calls back at once. SelectFile copies and loads the
 * same way but opens the crop tool at 512 by 512 and calls back from its OnCompleted. Delivered
 * textures are recorded in picList or texList so Destroy can destroy them all together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.Networking;

/// <summary>
/// Manager all texture and picture.
/// </summary>
public class GetLocalPic
{
    public Action<Texture2D> callback;
    /// <summary>
    /// Textures delivered by SelectFile through the crop tool; picList holds those from
    /// SelectFilePic.
    /// </summary>
    List<Texture2D> texList;
    List<Texture2D> picList;
    public GetLocalPic()
    {
        texList = new List<Texture2D>();
        picList = new List<Texture2D>();
    }

    public void Destroy()
    {
        for (int i = 0; i < texList.Count; i++)
        {
            UnityEngine.Object.Destroy(texList[i]);
        }
        for (int i = 0; i < picList.Count; i++)
        {
            UnityEngine.Object.Destroy(picList[i]);
        }
    }

    public void SelectFilePic(int wid,int hei)
    {
        // The crop-tool flag is set on the file browser controller before the dialog opens; an
        // empty or null path stops here.
        var uiController = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        uiController.isCropTool = true;
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if(!string.IsNullOrEmpty(path))
        {
            TakePhotoFinishedPic(path,wid,hei);
        }
    }

    private void TakePhotoFinishedPic(string path,int wid,int hei)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        // The temporary name is cache path + current ticks + original extension, e.g. ticks 1234
        // and "a.png" give "<cache>1234.png".
        string destandPath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));
        File.Copy(path, destandPath, true);
        FileInfo fileInfo = new FileInfo(destandPath);
        // The copy is made writable so the later File.Delete can remove it.
        fileInfo.IsReadOnly = false;

        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexturePic(destandPath, wid, hei));
    }

    IEnumerator LoadTexturePic(string path,int wid,int hei)
    {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }

        // On a load error the coroutine ends without calling back.
        if (www.error != null)
        {
            yield break;
        }

        // Cropped to wid by hei, then passed through SetPixel with the same size; only a non-null
        // result is recorded and delivered, and only then is its temporary file deleted.
        Texture2D tex =  TextureHelper.CropTextureBilinear(www.texture, wid, hei);

        tex = TextureHelper.SetPixel(tex,wid,hei);

        if (tex != null)
        {
            if (!picList.Contains(tex))
            {
                picList.Add(tex);
            }
            if (callback != null)
            {
                callback(tex);
            }
            File.Delete(path);
        }
    }

    public void SelectFile()
    {
        var uiController = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        uiController.isCropTool = true;
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        Debug.Log(path);
        if (!string.IsNullOrEmpty(path))
        {
            TakePhotoFinished(path);
        }
    }

    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        string destandPath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));
        File.Copy(path, destandPath,true);
        FileInfo fileInfo = new FileInfo(destandPath);
        fileInfo.IsReadOnly = false;
        Debug.Log(path);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(destandPath));
    }

    IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }

        if (www.error != null)
        {
            yield break;
        }

        // The crop tool receives the loaded texture, true and a 512 by 512 size as its arguments.
        Singleton<UIManager>.Instance.ShowUI(UIType.CropToolView, null, new object[] { www.texture, true, new Vector2(512, 512) });
        var cropToolC = Singleton<UIManager>.Instance.GetController(UIType.CropToolView) as CropToolController;
        // OnCompleted is assigned, not added to, so only the latest load's handler runs; it
        // records and delivers the texture and deletes that load's temporary file.
        cropToolC.OnCompleted = tex =>
        {
            if (!texList.Contains(tex))
            {
                texList.Add(tex);
            }
            if (callback != null)
            {
                callback(tex);
            }
            File.Delete(path);
        };
    }
}
