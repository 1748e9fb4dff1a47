/*
 * Game-over panel that shows the stored best score and animates its contents in. The lazy
 * singleton loads the prefab, adds this component and calls InitPro(false). CreateInit wires the
 * restart and share buttons. ShowInit refreshes the best score and runs OpenAnimation, whose
 * tweens are kept with SetAutoKill(false), and CloseInit plays those kept tweens backwards and
 * moves the buttons off screen.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameOverPanel : BasePanel
{

    private static GameOverPanel _instance;
    public static GameOverPanel _Instance
    {
        get
        {
            if (_instance == null)
            {
                // Adds the component at runtime to the object from Prefabs/GameOverPanel on first
                // access.
                _instance = BasePanel.LoadGameObject("Prefabs/GameOverPanel").AddComponent<GameOverPanel>();
                _instance.PanelName = "GameOverPanel";
                _instance.InitPro(false);
            }
            return _instance;
        }
    }

    public Button ui_restartBtn;
    public Button ui_shareBtn;
    public Text ui_bestScore;
    public Transform ui_panel;
    public Transform ui_gameOver;
    public Transform ui_title;
    public List<Transform> textList = new List<Transform>();

    private void InitEvent()
    {
        ui_restartBtn.onClick.AddListener(() =>
        {
            // Restart goes through GameController, which also resets the player, the barriers and
            // the camera.
            GameController._Instance.RestartGame();
        });

        ui_shareBtn.onClick.AddListener(() =>
        {
            ui_shareBtn.GetComponent<ShareNative>().ShareScreenshot();
            
        });
    }

    public override void CloseInit()
    {
        ResetAnimation();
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
        RefreshScore();
        OpenAnimation();
    }

    /// <summary>
    /// 重置动画
    /// </summary>
    private void ResetAnimation()
    {
        ui_panel.transform.DOPlayBackwards();
        for (int i = 0; i < textList.Count; i++)
        {
            textList[i].DOPlayBackwards();
        }

        // The buttons drop to y -1000 over 0.1 s, out of view, and OpenAnimation later raises them
        // to -327.
        ui_restartBtn.transform.DOLocalMoveY(-1000, .1f);
        ui_shareBtn.transform.DOLocalMoveY(-1000, .1f);
    }


    /// <summary>
    /// 动画
    /// </summary>
    private void OpenAnimation()
    {
        // The last opening's kept tweens are dropped, so a close plays back only this opening's.
        ui_panel.DOKill();
        ui_restartBtn.transform.DOKill();
        ui_shareBtn.transform.DOKill();
        // The panel slides to x 0 over 0.5 s; only then do both buttons rise and shake.
        ui_panel.DOLocalMoveX(0, .5f).SetAutoKill(false).OnComplete(() =>
        {
            ui_restartBtn.transform.DOLocalMoveY(-327, 0.3f).SetAutoKill(false).OnComplete(() =>
            {
                ui_restartBtn.transform.DOShakeScale(0.5f, strength: 0.5f, vibrato: 10, randomness: 90f).OnComplete(() =>
                 {
                     ui_restartBtn.DOPlayBackwards();
                 });
            });

            ui_shareBtn.transform.DOLocalMoveY(-327, 0.3f).SetAutoKill(false).OnComplete(() =>
            {         
                ui_shareBtn.transform.DOShakeScale(0.5f, strength: 0.5f, vibrato: 10, randomness: 90f).OnComplete(() =>
                {
                    ui_shareBtn.DOPlayBackwards();
                });
            });
        });

        // Filled on the first opening if the inspector left the list empty; later openings reuse
        // it.
        if (textList.Count == 0)
        {
            textList.Add(ui_gameOver);
            textList.Add(ui_title);
            textList.Add(ui_bestScore.transform);
        }


        // After 0.3 s, text item i starts at 0.2 * i s, so with three items they begin at 0.3, 0.5
        // and 0.7 s.
        TimerUtil.SetTimeOut(0.3f, () =>
        {
            for (int i = 0; i < textList.Count; i++)
            {
                // Copied into a local so each delayed callback tweens its own item.
                var tr = textList[i];
                TimerUtil.SetTimeOut(0.2f * i, () =>
                {
                    tr.DOKill();
                    tr.DOLocalMoveX(0, 0.5f).SetAutoKill(false).SetEase(Ease.OutBack);
                });
            }
        });

    }

    private void RefreshScore()
    {
        // Default 0 when no best score has been saved yet.
        ui_bestScore.text = PlayerPrefs.GetInt("BestScore", 0).ToString();
    }
}
