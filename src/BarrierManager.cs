/*
 * Builds and drives the stack of disc units the player moves through, plus the two pillar columns
 * beside it. InitBarrier lays down targetCount * 2 units going downward from lastY. Each
 * CheckSpawnBarrier call counts one hit: every targetCount hits spawn another wave, and every
 * second wave alternately drops zhu1 or zhu2. Shared counters switch the disc template every 41
 * spawned units, the spike type every 16, and the pillar mesh once 40 mesh assignments build up.
 * ResetBarrier zeroes lastY and the counters so the next InitBarrier rebuilds from y = 0, and
 * Update spins the stack from horizontal mouse drags during the Game state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BarrierManager : MonoBehaviour
{
    private static BarrierManager _instance;
    /// <summary>
    /// Returns the cached instance, or else the component on a scene object named BarrierManager;
    /// if there is no such object, a new empty one is created with a fresh component whose
    /// inspector fields (zhu1, zhu2, bestLine, the lists) are unset.
    /// </summary>
    public static BarrierManager _Instance
    {
        get
        {
            if (null == _instance)
            {
                var obj = GameObject.Find("BarrierManager");
                if (null == obj)
                {
                    obj = new GameObject("BarrierManager");
                    _instance = obj.AddComponent<BarrierManager>();
                }
                else
                {
                    _instance = obj.GetComponent<BarrierManager>();
                }
            }
            return _instance;
        }
    }


    [Header("一个圆盘单位")]
    public GameObject UnitItem;

    [Header("柱子父物体")]
    public Transform zhu1;
    public Transform zhu2;

    [Header("弹跳特效")]
    public GameObject lightEffect;

    [Header("最佳分数线")]
    public BestLine bestLine;

    private Vector2 currPos;  //手指当前的位置
    private Vector2 lastPos;  //上一次手指按下时的X坐标
    /// <summary>
    /// Vertical gap between consecutive units; every spawn lowers lastY by this amount.
    /// </summary>
    private float itemHeight = 0.25f;
    /// <summary>
    /// MoveDownZhu lowers a pillar by twice this value, 5 units.
    /// </summary>
    private float zhuHeight = 2.5f;
    /// <summary>
    /// Y of the next unit to spawn; it starts at 0 and only decreases until ResetBarrier sets it
    /// back.
    /// </summary>
    private float lastY = 0;
    /// <summary>
    /// Hits since the last wave; reaching targetCount spawns the next wave.
    /// </summary>
    public int currCount = 0;
    /// <summary>
    /// Hits since the last pillar drop; reaching targetCount * 2 drops one pillar.
    /// </summary>
    private int currZhu = 0;
    /// <summary>
    /// Chooses which pillar drops next; it is flipped just before each drop, so the first drop
    /// moves zhu1.
    /// </summary>
    private bool isMoveZhu1 = false;
    private Vector3 zhu1start;
    private Vector3 zhu2start;

    /// <summary>
    /// 当前已经生成了的圆盘数量
    /// </summary>
    private int totalYuanCount = 0;

    /// <summary>
    /// 最佳分数
    /// </summary>
    private int bestScore;           

    /// <summary>
    /// 当前的圆盘类型 比如这次出来的是1-8
    /// </summary>
    private List<GameObject> currYuanTemplate = new List<GameObject>();
    private int yuanIndex = 0;      //类型序号 从外面传入的参数
    private int yuanColorCount = 0; //这个类型的颜色序号
    private string yuanPath = "Prefabs/yuan/";


    /// <summary>
    /// 柱子网格
    /// </summary>
    [Header("柱子网格")]
    public List<MeshFilter> zhuList = new List<MeshFilter>();
    private int zhuIndex = 0;  //柱子类型序号
    private int zhuColorCount = 0; //这个颜色序号
    private MeshFilter currZhuTemplate;   //当前柱子类型
    private List<MeshFilter> Zhu1List = new List<MeshFilter>();
    private List<MeshFilter> Zhu2List = new List<MeshFilter>();

    /// <summary>
    /// Maps a template index 1-8 to its two hidden template instances, so each index is loaded from
    /// Resources only once.
    /// </summary>
    private Dictionary<int, List<GameObject>> yuanDic = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// 所有的地刺类型
    /// </summary>
    [Header("所有的地刺类型")]
    public List<GameObject> ciList = new List<GameObject>();     //地刺数组
    private GameObject currCi;      //当前的地刺类型
    private int ciIndex = 0;
    private int ciColorCount = 0;


    #region 相关参数设置

    /// <summary>
    /// 滑动系数
    /// </summary>
    public float touchArgument = 1f;

    /// <summary>
    /// 每一波出现的圆盘数量
    /// </summary>
    public int targetCount = 4;
    #endregion

    #region 自带的Unity回调方法

    void Start()
    {
        // These are world positions, which ResetBarrier writes back to undo every pillar drop.
        zhu1start = zhu1.transform.position;
        zhu2start = zhu2.transform.position;

        // Start can run before InitBarrier has picked a spike type, so the current index is used.
        currCi = ciList[ciIndex];
        // currCi is the ciList entry itself, so this renames that list object.
        currCi.name = "ci1";

        bestScore = PlayerPrefs.GetInt("BestScore", 5);  //获取最佳分数 第一次玩游戏的话就是5分显示最低的分数
    }

    /// <summary>
    /// 生成下一轮预制物
    /// </summary>
    public void SpawnBarrier()
    {
        // The unit prefab is loaded from Resources if the inspector left it empty; InitMap has the
        // same fallback.
        if (null == UnitItem)
        {
            UnitItem = Resources.Load("Prefabs/Unit") as GameObject;
        }

        Quaternion quat1 = this.transform.rotation;


        for (int i = 0; i < targetCount; i++)
        {
            // Position is world y = lastY; e.g. after InitMap's 8 units lastY is -2, so a wave of
            // 4 lands at -2, -2.25, -2.5 and -2.75.
            var go = Instantiate(UnitItem, new Vector3(0, lastY, 0), quat1, this.transform);  //旋转的时候已经调整好了方向
            go.transform.SetAsLastSibling();  //设置为最后一个 防止新生成挡在上面，旋转的时候会很奇怪

            lastY -= itemHeight;
            go.name = "yuan";

            yuanColorCount++;
            ciColorCount++;

            // The counter has to reach 41 before it resets, so one template covers 41 units; each
            // switch also shifts the background hue by 0.3.
            if (yuanColorCount > 40)
            {
                yuanColorCount = 0;    //向颜色数组中取颜色
                currYuanTemplate = GetCurrentYuan();
                GameController._Instance.AdjustBgColor(0.3f);
            }
            // Once the counter reaches 16, a new spike type is picked, always different from the
            // current one.
            if (ciColorCount > 15)
            {
                ciColorCount = 0;
                currCi = GetCurrentCi();
            }

            // Counting every unit lets the best-score line appear at the unit whose running number
            // equals the stored best score.
            AddTotalYuanCount(go.transform);
            go.GetComponent<OneCircleItem>().Init(currYuanTemplate,currCi);

            go.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 一开始进入游戏时的预制物初始化
    /// </summary>
    public void InitBarrier()
    {
        StartCoroutine("InitMap");
    }

    /// <summary>
    /// 协同程序 生成各种预制物
    /// </summary>
    /// <returns></returns>
    IEnumerator InitMap()
    {
        /*一开始生成全部预制物*/

        //获得柱子列表
        if (Zhu1List.Count == 0)
        {
            // Filled once, including inactive children; later runs reuse the same MeshFilter
            // lists.
            zhu1.GetComponentsInChildren<MeshFilter>(true, Zhu1List);
        }
        if (Zhu2List.Count == 0)
        {
            zhu2.GetComponentsInChildren<MeshFilter>(true, Zhu2List);
        }
        //圆盘空白体
        if (null == UnitItem)
        {
            UnitItem = Resources.Load("Prefabs/Unit") as GameObject;
        }

        // Advances the disc template (the first call gives index 1), then sets a random spike
        // index 0-3 that GetCurrentCi moves away from.
        currYuanTemplate = GetCurrentYuan();
        ciIndex = Random.Range(0, 4);
        currCi = GetCurrentCi();
        for (int i = 0; i < targetCount * 2; i++)
        {
            // Unlike SpawnBarrier, this uses identity rotation, and the counters rise without the
            // switch checks, so all targetCount * 2 initial units share one template and spike.
            GameObject go = Instantiate(UnitItem, new Vector3(0, lastY, 0), Quaternion.identity, transform);
            lastY -= itemHeight;

            // One unit per end of frame, so the first stack builds over targetCount * 2 frames;
            // the unit is named, counted and initialised after the wait.
            yield return new WaitForEndOfFrame();

            go.name = i + string.Empty;
            yuanColorCount++;
            ciColorCount++;

            AddTotalYuanCount(go.transform);
            go.GetComponent<OneCircleItem>().Init(currYuanTemplate,currCi);

            go.gameObject.SetActive(true);
        }

        // The integer Random.Range excludes 5, so zhuList has to hold entries 0-4.
        zhuIndex = Random.Range(0, 5);   //随机一个类型
        currZhuTemplate = zhuList[zhuIndex];
        for (int i = 0; i < Zhu1List.Count; i++)
        {
            // Every segment of both columns gets the same mesh, and zhuColorCount grows by the
            // total segment count.
            Zhu1List[i].sharedMesh = currZhuTemplate.sharedMesh;
            zhuColorCount += 1;
        }
        for (int i = 0; i < Zhu2List.Count; i++)
        {
            Zhu2List[i].sharedMesh = currZhuTemplate.sharedMesh;
            zhuColorCount += 1;
        }

        yield return null;
    }
    #endregion

    /// <summary>
    /// 获取圆盘类型
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetCurrentYuan()
    {
        // Cycles through 1..8; e.g. 8 wraps back to 1.
        yuanIndex++;

        if (yuanIndex > 8)
        {
            yuanIndex = 1;
        }
        List<GameObject> retList;

        if (yuanDic.TryGetValue(yuanIndex, out retList))
        {
            return retList;
        }
        else
        {
            // On a cache miss, loads Prefabs/yuan/<n>A and <n>B, instantiates each under this
            // transform, hides it and stores the pair that OneCircleItem.Init receives.
            retList = new List<GameObject>();
            for (int i = 0; i < 2; i++)
            {
                string currAddress = string.Empty;
                if (i == 0)
                {
                    currAddress = yuanPath + yuanIndex + "A";
                }
                else if (i == 1)
                {
                    currAddress = yuanPath + yuanIndex + "B";
                }
                GameObject item = Instantiate(Resources.Load<GameObject>(currAddress), this.transform);
                item.SetActive(false);
                retList.Add(item);
            }
        }
        // Only reached on a cache miss, because a hit returns early, so Add never meets a
        // duplicate key.
        yuanDic.Add(yuanIndex, retList);
        return retList;
    }

    /// <summary>
    /// 增加当前产生的圆盘总数量
    /// </summary>
    /// <param name="tr"></param>
    private void AddTotalYuanCount(Transform tr)
    {
        // The best score is read again for every unit, so a best saved during the run through
        // GameController.Score changes which count triggers the line; e.g. with best 5 the line
        // shows at the fifth unit created.
        totalYuanCount++;

        bestScore = PlayerPrefs.GetInt("BestScore", 5);
        if(totalYuanCount == bestScore)
        {
            //显示最佳分数线
            bestLine.ShowBestLine(tr,bestScore);
        }
    }

    /// <summary>
    /// 获取地刺类型 获取不一样的
    /// </summary>
    public GameObject GetCurrentCi()
    {
        // Rerolls until the index differs from the current one; e.g. current 2 can give 0, 1 or 3.
        // Random.Range(0, 4) never returns 4, so ciList needs at least four entries.
        int currCiID = ciIndex;
        while (currCiID == ciIndex)
        {
            ciIndex = Random.Range(0, 4);
        }
        return ciList[ciIndex];
    }

    /// <summary>
    /// 落下已经用过的柱子 也只在这里刷新颜色
    /// </summary>
    public void MoveDownZhu()
    {
        Vector3 pos;
        // Lowers the localPosition of the pillar picked by isMoveZhu1 by 5 units, then gives that
        // pillar new meshes.
        if (isMoveZhu1)
        {
            pos = zhu1.transform.localPosition;
            zhu1.transform.localPosition = new Vector3(pos.x, pos.y - zhuHeight * 2, pos.z);

            RefreshZhuZi(1);
        }
        else
        {
            pos = zhu2.transform.localPosition;
            zhu2.transform.localPosition = new Vector3(pos.x, pos.y - zhuHeight * 2, pos.z);

            RefreshZhuZi(2);
        }
    }

    /// <summary>
    /// 刷新对应的柱子的颜色
    /// </summary>
    /// <param name="index"></param>
    private void RefreshZhuZi(int index)
    {
        // First moves to a different pillar mesh, so every refresh changes the look; the
        // 40-assignment check can switch it again partway through the column, which leaves that
        // column with two meshes.
        RandomZhuColor();
        currZhuTemplate = zhuList[zhuIndex];
        if (index == 1)
        {
            for (int i = 0; i < Zhu1List.Count; i++)
            {
                Zhu1List[i].sharedMesh = currZhuTemplate.sharedMesh;
                zhuColorCount++;

                if (zhuColorCount >= 40)
                {
                    Debug.Log("柱子颜色已经40格了，现在换一个");
                    RandomZhuColor();
                    currZhuTemplate = zhuList[zhuIndex];
                    zhuColorCount = 0;
                }
            }
        }
        else if (index == 2)
        {
            for (int i = 0; i < Zhu2List.Count; i++)
            {
                Zhu2List[i].sharedMesh = currZhuTemplate.sharedMesh;
                zhuColorCount++;
                if (zhuColorCount >= 40)
                {
                    Debug.Log("柱子颜色已经40格了，现在换一个");
                    RandomZhuColor();
                    currZhuTemplate = zhuList[zhuIndex];
                    zhuColorCount = 0;
                }
            }
        }
    }

    /// <summary>
    /// 随机一个柱子颜色
    /// </summary>
    private void RandomZhuColor()
    {
        // Rerolls until the index differs; the new index is 0-4.
        var index = zhuIndex;
        while (index == zhuIndex)
        {
            zhuIndex = Random.Range(0, 5);
        }
    }

    /// <summary>
    /// 跳跃点击特效 滴滴滴
    /// </summary>
    /// <param name="pos"></param>
    public void PlayEffect(Vector3 pos)
    {
        // One effect object is reused: each call moves it to the hit point and activates it.
        lightEffect.transform.position = pos;
        lightEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// 检测是否要生产下一波预制物  每向上撞击一次就 修改一次当前的数值以此进行判断
    /// </summary>
    public void CheckSpawnBarrier()
    {
        // With targetCount 4, hits 4, 8, 12... spawn a wave and hits 8, 16... drop a pillar; on
        // those shared hits the spawn runs before the drop.
        currZhu++;
        currCount++;
        if (currCount == targetCount)   //最开始四个预制物用完之后，生成下一轮的预制物 和 落下已经用过的柱子
        {
            currCount = 0;
            SpawnBarrier();
        }
        if (currZhu == targetCount * 2)    //八组全部用完之后才会落下
        {
            currZhu = 0;
            // Flipped before the move, so the first drop lowers zhu1 and later drops alternate
            // between the pillars.
            isMoveZhu1 = !isMoveZhu1;

            MoveDownZhu();
        }
    }

    /// <summary>
    /// 重新游戏
    /// </summary>
    public void ResetBarrier()
    {
        // Unity's Destroy takes effect at the end of the frame, so tagged units still exist for
        // the rest of this call.
        DestroyAllBarrier();

        zhu1.position = zhu1start;
        zhu2.position = zhu2start;

        isMoveZhu1 = false;

        // Clears a pause left on through the static flag that GamePanel toggles.
        isCanDrag = true;

        currCount = 0;
        currZhu = 0;

        // The next units start again at y = 0; the rebuild itself happens when GameController
        // switches to Menu and calls InitBarrier.
        lastY = 0;

        // Picks the next disc template, pillar index and spike, and zeroes each one's counter.
        currYuanTemplate = GetCurrentYuan();
        yuanColorCount = 0;

        RandomZhuColor();
        currZhuTemplate = zhuList[zhuIndex];
        zhuColorCount = 0;

        currCi = GetCurrentCi();
        ciColorCount = 0;

        bestLine.ResetBestLine();
        
        // Zeroed so the best-score line can trigger again in the rebuilt stack.
        totalYuanCount = 0;


    }

    /// <summary>
    /// 销毁场景上所有的预制物
    /// </summary>
    private void DestroyAllBarrier()
    {
        // Only objects tagged barrier are removed.
        GameObject[] all = GameObject.FindGameObjectsWithTag("barrier");
        foreach (var item in all)
        {
            Destroy(item.gameObject);
        }
    }


    #region 滑动控制 核心
    /// <summary>
    /// Static, so every instance shares it, and GamePanel's pause button writes it.
    /// </summary>
    public static bool isCanDrag = true;
    void Update()
    {
        if (isCanDrag && GameController._Instance.GameState == GameState.Game)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastPos = Input.mousePosition;          //记录初始触摸点位置
            }

            if (Input.GetMouseButton(0))
            {
                currPos = Input.mousePosition;         //实时记录触点位置
                // angle * sign equals lastPos.x - currPos.x; e.g. moving from x 100 to 130 turns
                // the stack -30 * touchArgument degrees about its local up axis, and updating
                // lastPos means each frame applies only its own movement.
                float angle = Mathf.Abs(lastPos.x - currPos.x);      //用触摸点实时位置减去上一次的位置得到一次的差值
                float sign = Mathf.Sign(lastPos.x - currPos.x);
                lastPos = currPos;                     //更新触摸点上一次的位置

                transform.Rotate(Vector2.up, angle * sign * touchArgument);
            }
        }        
    }
    #endregion
}
