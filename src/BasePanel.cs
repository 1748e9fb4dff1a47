/*
 * Panels are copied from a Resources prefab under GameController.UIRoot; InitPro fills each ui_
 * field from the matching child, runs CreateInit, then sets the starting visibility. Show and
 * Close order their hooks so both run while the panel is active.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the panels under the Canvas. Each public field named ui_X is bound to the child object
/// named X.
/// </summary>
public abstract class BasePanel : MonoBehaviour
{
    public string PanelName;

    /// <summary>
    /// 从Resources加载面板预制 放到UIRoot下
    /// </summary>
    public static GameObject LoadGameObject(string path)
    {
        return Instantiate(Resources.Load<GameObject>(path), GameController.UIRoot);
    }

    /// <summary>
    /// 绑定ui_字段，初始化，然后显示或隐藏
    /// </summary>
    public void InitPro(bool isShow)
    {
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.Name.StartsWith("ui_"))
            {
                // For example, ui_scoreText looks for a descendant named scoreText; a field with
                // no such child keeps its value.
                Transform child = FindChild(transform, field.Name.Substring(3));
                if (null != child)
                {
                    // A Transform field gets the child itself; any other field gets that child's
                    // component of the field's type.
                    field.SetValue(this, field.FieldType == typeof(Transform) ? child : (object)child.GetComponent(field.FieldType));
                }
            }
        }
        CreateInit();
        gameObject.SetActive(isShow);
    }

    private static Transform FindChild(Transform parent, string childName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            // The search is depth first, each child before its own descendants, and the first
            // match wins, so with duplicate names the earliest in that order is bound.
            Transform found = child.name == childName ? child : FindChild(child, childName);
            if (null != found)
            {
                return found;
            }
        }
        return null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ShowInit();
    }

    public void Close()
    {
        CloseInit();
        gameObject.SetActive(false);
    }

    public abstract void CreateInit();

    public abstract void ShowInit();

    public abstract void CloseInit();

    public abstract void Notified<T>(int id, T data);
}
