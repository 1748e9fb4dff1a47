// Stand-in for the native share sheet (ShareNative): it prints what it would share.
using UnityEngine;

public class ShareNative : MonoBehaviour
{
    public void ShareScreenshot()
    {
        Debug.Log("Share: a screenshot of the screen, " + Screen.width + "x" + Screen.height);
    }
}
