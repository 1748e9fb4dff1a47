/*
 * Drives the bouncing ball as a singleton. Start records the spawn point and derives the launch
 * speed that reaches jumpHeight under the current gravity. Rings call AddCrossCount as the ball
 * passes them, and each hit handled during play resets that count through CheckIsSuperDown: three
 * or more passes make the hit smash the ring via SuperDie, otherwise a spike ends the game and a
 * tile gives a normal bounce. isZhuang is the shared hit guard, set by the collision handlers and
 * cleared when the Jump tween finishes or by ResetPlayer.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{

    /// <summary>
    /// Singleton set in Awake; other scripts reach it through _Instance.
    /// </summary>
    private static Player _instance;

    [Header("rigidebady")]
    public Rigidbody rigBody;
    [Header("皮肤列表")]
    public List<MeshFilter> skinList = new List<MeshFilter>();
    [Header("火花特效")]
    public GameObject fire;
    [Header("拖尾特效")]
    public TrailRenderer trail;

    /// <summary>
    /// Apex height above the launch point, read by CalculateSpeed.
    /// </summary>
    public float jumpHeight;
    /// <summary>
    /// Rings passed since the last handled hit; drives the pass sounds, the trail and the smash
    /// check.
    /// </summary>
    public int crossCount = 0;
    //要跳的高度

    public string jumpPath = "jump3";
    private MeshFilter skin;
    private int skinIndex;
    /// <summary>
    /// 计算的速度
    /// </summary>
    private float speed;
    /// <summary>
    /// 计算的时间
    /// </summary>
    private float time;

    /// <summary>
    /// 开始的位置
    /// </summary>
    private Vector3 startPos;

    private bool isZhuang = false;


    private void Awake()
    {
        _instance = this;

    }

    /// <summary>
    /// 计算自由落体的专用运动方程，通过一个常量a，末速度v0（起始初速度为0）和位移s 可以求自由落体的时间t。
    /// </summary>
    private void Start()
    {
        startPos = transform.position;
        CalculateSpeed();
        skin = GetComponent<MeshFilter>();
    }

    public static Player _Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// 直接计算的竖直上抛的速度。垂直上抛的运动时间
    /// </summary>
    private void CalculateSpeed()
    {
        // From v² = 2ah, v = √(2ah), and t = √(2h/a) is the time to the apex. Example: g = 9.81
        // and h = 2 give speed ≈ 6.26 and time ≈ 0.64.
        float a = Mathf.Abs(Physics.gravity.y);
        speed = Mathf.Sqrt(a * 2 * jumpHeight);
        time = Mathf.Sqrt(2 * jumpHeight / a);
        Debug.Log("速度：" + speed + "时间：" + time);
    }

    public void PlayerDie()
    {
        AudioUtil.PlayJump("die4");
        SetPlayerMove(false);
        BarrierManager.isCanDrag = false;
        GameController._Instance.GameOver();

        TimerUtil.SetTimeOut(1.5f, () =>
        {
        });

    }

    /// <summary>
    /// 改更换皮肤
    /// </summary>
    public int ChangeSkin()
    {
        // Wraps to 0 past the last skin, so with three skins index 2 goes to 0; skinList must not
        // be empty.
        skinIndex++;
        if (skinIndex > skinList.Count - 1)
        {
            skinIndex = 0;
        }
        skin.sharedMesh = skinList[skinIndex].sharedMesh;
        return skinIndex;
    }

    /// <summary>
    /// 设置玩家物理移动
    /// </summary>
    /// <param name="isMove"></param>
    public void SetPlayerMove(bool isMove)
    {
        // Velocity is cleared either way; speed is zeroed when stopping, so a Jump tween that
        // completes afterwards launches with no upward speed, and it is recomputed on resume.
        rigBody.useGravity = isMove;
        rigBody.velocity = Vector3.zero;

        if (isMove)
        {
            CalculateSpeed();
        }
        else
        {
            speed = 0;
        }
    }

    /// <summary>
    /// 游戏重新开始到原先位置
    /// </summary>
    public void ResetPlayer()
    {
        transform.position = startPos;
        // A spike hit leaves the hit guard set, with no Jump to clear it.
        isZhuang = false;
    }

    /// <summary>
    /// 跳跃拖尾
    /// </summary>
    public void ShowTrail(bool isShow)
    {
        fire.gameObject.SetActive(isShow);
        if (isShow)
        {
            trail.startColor = new Color(1f, 212f / 255f, 148f / 255f);
            trail.endColor = new Color(1f, 92f / 255f, 88f / 255f);
        }
        else
        {
            trail.startColor = Color.white;
            trail.endColor = new Color(193f / 255f, 193f / 255f, 193f / 255f);
        }
    }

    public void AddCrossCount()
    {
        // Counts 1 to 8 each play their own sound and higher counts play none; from 2 on, the
        // trail turns warm.
        crossCount++;
        if (crossCount == 1)
        {
            AudioUtil.PlayJump("通过1");
        }
        if (crossCount == 2)
        {
            AudioUtil.PlayJump("通过2");
        }
        if (crossCount == 3)
        {
            AudioUtil.PlayJump("通过3");
        }
        if (crossCount == 4)
        {
            AudioUtil.PlayJump("通过4");
        }
        if (crossCount == 5)
        {
            AudioUtil.PlayJump("通过5");
        }
        if (crossCount == 6)
        {
            AudioUtil.PlayJump("通过6");
        }
        if (crossCount == 7)
        {
            AudioUtil.PlayJump("通过7");
        }
        if (crossCount == 8)
        {
            AudioUtil.PlayJump("通过8");
        }
        if (crossCount >= 2)
        {
            ShowTrail(true);
        }

    }

    /// <summary>
    /// 检查是否跳起来攻击
    /// </summary>
    /// <returns></returns>
    private bool CheckIsSuperDown()
    {
        // Both paths reset the count, so a streak applies to one hit only; the trail stays on for
        // a smash because SuperDie turns it off.
        if (crossCount >= 3)//3个跳起来的尖刺
        {
            crossCount = 0;
            return true;
        }
        ShowTrail(false);
        crossCount = 0;
        return false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isZhuang)
            return;
        // Set before the state and tag checks, so a hit on anything else leaves it true until a
        // Jump tween or ResetPlayer clears it.
        isZhuang = true;

        // A spike kills unless the streak smashes its ring; the ring script is looked up on the
        // parents of the hit object.
        if (GameController._Instance.GameState == GameState.Game && collision.gameObject.tag.Equals("ci"))
        {
            Vector3 zhuangji = collision.contacts[0].point;
            if (CheckIsSuperDown())
            {
                OneCircleItem circle = collision.gameObject.GetComponentInParent<OneCircleItem>();
                if (circle == null)//如果没有那么需要往前找一层获得圆圈脚本
                {
                    circle = UnityHelper.FindInParents<OneCircleItem>(collision.gameObject);
                }
                circle.SuperDie(zhuangji);
                Jump();
            }
            else
            {
                MyDebug.Log("游戏结束");
                PlayerDie();
            }
        }
        else if (GameController._Instance.GameState == GameState.Game && collision.gameObject.tag.Equals("yuan"))
        {
            Vector3 zhuangji = collision.contacts[0].point;
            if (CheckIsSuperDown())
            {
                OneCircleItem circle = collision.gameObject.GetComponentInParent<OneCircleItem>();
                if (circle == null)//如果没有那么需要往前找一层获得圆圈脚本
                {
                    circle = UnityHelper.FindInParents<OneCircleItem>(collision.gameObject);
                }
                circle.SuperDie(zhuangji);
                Jump();
            }
            else
            {
                Jump();
                AudioUtil.PlayJump("jump5");
            }

            //设置尖刺处粒子位置
            BarrierManager._Instance.PlayEffect(zhuangji);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        // The same hit guard as Enter, so the hit is handled once while the squash tween runs.
        if (isZhuang)
            return;

        // Covers a tile still touching once the guard clears, so a resting ball bounces again
        // without a new Enter; no bounce sound plays here.
        if (GameController._Instance.GameState == GameState.Game && collision.gameObject.tag.Equals("yuan"))
        {
            isZhuang = true;
            Vector3 zhuangji = collision.contacts[0].point;

            if (CheckIsSuperDown())
            {
                OneCircleItem circle = collision.gameObject.GetComponentInParent<OneCircleItem>();
                if (circle == null)//如果没有那么需要往前找一层获得圆圈脚本
                {
                    circle = UnityHelper.FindInParents<OneCircleItem>(collision.gameObject);
                }
                circle.SuperDie(zhuangji);
                Jump();
            }
            else
            {
                Jump();
            }

            //设置尖刺处粒子位置
            BarrierManager._Instance.PlayEffect(zhuangji);
        }

    }

    private void Jump()
    {
        // Squashes to half height over 0.05 s, then launches at speed and stretches over 0.05 s;
        // the guard clears only after both, so hits during the roughly 0.1 s tween are ignored.
        transform.DOScaleY(0.5f, 0.05f).OnComplete(() =>
        {
            rigBody.velocity = new Vector3(0, speed, 0);
            transform.DOScaleY(1.2f, 0.05f).OnComplete(() =>
            {
                isZhuang = false;
            });
        });
    }
}
