/*
 * Saves objects as JSON encrypted with XXTEA under the static Key. The files sit in
 * MJPath.PersistentDataFilePath, each named by the Md5Hash of the logical file name. Key is copied
 * from the inspector field in Awake, so a StorageHelper component must have awoken before any
 * static method encrypts or decrypts. Read, Save and Delete hash the name. The Binary methods use
 * the given path as is and store the cipher string length-prefixed.
 */
using LitJson;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 数据持久化类
/// </summary>
public class StorageHelper : MonoBehaviour
{

    public string key;
    /// <summary>
    /// Static copy of the key, used by every static method.
    /// </summary>
    public static string Key;

    // Use this for initialization
    void Awake()
    {
        Key = key;
    }

    /// <summary>
    /// 加载对象
    /// </summary>
    /// <typeparam name="T">需加载的对象</typeparam>
    public static T Read<T>(string fileName, bool nullable = false) where T : new()
    {
        // Hashing the logical name means the same name always maps to the same file, whatever
        // characters it contains.
        string path = Md5Hash.GetMd5Hash(fileName);
        string ss = string.Empty;
        if (File.Exists(MJPath.PersistentDataFilePath + path))
        {
            ss = File.ReadAllText(MJPath.PersistentDataFilePath + path);
        }
        // A missing or empty file is not an error. It returns the fallback described below.
        if (!string.IsNullOrEmpty(ss))
        {
            try
            {
                string s = XXTEA.NetDecrypt(ss, Key);
                T t = JsonMapper.ToObject<T>(s);
                return t;
            }
            catch
            {
                Debug.LogError("对象转换出错，执行清理操作!");
                Delete(fileName);
                // With nullable set, default(T) is returned, which is null for reference types.
                // Otherwise a new empty T is returned.
                return nullable ? default(T) : new T();
            }
        }
        else
        {
            return nullable ? default(T) : new T();
        }
    }

    /// <summary>
    /// 保存对象
    /// </summary>
    public static void Save(object obj, string fileName)
    {
        fileName = Md5Hash.GetMd5Hash(fileName);
        string ss = XXTEA.NetEncrypt(JsonMapper.ToJson(obj), Key);
        // WriteAllText replaces any existing file, so each save overwrites the previous one.
        File.WriteAllText(MJPath.PersistentDataFilePath + fileName, ss);
    }

    /// <summary>
    /// 删除存储
    /// </summary>
    public static void Delete(string fileName)
    {
        fileName = Md5Hash.GetMd5Hash(fileName);
        File.Delete(MJPath.PersistentDataFilePath + fileName);
    }

    #region File

    /// <summary>
    /// 读取单个文件
    /// </summary>
    public static byte[] ReadAllBytes(string fileName)
    {
        // Returns the stored bytes without decrypting them, or null when the file is absent.
        string path = Md5Hash.GetMd5Hash(fileName);
        if (File.Exists(MJPath.PersistentDataFilePath + path))
        {
            return File.ReadAllBytes(MJPath.PersistentDataFilePath + path);
        }
        else
        {
            Debug.LogError("数据读取失败!");
            return null;
        }
    }

    /// <summary>
    /// 读取单个文件
    /// </summary>
    public static byte[] ReadEncryptBytes(string fileName)
    {
        string path = Md5Hash.GetMd5Hash(fileName);
        if (File.Exists(MJPath.PersistentDataFilePath + path))
        {
            return File.ReadAllBytes(MJPath.PersistentDataFilePath + path);
        }
        else
        {
            Debug.LogError("数据读取失败!");
            return null;
        }
    }

    /// <summary>
    /// 对象加密为字节
    /// </summary>
    public static byte[] ReadEncryptBytes<T>(T obj)
    {
        // Reads no file: it serialises and encrypts obj, then returns the UTF-8 bytes of the
        // cipher string.
        UTF8Encoding utf8 = new UTF8Encoding();
        return utf8.GetBytes(XXTEA.NetEncrypt(JsonMapper.ToJson(obj), Key));
    }

    #endregion

    #region Binary

    /// <summary>
    /// 保存对象
    /// </summary>
    public static void SaveBinary(System.Object obj, string path)
    {
        string s = XXTEA.NetEncrypt(JsonMapper.ToJson(obj), Key);
        // FileMode.Create truncates an existing file at path.
        FileStream file = new FileStream(path, FileMode.Create);
        BinaryWriter bw = new BinaryWriter(file);
        try
        {
            // BinaryWriter writes the string with a length prefix, which ReadBinary's ReadString
            // relies on.
            bw.Write(s ?? string.Empty);
            bw.Flush();
        }
        catch (IOException e)
        {
            Debug.Log("Failed to serialize. Reason: " + e.Message);
            throw;
        }
        finally
        {
            file.Close();
        }
    }

    /// <summary>
    /// 读取对象
    /// </summary>
    public static T ReadBinary<T>(string path) where T : new()
    {
        if (File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open);
            try
            {
                BinaryReader br = new BinaryReader(file);
                string s = br.ReadString();
                return JsonMapper.ToObject<T>(XXTEA.NetDecrypt(s, Key));
            }
            catch (IOException e)
            {
                Debug.Log("Failed to deserialize. Reason: " + e.Message);
                throw;
            }
            finally
            {
                file.Close();
            }
        }
        else
        {
            return new T();
        }
    }

    #endregion

    /// <summary>
    /// 时间戳
    /// </summary>
    public static string TimeStamp
    {
        get
        {
            // Milliseconds since the Unix epoch in UTC, returned as a decimal string.
            long double_time = Convert.ToInt64((DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
            return double_time.ToString();
        }
    }
}
