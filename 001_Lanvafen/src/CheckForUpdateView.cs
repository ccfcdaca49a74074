/*
 * Shows an update prompt that downloads a package into a cache file and then offers a restart that
 * installs it and quits. Init must be called after WhenAwake, because the button handlers read
 * upgradeNote and filePath, which only Init sets. Init either finds the cached file or starts the
 * DownLoad coroutine. DownLoad updates whichever progress display is visible: the full dialog or
 * the minimized button. When the file is ready, UpdateCheck switches the dialog to its completed
 * state, and restart hands the file to StartProcess.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using UnityEngine.UI;
using UnityEngine;

public class CheckForUpdateView : ViewPresenter
{
    public GameObject mask;
    public GameObject messagebox;
    public GameObject completedTips;
    public Transform progressTips;
    public Button restartBtn;
    public Button cancelBtn;
    public Button bgDownload;
    public Button bgDownloadTipsBtn;
    public RectTransform content;
    public RectTransform scrollView;

    /// <summary>
    /// Set by Init. The restart handler only becomes reachable after UpdateCheck shows restartBtn,
    /// and by then this is always assigned.
    /// </summary>
    private UpgradeNote upgradeNote;
    /// <summary>
    /// Cache location built in Init. Whether this file exists decides if the download is skipped.
    /// </summary>
    private string filePath;

    protected override void WhenAwake()
    {
        restartBtn.onClick.AddListener(delegate {
            StartProcess(filePath, upgradeNote.Version);
        });
        cancelBtn.onClick.AddListener(delegate {
            Singleton<UIManager>.Instance.DestroyUI(UIType.CheckForUpdateView);
        });
        // Only visibility changes here, so the download coroutine keeps running while the dialog
        // is hidden behind the small tips button.
        bgDownload.onClick.AddListener(delegate {
            mask.SetActive(false);
            messagebox.SetActive(false);
            bgDownloadTipsBtn.gameObject.SetActive(true);
        });
        bgDownloadTipsBtn.onClick.AddListener(delegate
        {
            mask.SetActive(true);
            messagebox.SetActive(true);
            bgDownloadTipsBtn.gameObject.SetActive(false);
        });
    }

    public void Init(UpgradeNote upgradeNote)
    {
        this.upgradeNote = upgradeNote;
        // The hash of the file name comes first, and the extension is appended after it. This
        // keeps a ".zip" suffix at the end, which StartProcess tests to choose the install route.
        filePath = MJPath.TemporaryCacheFilePath + Md5Hash.GetMd5Hash(IOHandle.GetFileName(upgradeNote.Address)) + IOHandle.GetExtension(upgradeNote.Address);
        if (!string.IsNullOrEmpty(upgradeNote.ReleaseNotes))
        {
            Text t = content.GetComponent<Text>();
            t.text = upgradeNote.ReleaseNotes;
            // Height is measured after the text is assigned. For example, 180 shrinks the viewport
            // to 180. A height of 400 keeps the viewport size, and the 400-high content scrolls.
            float preferredHeight = t.preferredHeight;
            if (preferredHeight < 265)
            {
                scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, preferredHeight);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, preferredHeight);
            scrollView.gameObject.SetActive(true);
        }
        if (IOHandle.Exists(filePath))
        {
            UpdateCheck();
        }
        else
        {
            // Only non-forced updates can be minimized. Forced ones keep the modal dialog up.
            if (!upgradeNote.Force)
            {
                bgDownload.gameObject.SetActive(true);
            }
            StartCoroutine(DownLoad(upgradeNote.Address));
        }
    }

    private void UpdateCheck()
    {
        // If the dialog is minimized, the tips button's own handler restores it so the completed
        // state is visible.
        if (bgDownloadTipsBtn.gameObject.activeInHierarchy)
        {
            bgDownloadTipsBtn.onClick.Invoke();
        }
        bgDownload.gameObject.SetActive(false);
        progressTips.gameObject.SetActive(false);
        completedTips.SetActive(true);
        restartBtn.gameObject.SetActive(true);
        // Forced updates get no cancel, which leaves restart as the only exit.
        if (!upgradeNote.Force)
        {
            cancelBtn.gameObject.SetActive(true);
        }
    }

    private IEnumerator DownLoad(string url)
    {
        WWW www = new WWW(url);
        Image progressImg = progressTips.Find("Progress").GetComponent<Image>();
        Text valueText = progressTips.Find("Progress/Value").GetComponent<Text>();
        Image _progressImg = bgDownloadTipsBtn.transform.Find("Progress").GetComponent<Image>();
        Text _valueText = bgDownloadTipsBtn.transform.Find("Progress/Value").GetComponent<Text>();
        // The loop yields one frame per pass. It refreshes only the active display, and "p0"
        // renders progress 0.456 as about 46 percent.
        while (www != null && !www.isDone)
        {
            yield return null;
            if (progressTips.gameObject.activeInHierarchy)
            {
                progressImg.fillAmount = www.progress;
                valueText.text = www.progress.ToString("p0");
            }
            if (bgDownloadTipsBtn.gameObject.activeInHierarchy)
            {
                _progressImg.fillAmount = www.progress;
                _valueText.text = www.progress.ToString("p0");
            }
        }

        // On failure the view is destroyed and nothing is saved. On success the bytes are written
        // first, so a later Init finds the file and skips the download.
        if (www.error != null)
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.CheckForUpdateView);
        }
        else
        {
            IOHandle.Save(www.bytes, filePath);
            UpdateCheck();
        }
    }

    private void StartProcess(string filePath, string version)
    {
        // A zip package goes to the AutoUpdate program with three quoted arguments: the package
        // path, the folder above the data path, and the running executable. Any other file is
        // opened with OpenURL.
        if (filePath.ToLower().EndsWith(".zip"))
        {
            //文件路径，软件运行所在目录路径，当前程序路径
            string arguments = string.Format("\"{0}\" \"{1}\" \"{2}\"",
                                            filePath,
                                            Application.dataPath + "/../",
                                            Process.GetCurrentProcess().MainModule.FileName);
            ExecuteInternalMono.ProcessStart("AutoUpdate", arguments, true);
        }
        else
        {
            Application.OpenURL(filePath);
        }
        // The version is recorded before the application quits.
        ConfigHelper.SetConfigValue("UpdateVersion", version);
        GlobalFunc.QuitApplication(true);
    }
}
public class ExecuteInternalMono
{
    //启动 Managed 目录下的程序
    public static void ProcessStart(string executable, string arguments,bool useShellExecute=true)
    {
        string executablePath = Application.dataPath + "/Managed/" + executable + ".exe";
        ProcessStartInfo psi = GetProcessStartInfo(executablePath, arguments, useShellExecute);
        Process process = new Process();
        process.StartInfo = psi;
        process.Start();
    }

    static ProcessStartInfo GetProcessStartInfo(string executable, string arguments,bool useShellExecute)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            Arguments = arguments,
            CreateNoWindow = true,
            FileName = executable,
            UseShellExecute = useShellExecute,
        };
        return startInfo;
    }
}
