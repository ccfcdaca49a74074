/*
 * Provides a coroutine that waits the given number of seconds in Unity's scaled time and then
 * calls the action once; it runs only when a MonoBehaviour starts it with StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Timers;
using System.Collections;
using WELDAREX.Extand;

public class DelayToInvoke:MonoBehaviour
{
    /// <summary>  
    /// 延时处理消息时继续响应动作  
    /// </summary>  
    /// <param name="action">对应的处理方法</param>  
    /// <param name="delaySeconds">延时的时间</param>  
    /// <returns></returns>  
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        //等待delaySeconds秒  
        yield return new WaitForSeconds(delaySeconds);
        //处理消息  
        action();
    }
}
