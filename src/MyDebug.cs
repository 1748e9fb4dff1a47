using UnityEngine;

/// <summary>
/// 调试日志 Writes through Debug.Log while isShowLog is on.
/// </summary>
public class MyDebug : MonoBehaviour
{
    public static bool isShowLog = true;
    private static MyDebug _instance;

    public static void CreateInstance()
    {
        if (null == _instance)
        {
            _instance = new GameObject("MyDebug").AddComponent<MyDebug>();
        }
    }

    public static void Log(object message)
    {
        if (isShowLog)
        {
            Debug.Log(message);
        }
    }
}
