using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片缓存 Loads each sprite from Resources once and keeps it under its key.
/// </summary>
public class SpriteUtil
{
    private static Dictionary<string, Sprite> spriteDic = new Dictionary<string, Sprite>();

    /// <summary>
    /// 从缓存或Resources路径设置图片
    /// </summary>
    public static void SetImageFromCacheAbsolutePath(Image image, string path, string key)
    {
        Sprite sprite;
        if (!spriteDic.TryGetValue(key, out sprite))
        {
            sprite = Resources.Load<Sprite>(path);
            spriteDic.Add(key, sprite);
        }
        image.sprite = sprite;
    }
}
