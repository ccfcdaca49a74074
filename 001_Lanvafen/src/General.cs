/*
 * Defers actions by a number of frames or until a condition holds, using coroutines on the General
 * component reached through Instance. Each Startd overload starts the matching StartCon, which
 * yields once per frame while it waits and then invokes its action. The parameterless form calls
 * the callback field instead.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 用于开启协程
/// </summary>
public class General : MonoBehaviour
{
    public GlobleCallBack callback;

    private static General instance;
    // 可以直接用General.Instance来获取

    public static General Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameobject = GameObject.Find("Main");
                // The != test uses Unity's overloaded null, so a missing or destroyed General is
                // replaced by a new one here.
                General found = gameobject.GetComponent<General>();
                instance = found != null ? found : gameobject.AddComponent<General>();
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
    }

    /// <summary>
    /// 开启协程
    /// </summary>
    public void Startd()
    {
        StartCoroutine(StartCon());
    }
    public void Startd(Action act)
    {
        StartCoroutine(StartCon(act));
    }

    internal void Startd(Action act, int times)
    {
        StartCoroutine(StartCon(act, times));
    }

    internal void Startd(Func<bool> con, Action act)
    {
        StartCoroutine(StartCon(con, act));
    }

    internal void Startd(bool con, Action act)
    {
        StartCoroutine(StartCon(con, act));
    }

    //协程1
    private IEnumerator StartCon()
    {
        yield return null;
        callback();
    }

    //协程2
    private IEnumerator StartCon(Action act)
    {
        yield return null;
        act();
    }

    private IEnumerator StartCon(Action act,int times)
    {
        int i = 0;
        // With times 3 the loop yields three times and act runs three frames later. A count of
        // zero or less runs act before Startd returns, because Unity runs a coroutine up to its
        // first yield inside StartCoroutine.
        while (i < times)
        {
            i++;
            yield return null;
        }
        act();
    }

    private IEnumerator StartCon(Func<bool> con, Action act)
    {
        int i = 0;
        // The predicate is tested before each yield, so one that is already true runs act at once.
        while (!con())
        {
            i++;
            yield return null;
        }
        act();
    }

    private IEnumerator StartCon(bool con, Action act)
    {
        int i = 0;
        // con is a copy taken when Startd was called, so it never changes in this loop: true runs
        // act at once, while false keeps the coroutine yielding every frame.
        while (!con)
        {
            i++;
            yield return null;
        }
        act();
    }

}
