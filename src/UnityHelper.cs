/*
 * Small helpers: a lazily made shared instance, a component search up through an object's parents,
 * and an on-screen test for world points.
 */
using UnityEngine;

/// <summary>
/// 工具方法
/// </summary>
public class UnityHelper
{
    private static UnityHelper _instance;

    public static UnityHelper GetInstance()
    {
        if (null == _instance)
        {
            _instance = new UnityHelper();
        }
        return _instance;
    }

    /// <summary>
    /// 从自身往上找组件
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; null != t; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (null != component)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// 是否在主相机的视野内
    /// </summary>
    public bool IsInView(Vector3 worldPos)
    {
        Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);
        // z must be positive, so a point behind the camera fails even when x and y fall within 0
        // to 1.
        return viewPos.z > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1;
    }
}
