/*
 * Central game state holder. Every assignment to GameState runs ChangeGameState, which toggles the
 * Menu, Game and GameOver panels. Menu also asks BarrierManager to build the stack, and Game
 * starts player movement and ad requests. The Score setter saves a new best to PlayerPrefs and
 * refreshes the game panel. RestartGame resets score, player, barriers and camera before going
 * back to Menu, and AdjustBgColor moves the background hue back and forth between 0 and 1.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController _Instance;

    #region 键值分数

    /// <summary>
    /// Finds the Canvas object by name on every read.
    /// </summary>
    public static Transform UIRoot
    {
        get
        {
            return GameObject.Find("Canvas").transform;
        }
    }
    private int score;
    public int Score
    {
        set
        {
            score = value;
            // The default here is 0, so with nothing stored any positive score is saved.
            if (PlayerPrefs.GetInt("BestScore", 0) < score)
            {
                PlayerPrefs.SetInt("BestScore", score);
            }

            GamePanel._Instance.RefreshText(score);
        }
        get { return score; }
    }
    #endregion

    #region 相机调整
    [Header("摄像机脚本")]
    public CameraAdjust cameraAdjust;
    #endregion

    [Header("bg图片")]
    public SpriteRenderer bg;


    [Header("广告")]
    public AdsDemo adsDemo;

    #region 更换背景颜色
    private bool isAddColor = false;
    private float colorH = 0;
    private float colorS = 0;
    private float colorV = 0;
    private float colorValue = 255;
    #endregion





    void Awake()
    {
        // Set in Awake so the static reference exists before other objects' Start methods run.
        _Instance = this;
    }
    void Start()
    {
        if (MyDebug.isShowLog)
        {
            MyDebug.CreateInstance();
        }


        // Going through the property runs ChangeGameState, which shows the menu and starts the
        // first stack build.
        GameState = GameState.Menu;

        // The background's starting hue, saturation and value become the base for AdjustBgColor.
        Color.RGBToHSV(bg.color, out colorH, out colorS, out colorV);
    }

    public static bool isMute;
    private GameState gameState;
    public GameState GameState
    {
        set
        {
            gameState = value;
            // Runs on every assignment, even when the state is unchanged, so setting Menu twice
            // builds the stack twice.
            ChangeGameState(gameState);
        }
        get { return gameState; }
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver()
    {
        GameState = GameState.GameOver;
    }

    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void RestartGame()
    {
        // Order matters: ResetBarrier zeroes lastY and clears units before the Menu state calls
        // InitBarrier to build the new stack.
        ResetData();
        Player._Instance.ResetPlayer();
        BarrierManager._Instance.ResetBarrier();
        cameraAdjust.ResetCameraPosition();
        GameState = GameState.Menu;
    }

    #region 更换背景颜色
    /// <summary>
    /// 颜色变淡
    /// </summary>
    /// <param name="f"></param>
    public void AdjustBgColor(float f)
    {
        if (!isAddColor)
        {
            colorH -= f;    //颜色变暗对应的HSV，A值对应的是h
        }
        else
        {
            colorH += f;
        }

        // The hue bounces between 0 and 1; e.g. at 0.2 moving down by 0.3 it gives -0.1, which is
        // clamped to 0, and later calls raise it.
        if (colorH <= 0)
        {
            colorH = 0;
            isAddColor = true;
        }
        else if (colorH >= 1)
        {
            colorH = 1;
            isAddColor = false;
        }
        var color = Color.HSVToRGB(colorH, colorS, colorV);
        // Fades to the new color over 1.5 s.
        bg.DOColor(color, 1.5f);
    }
    #endregion

    private void ResetData()
    {
        Score = 0;
    }

    public GameObject UnitItem;
    public void StartGame()
    {
        Player._Instance.SetPlayerMove(true);


        adsDemo.RequestBanner();
        adsDemo.RequestInterstitial();
    }

    /// <summary>
    /// 切换游戏状态
    /// </summary>
    /// <param name="state"></param>
    private void ChangeGameState(GameState state)
    {
        switch (state)
        {
            case GameState.Menu:
                BarrierManager._Instance.InitBarrier();   //初始化预制
                MenuPanel._Instance.Show();
                GamePanel._Instance.Close();
                GameOverPanel._Instance.Close();
                break;
            case GameState.Game:
                MenuPanel._Instance.Close();
                GamePanel._Instance.Show();
                GameOverPanel._Instance.Close();
                StartGame();
                break;
            case GameState.GameOver:
                MenuPanel._Instance.Close();
                GamePanel._Instance.Close();
                GameOverPanel._Instance.Show();

                // The interstitial ad is shown 1.5 s after the game-over panel opens.
                TimerUtil.SetTimeOut(1.5f, () =>
                  {
                      adsDemo.ShowInterstitial();
                  });
                break;
        }
    }
}
