/*
 * In-game HUD with score text, pause, sound and test buttons, plus a logo intro. The lazy
 * singleton loads the prefab and adds this component. CreateInit wires the buttons. ShowInit plays
 * the logo animation each time the panel is shown. GameController updates the score through
 * RefreshText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GamePanel : BasePanel
{

    private static GamePanel _instance;
    public static GamePanel _Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = BasePanel.LoadGameObject("Prefabs/GamePanel").AddComponent<GamePanel>();
                _instance.PanelName = "GamePanel";
                _instance.InitPro(false);
            }
            return _instance;
        }
    }
    public Text ui_scoreText;
    public Button ui_suspendBtn;
    public Button ui_soundBtn;
    public Transform ui_logo;
    public Button ui_testBtn;


    private bool isPause = false;
    private bool isMute = false;
    private int soundIndex = 0;

    private string path = "Textures/";

    private void InitEvent()
    {
        ui_suspendBtn.onClick.AddListener(() =>
        {
            // Pause sets Time.timeScale to 0 and also blocks dragging the stack through
            // BarrierManager.isCanDrag.
            isPause = !isPause;
            ShowSuspendImage();
            BarrierManager.isCanDrag = !isPause;
            Time.timeScale = isPause ? 0 : 1;
        });

        ui_soundBtn.onClick.AddListener(() =>
        {
            // While paused, sound clicks are ignored.
            if (isPause)
            {
                return;     //暂停的时候不能禁用声效
            }
            // Toggles the static flag on GameController, not this panel's own isMute field.
            GameController.isMute = !GameController.isMute;
            ShowSoundImage();

        });
        ui_testBtn.onClick.AddListener(() =>
        {
            // Shifts the background hue by 0.3, the same step used when the disc template
            // switches.
            GameController._Instance.AdjustBgColor(0.3f);
        });
    }

    /// <summary>
    /// 显示暂停图片资源
    /// </summary>
    private void ShowSuspendImage()
    {
        // Picks the pressed or normal sprite from Textures/ according to the pause state.
        var suspendAdd = isPause == true ? path + "suspend_btn_click" : path + "suspend_btn_normal";
        SpriteUtil.SetImageFromCacheAbsolutePath(ui_suspendBtn.GetComponent<Image>(), suspendAdd, suspendAdd);
    }
    /// <summary>
    /// 显示声音资源
    /// </summary>
    private void ShowSoundImage()
    {
        var soundAdd = GameController.isMute == true ? path + "voice_btn_click" : path + "voice_btn_normal";
        SpriteUtil.SetImageFromCacheAbsolutePath(ui_soundBtn.GetComponent<Image>(), soundAdd, soundAdd);
    }

    public override void CloseInit()
    {
    }

    public override void CreateInit()
    {
        InitEvent();
    }

    public override void Notified<T>(int id, T data)
    {
    }

    public override void ShowInit()
    {
        ShowAnimation();
    }

    public void RefreshText(int score)
    {
        ui_scoreText.text = score + "";
    }

    /// <summary>
    /// LOGO动画
    /// </summary>
    private void ShowAnimation()
    {
        ui_logo.gameObject.SetActive(true);
        // Slides the logo to x 0, waits 0.1 s, shakes it for 1 s, then slides it out to x 900.
        ui_logo.DOLocalMoveX(0, 0.2f).OnComplete(() =>
        {
            TimerUtil.SetTimeOut(0.1f, () =>
            {
                ui_logo.DOShakeScale(1, strength: .6f, vibrato: 10, randomness: 90f)
                .OnComplete(() =>
                {
                    ui_logo.DOLocalMoveX(900, 0.2f).OnComplete(() =>
                    {
                        ui_logo.gameObject.SetActive(false);
                        // Parked at x -900 so the next show slides in from the left again.
                        ui_logo.localPosition = Vector3.left * 900;
                    });
                }); //颤抖特效
            });
        });
    }

}
