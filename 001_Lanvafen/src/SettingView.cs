/*
 * Shows the temporary cache size and the app version, and handles clearing the cache and resetting
 * app data. DirectorySize sums the cache size recursively, and it is shown in whole megabytes.
 * Clearing removes the cache folder's contents after a confirmation. Resetting starts a helper
 * process with this process's details and then quits.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Diagnostics;

public class SettingView : PersonalNextView
{
	public GameObject clearCacheButton;

	public GameObject clearDataButton;

	public GameObject IntroduceHouseBoxButton;

	public Text cacheSize;//临时文件消长度
	float cacheLength = 0;//临时文件消长度

	public Text versionText; // 版本号 

	void Start()
	{
		DirectoryInfo p_DirectoryInfo = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
		long p_length = DirectorySize(p_DirectoryInfo);
		// Both operands are long, so the division truncates before Mathf.Round. For example,
		// 1,572,864 bytes (1.5 MB) shows as 1 M, and anything under 1 MB as 0 M.
		cacheLength = Mathf.Round(p_length / 1048576);
		cacheSize.text = cacheLength + " M";

		UIClickListener.Get(clearCacheButton).ClickHandler = OnClearCacheButtonClick;
		UIClickListener.Get(clearDataButton).ClickHandler = OnClearDataButtonClick;
		UIClickListener.Get(IntroduceHouseBoxButton).ClickHandler = OnIntroduceHouseBoxButtonClick;

		versionText.text = ConfigHelper.Version;
	}

	void OnClearCacheButtonClick(GameObject go)
	{
		DirectoryInfo p_DirectoryInfo = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
		long p_length = DirectorySize(p_DirectoryInfo);
		cacheLength = Mathf.Round(p_length / 1048576);
		// A cache under one megabyte counts as empty, so only a notice is shown and nothing is
		// deleted.
		if (cacheLength == 0)
		{
			MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.No_Wipe_Cache, MessageInfoStr.Sure, null, null, null, null, null);
		}
		else
		{
			MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Wipe_Cache, MessageInfoStr.Sure, null, MessageInfoStr.Cancel, delegate
				{
					DeleteCache(MJPath.TemporaryCacheFilePath);
					cacheSize.text = 0 + " M";
				}, null, null);
		}
	}

	void OnClearDataButtonClick(GameObject go)
    {
		MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Reboot_Software_Save_Plan, MessageInfoStr.Reset, null, MessageInfoStr.Cancel, delegate
			{
				Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
				// The helper gets -reset, this process id, the quoted executable path and the
				// quoted persistent data path. The quotes keep paths with spaces inside one
				// argument.
				string args = string.Format("-reset {0} \"{1}\" \"{2}\"", currentProcess.Id, currentProcess.MainModule.FileName, MJPath.PersistentDataFilePath);
				ExecuteInternalMono.ProcessStart("HouseBoxHelper", args, false);
				GlobalFunc.QuitApplication(true);
			}, null, null);
    }

	void OnIntroduceHouseBoxButtonClick(GameObject go)
	{
	}

	/// <summary>
	/// 计算文件夹大小
	/// </summary>
	/// <param name="df"></param>
	/// <returns></returns>
	long DirectorySize(DirectoryInfo df)
	{
		long size = 0;
		FileInfo[] fis = df.GetFiles();
		foreach (FileInfo fi in fis)
		{
			size += fi.Length;
		}
		DirectoryInfo[] dis = df.GetDirectories();
		foreach (DirectoryInfo di in dis)
		{
			size += DirectorySize(di);
		}
		return size;
	}

	/// <summary>
	/// 清空缓存
	/// </summary>
	/// <param name="path"></param>
	void DeleteCache(string path)
	{
		// Top-level files are deleted one by one and each subfolder recursively, so the cache
		// folder itself remains.
		string[] filelist = Directory.GetFiles(path);
		foreach (string file in filelist)
		{
			File.Delete(file);
		}
		string[] folderlist = Directory.GetDirectories(path);
		foreach (string folder in folderlist)
		{
			Directory.Delete(folder, true);
		}
	}
}
