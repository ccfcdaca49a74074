/*
 * Extracts zip archives from a file path or a byte array into a directory, and packs a directory
 * tree into a zip with uncompressed entries. Both Unzip overloads pull entries one by one from a
 * ZipInputStream and pass each to UnzipFile. UnzipFile must finish before the next GetNextEntry,
 * because it reads the current entry's data from that shared stream. CreateZip recurses through
 * subdirectories.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Zip文件压缩和解压缩.
/// </summary>
public static class ZipUtility 
{
	#region 构造方法

	static ZipUtility()
	{
		// Sets the code page SharpZipLib uses for entry names for all later zip calls, taking it
		// from the platform's default encoding.
		ZipStrings.CodePage = Encoding.Default.CodePage;
	}

	#endregion

	#region Unzip 方法
	/// <param name="targetDir">目标文件路径，不含文件名</param>
	public static List<string> Unzip(string zipPath, string targetDir = null) 
	{
		// Without targetDir, files go beside the zip: for "a/b/c.zip" that is "a/b"; a path with
		// no '/' makes Substring throw.
		List<string> imgLst = new List<string>();
		//解压的文件路径
		if (string.IsNullOrEmpty(targetDir))
			targetDir = zipPath.Substring(0, zipPath.LastIndexOf('/'));
		//不存在，则创建
		if (!Directory.Exists(targetDir))
			Directory.CreateDirectory(targetDir);

		ZipEntry zip = null;
		ZipInputStream stream = null;
		stream = new ZipInputStream(File.OpenRead(zipPath));
		//循环解压
		while ((zip = stream.GetNextEntry()) != null) 
		{
			UnzipFile(zip, stream, targetDir);
			// Matches "png" anywhere in the entry name, case-sensitively, so "a.png" and
			// "png/x.txt" are listed but "A.PNG" is not; the list holds archive names, not
			// extracted paths.
			if (zip.Name.Contains("png"))
			{
				imgLst.Add(zip.Name);
			}
		}
		try
		{
			stream.Close();
		}
		catch (Exception ex)
		{
			throw ex;
		}

		return imgLst;
	}

	/// <summary>
	/// 把zip数据解析到指定目录
	/// </summary>
	/// <param name="bytes">Bytes.</param>
	public static void Unzip(byte[] bytes, string targetDir)
	{
		//解压的文件路径
		//不存在，则创建
		if (!Directory.Exists(targetDir))
			Directory.CreateDirectory(targetDir);

		Stream ms = new MemoryStream(bytes);

		ZipEntry zip = null;
		ZipInputStream stream = null;
		stream = new ZipInputStream(ms);
		//循环解压
		while ((zip = stream.GetNextEntry()) != null)
		{
			UnzipFile(zip, stream, targetDir);
		}
		try
		{
			stream.Close();
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	private static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
	{
		try
		{
			if (!String.IsNullOrEmpty(zip.Name))
			{
				String filePath = dirPath;
				filePath += "/" + zip.Name;

				// Both paths are fully resolved, and a separator is appended to the base so "/out"
				// does not accept "/outer/x"; an entry such as "../x.txt" resolves outside and is
				// rejected before anything is written.
				string basePath = Path.GetFullPath(dirPath);
				if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					basePath += Path.DirectorySeparatorChar;
				string fullPath = Path.GetFullPath(filePath);
				if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
					throw new IOException("Zip entry is outside the target directory: " + zip.Name);

				// Directory entries only create their folder; file entries create any missing
				// parent folders themselves, so archives without directory entries still extract.
				if (zip.IsDirectory)
				{
					if (!Directory.Exists(filePath))
					{
						Directory.CreateDirectory(filePath);
					}
					return;
				}
				FileStream fileStream;
				FileInfo file = new FileInfo(filePath);

				if (file.Exists)
					file.Delete();

				file.Directory.Create();
				fileStream = file.Create();

				int size = 2048;
				byte[] data = new byte[2048];
				while (true)
				{
					// Read returns only the current entry's bytes, up to 2048 at a time, and 0
					// once that entry is exhausted, which ends the copy.
					size = zipInStream.Read(data, 0, data.Length);
					if (size > 0)
					{
						fileStream.Write(data,0,size);
					}
					else
					{
						break;
					}
				}
				fileStream.Close ();
				fileStream.Dispose();
			}
		}
		catch
		{
			// Every failure, the outside-directory IOException included, reaches callers as a
			// plain Exception without the original message.
			throw new Exception();
		}
	}
	#endregion

	#region CreateZip方法

	/// <summary>  
	/// 分层压缩文件夹  
	/// </summary>  
	public static void CreateZip(string sourceFilePath, string destinationZipFilePath)
	{
		// Needs a non-empty path; the trailing separator makes the relative entry names start
		// without one.
		if (sourceFilePath[sourceFilePath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
			sourceFilePath += System.IO.Path.DirectorySeparatorChar;
		ZipOutputStream zipStream = new ZipOutputStream(File.Create(destinationZipFilePath));
		zipStream.SetLevel(9);  // 压缩质量和压缩速度的平衡点 
		CreateZipFiles(sourceFilePath, zipStream);
		zipStream.Finish();
		zipStream.Close();
	}

	/// <summary>  
	/// 递归压缩文件夹的内部方法  
	/// </summary>  
	/// <param name="sourceFilePath">需要压缩的文件夹名</param>  
	/// <param name="zipStream">压缩输出流</param>  
	private static void CreateZipFiles(string sourceFilePath, ZipOutputStream zipStream, string rootPath = null)
	{
		rootPath = rootPath ?? sourceFilePath; // entry names are relative to the zipped folder, at any depth
		Crc32 crc32 = new Crc32();
		string[] filesArray = Directory.GetFileSystemEntries(sourceFilePath);
		foreach (string file in filesArray)
		{
			// Only files produce entries, so empty subdirectories are left out of the archive.
			if (Directory.Exists(file))
			{
				CreateZipFiles(file, zipStream, rootPath);
			}
			else
			{
				FileStream fileStream = File.OpenRead(file);
				byte[] buffer = new byte[fileStream.Length];
				fileStream.Read(buffer, 0, buffer.Length);
				// rootPath ends with a separator, so "/src/" and "/src/img/a.png" give the entry
				// "img/a.png".
				string tempFile = file.Substring(rootPath.Length);
				ZipEntry entry = new ZipEntry(tempFile);
				// Entries are stored as is, with their size and CRC taken from the full buffer
				// before PutNextEntry writes the header.
				entry.CompressionMethod = CompressionMethod.Stored;
				entry.DateTime = DateTime.Now;
				entry.Size = fileStream.Length;
				fileStream.Close();
				crc32.Reset();
				crc32.Update(buffer);
				entry.Crc = crc32.Value;
				zipStream.PutNextEntry(entry);
				zipStream.Write(buffer, 0, buffer.Length);
			}
		}
	}
	#endregion
}
