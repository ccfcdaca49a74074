/*
 * On start, asks the update API whether a newer build exists for this platform and version. On
 * success, the package is cached under the temporary cache path, named by the MD5 of its file name
 * plus its extension, and downloaded only if that file is missing. The user is then prompted: a
 * forced update hides the close button and offers only a restart, while an optional one also
 * allows putting it off. Restarting hands zip packages to the AutoUpdate helper and opens any
 * other file, records the version and quits. On any failure, the component destroys itself.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CheckForUpdate : MonoBehaviour{

    void Start() {
        APIHelper.CheckForUpdates(ConfigHelper.Platform, ConfigHelper.Version, 0, SystemInfo.operatingSystem, delegate(UpgradeNote result, HTTPStatus status)
        {
            if (status == HTTPStatus.Success) {
                // Hashing the file name gives a stable cache path, so a later start reuses an
                // earlier download instead of fetching it again.
                string path = MJPath.TemporaryCacheFilePath + Md5Hash.GetMd5Hash(IOHandle.GetFileName(result.Address)) + IOHandle.GetExtension(result.Address);
                if (IOHandle.Exists(path)) {
                    UpdateCheck(path, result.Version, result.Force);
                    return;
                }
                StartCoroutine(DownLoad(result.Address, path, result.Version, result.Force));
            }
            else {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);
            }
        });
    }

    IEnumerator DownLoad(string url, string filePath, string version, bool force) {
        var www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Destroy(this);
        }
        else {
            IOHandle.Save(www.bytes, filePath);
            UpdateCheck(filePath, version, force);
        }
    }

    void UpdateCheck(string filePath, string version, bool force) {
        if (force)
        {
            // The close button is hidden and the other two callbacks do nothing, so the forced
            // prompt offers only the restart action.
            MessageBoxView.Instance.close.gameObject.SetActive(false);
            MessageBoxView.DisplayWithContent(MessageInfoStr.Update_Hints, MessageInfoStr.NewVersion_Need_Restart, MessageInfoStr.Reboot_Immediate, string.Empty, string.Empty, delegate ()
            {
                StartProcess(filePath, version);
            }, delegate ()
            {
            }, delegate ()
            {
            });
        }
        else {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Update_Hints, MessageInfoStr.NewVersion_Restart, MessageInfoStr.Reboot_Immediate, MessageInfoStr.Next_Time, string.Empty, delegate ()
            {
                StartProcess(filePath, version);
            }, delegate ()
            {
                Destroy(this);
            }, delegate ()
            {
            });
        }
    }

     void StartProcess(string filePath, string version) {
        if (filePath.ToLower().EndsWith(".zip"))
        {
            // Each argument is quoted so paths with spaces stay whole: the package path, the
            // folder above the data folder, and this executable's path.
            string argument = string.Format("\"{0}\" \"{1}\" \"{2}\"", filePath, Application.dataPath + "/../", Process.GetCurrentProcess().MainModule.FileName);
            ExecuteInternalMono.ProcessStart("AutoUpdate", argument, true);
        }
        else {
            Application.OpenURL(filePath);
        }
        // The version is saved before quitting.
        ConfigHelper.SetConfigValue("UpdateVersion", version);
        GlobalFunc.QuitApplication(true);
    }
}
