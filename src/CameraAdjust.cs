/*
 * Widens the Cinemachine field of view on screens taller than 750x1334, so the scene still fills
 * the width. Start saves the camera pose and scales a base FOV of 50 by how much taller the screen
 * is than the design aspect. ResetCameraPosition restores that saved pose and depends on Start
 * having run first.
 */
using Cinemachine;
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
    CinemachineVirtualCamera camera;
    private Vector3 startPos;
    private Quaternion startRota;
    void Start()
    {
        startPos = this.transform.position;
        startRota = transform.rotation;

        //iphonex:1125 * 2436
        //iphone8:750 * 1334
        //这里作为原画尺寸，写死
        int designWidth = 750;
        //原画尺寸的项目高度，写死
        int designHeight = 1334;
        //当前设备宽度（单位像素px）
        int deviceWidth = Screen.width;
        //当前设备高度（单位像素px）
        int deviceHeight = Screen.height;

        //按照宽度比缩放监视器高度
        int h;

        // e.g. a 1125x2436 screen has ratio 2.165 > 1.779, so h = round(750 / 1125 * 2436) = 1624
        // and the FOV becomes 50 * 1624 / 1334 ≈ 60.9; screens at or below the design ratio keep
        // 1334 and FOV 50.
        if (System.Convert.ToSingle(deviceHeight) / deviceWidth > System.Convert.ToSingle(designHeight) / designWidth)
        {
            h = Mathf.RoundToInt(System.Convert.ToSingle(designWidth) / deviceWidth * deviceHeight);
        }
        else
        {
            h = designHeight;
        }


        camera = GetComponent<CinemachineVirtualCamera>();
        camera.m_Lens.FieldOfView = 50;

        //使用cineMachien-Lens-FieldOfView,调整视野大小，达到控制任何屏幕都挡住屏幕的做法
        //当前相对原始高度的缩放系数
        float relativeHeight = h * 1.0f / designHeight;
        camera.m_Lens.FieldOfView *= relativeHeight;
    }

    /// <summary>
    /// 重置摄像头位置 不然会有拉近很近的问题
    /// </summary>
    public void ResetCameraPosition()
    {
        // The virtual camera is disabled while the pose is written and then enabled again.
        camera.enabled = false;
        this.transform.position = startPos;
        this.transform.rotation = startRota;
        camera.enabled = true;
    }

}
