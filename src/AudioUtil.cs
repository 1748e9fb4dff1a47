using UnityEngine;

/// <summary>
/// 播放音效 Plays the clips under Resources/Audio through one AudioSource of its own.
/// </summary>
public class AudioUtil
{
    private static AudioSource _source;
    private static AudioSource Source
    {
        get
        {
            if (null == _source)
            {
                _source = new GameObject("AudioUtil").AddComponent<AudioSource>();
            }
            return _source;
        }
    }

    /// <summary>
    /// 播放一次音效，静音时不播放
    /// </summary>
    public static void PlayJump(string name)
    {
        if (GameController.isMute)
        {
            return;
        }
        Source.PlayOneShot(Resources.Load<AudioClip>("Audio/" + name));
    }
}
