using ProBuilder2.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 辅助工具类
/// 1、打印消息的
/// 2、Vector3与Vector2的转化
/// 3、通过Json序列化的克隆为类
/// </summary>
public class Helper
{
    /// <summary>
    /// 打印消息
    /// </summary>
    /// <param name="s">需要打印的消息</param>
    public void Debug(string s)
    {
        UnityEngine.Debug.Log(s);
    }
    /// <summary>
    /// Vector2转为Vector3
    /// </summary>
    /// <param name="vec">Vector2</param>
    /// <param name="y">Vector3的Y轴</param>
    /// <returns>Vector3</returns>
    public static Vector3 Vec2ToVec3(Vector2 vec, float y)
    {
        // The 2D y coordinate becomes the 3D z coordinate, and the height is supplied by the
        // caller. Example: (1,2) with y 0.5 gives (1,0.5,2).
        return new Vector3(vec.x, y, vec.y);
    }
    /// <summary>
    /// Vector3转为Vector2 忽略Y轴
    /// </summary>
    /// <param name="vec">Vector3</param>
    /// <returns>Vector2</returns>
    public static Vector2 Vec3ToVec2(Vector3 vec)
    {
        // Height is dropped, and x and z become the 2D point. This is the inverse of Vec2ToVec3.
        return new Vector2(vec.x, vec.z);
    }
    /// <summary>
    /// Vector3 转为List<Vector2>
    /// </summary>
    /// <param name="vec">Vector3的List</param>
    /// <returns>Vector2的List</returns>
    public static List<Vector2> Vec3ToVec2(List<Vector3> vec)
    {
        List<Vector2> vec2 = new List<Vector2>();
        foreach (Vector3 v in vec)
        {
            vec2.Add(Vec3ToVec2(v));
        }
        return vec2;
    }
    /// <summary>
    /// Vector3数组转Vector2数组
    /// </summary>
    /// <param name="vec">Vector3数组</param>
    /// <returns>Vector2数组</returns>
    public static Vector2[] Vec3ToVec2(Vector3[] vec)
    {
        Vector2[] vec2 = new Vector2[vec.Length];
        for (int i = 0, count = vec2.Length; i < count; i++)
        {
            vec2[i] = Vec3ToVec2(vec[i]);
        }
        return vec2;
    }
    /// <summary>
    /// 数组转List
    /// </summary>
    /// <param name="vec">Vectot2数组</param>
    /// <returns>List<Vector2></returns>
    public static List<Vector2> ArraryToList(Vector2[] vec)
    {
        List<Vector2> list = new List<Vector2>();
        for (int i = 0, count = vec.Length; i < count; i++)
        {
            list.Add(vec[i]);
        }
        return list;
    }
    /// <summary>
    /// 二维转一维
    /// </summary>
    /// <param name="vec">二维顶点</param>
    /// <returns>一维顶点</returns>
    public static Vector3 Vec3Fix(Vector3 vec)
    {
        // Plan z is moved into y with zero depth, which maps ground-plane points onto an XY plane.
        return new Vector3(vec.x, vec.z, 0);
    }
    /// <summary>
    /// 泛型克隆源T
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <param name="source">克隆源</param>
    /// <returns>克隆的值</returns>
    public static T Clone<T>(T source)
    {
        // A null source returns the type's default value instead of being serialized.
        if (ReferenceEquals(source, null))
        {
            return default(T);
        }
        // This is a deep copy through a JSON round trip, so only members that the JSON mapper
        // serializes are copied.
        return LitJson.JsonMapper.ToObject<T>(LitJson.JsonMapper.ToJson(source));
    }
}
