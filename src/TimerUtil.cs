using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 延时调用 Runs an action once after some seconds of game time, so a pause holds it.
/// </summary>
public class TimerUtil : MonoBehaviour
{
    private static TimerUtil _instance;
    public static TimerUtil _Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new GameObject("TimerUtil").AddComponent<TimerUtil>();
            }
            return _instance;
        }
    }

    public static void SetTimeOut(float seconds, Action action)
    {
        _Instance.StartCoroutine(TimeOut(seconds, action));
    }

    private static IEnumerator TimeOut(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
