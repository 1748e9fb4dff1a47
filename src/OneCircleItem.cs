/*
 * Builds one ring of tiles, opens random gaps in it, places one spike, and tears the ring down
 * once the player is below it. Init must run its steps in order: InitCircle names each tile by its
 * angle slot, RandomKong hides slots by that name and lists the tiles left visible, and RandomCi
 * puts the spike on one of those. Teardown, from Update or SuperDie, goes through BeforeDestroy,
 * which disables and scatters the tiles, destroys the ring 1.5 s later, raises the score and asks
 * BarrierManager to check spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class OneCircleItem : MonoBehaviour
{

    private GameObject tile_singular;//单块
    private GameObject tile_double;

    private GameObject currCi;
    private List<GameObject> yuanList = new List<GameObject>();
    private List<GameObject> kongList = new List<GameObject>();

    public Material normal;
    private bool isUseful = true; //是否有用
    public GameObject superDownEffect;


    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="list">圆圈块的预制体</param>
    /// <param name="ci">刺的预制体</param>
    public void Init(List<GameObject> list, GameObject ci)
    {
        // A non-empty list needs at least two prefabs: index 0 is the single tile and index 1 the
        // double; an empty list leaves both null.
        if (list.Count > 0)
        {
            tile_singular = list[0];
            tile_double = list[1];
        }

        currCi = ci;

        InitCircle();
        RandomKong();
        RandomCi();
    }

    private void Update()
    {
        // isUseful is cleared in BeforeDestroy, so each ring is scored and torn down once.
        if (GameController._Instance.GameState == GameState.Game && isUseful)
        {
            if (transform.position.y > Player._Instance.transform.position.y)
            {
                BeforeDestroy();
                Player._Instance.AddCrossCount();
            }
        }

    }



    /// <summary>
    /// 一旦坠落完就变的没有意义了，可以回收
    /// </summary>
    public void IsUseful()
    {
        transform.SetParent(null);
        // isUseful is false when reached from BeforeDestroy, so the colliders go off and the
        // player falls through the scattering tiles.
        SetYuanActive(isUseful);
        StartCoroutine(wait1_5());
    }

    private IEnumerator wait1_5()
    {
        yield return new WaitForSeconds(1.5f);
        if (null != gameObject)
        {
            Destroy(gameObject);
        }
    }

    private void BeforeDestroy()
    {
        isUseful = false;
        IsUseful();
        GameController._Instance.Score++;
        BarrierManager._Instance.CheckSpawnBarrier();
    }

    /// <summary>
    /// 超级跳做的特效
    /// </summary>
    public void SuperDie(Vector3 pos)
    {
        AudioUtil.PlayJump("superDown2");
        GameObject go = GameObject.Instantiate(superDownEffect, pos, Quaternion.identity);
        go.gameObject.SetActive(true);

        for (int i = 0; i < yuanList.Count; i++)
        {
            MeshRenderer mr = yuanList[i].GetComponent<MeshRenderer>();
            mr.material = normal;
        }
        Player._Instance.ShowTrail(false);
        BeforeDestroy();
    }

    /// <summary>
    /// 设置圆圈块的显示与隐藏。并且设置类似坠落的特效
    /// </summary>
    /// <param name="isActive"></param>
    private void SetYuanActive(bool isActive)
    {
        for (int i = 0; i < yuanList.Count; i++)
        {
            yuanList[i].gameObject.GetComponent<Collider>().enabled = isActive;
            //有刚体那么往外面弹。没刚体就用这个代码往外弹
            Rigidbody ri = yuanList[i].gameObject.AddComponent<Rigidbody>();
            ri.useGravity = false;
            ri.AddForce(ri.transform.forward * 20);
            ri.angularVelocity = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-0.5f, 0.5f));
            TimerUtil.SetTimeOut(0.15f, () =>
            {
                ri.useGravity = true;
            });
        }
    }

    /// <summary>
    /// 初始化圆圈，创建不同角度的圆
    /// </summary>
    private void InitCircle()
    {
        // Eight slots at 45° steps cover 360°; both tiles of a slot take its index as their name,
        // which RandomKong uses as the slot key.
        for (int i = 0; i < 8; i++)
        {
            GameObject go_double = GameObject.Instantiate(tile_double, new Vector3(0, transform.position.y, 0), Quaternion.Euler(new Vector3(0, i * 45, 0)), this.transform);
            GameObject go_singular = GameObject.Instantiate(tile_singular, new Vector3(0, transform.position.y, 0), Quaternion.Euler(new Vector3(0, i * 45, 0)), this.transform);
            go_double.gameObject.SetActive(true);
            go_singular.gameObject.SetActive(true);
            go_double.name = i + string.Empty;
            go_singular.name = i + string.Empty;
            yuanList.Add(go_double);
            yuanList.Add(go_singular);
        }
    }


    /// <summary>
    /// 随机出来的圆圈
    /// </summary>
    private void RandomKong()
    {
        // Int Range excludes the max, so there are 2 to 4 draws from slots 0–7; draws can repeat,
        // hiding 1 to 4 slots and leaving at least 4 of the 8 visible.
        int count = UnityEngine.Random.Range(2, 5);//生成圆圈的个数

        for (int i = 0; i < count; i++)
        {
            int slot = Random.Range(0, yuanList.Count / 2);//从中随机显示哪些圆圈
            // On the first ring (score 0), slot 4 is shifted to 5, so slot 4 always stays closed
            // there.
            if (GameController._Instance.Score == 0 && slot == 4)//刚开始总有一个方向缺失
                slot++;
            int isBig = Random.Range(0, 100);

            for (int j = 0; j < yuanList.Count; j++)
            {
                if (yuanList[j].name == slot + string.Empty)
                {
                    if (isBig > 50)
                    {
                        yuanList[j].gameObject.SetActive(false);
                    }
                    else
                    {
                        yuanList[j].gameObject.SetActive(false);
                    }
                }
            }
        }

        // Only children still active and tagged "yuan" go into kongList, so it holds the visible
        // tiles that can carry the spike.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform t = this.transform.GetChild(i);
            if (t.tag.Equals("yuan") && t.gameObject.activeSelf)
            {
                kongList.Add(t.gameObject);
            }
        }
    }

    /// <summary>
    /// 设置缺遗留下来的刺
    /// </summary>
    private void RandomCi()
    {

        // Rings whose object name is "0", "1" or "2" get no spike.
        if (this.gameObject.name.Equals("0") || this.gameObject.name.Equals("1") || this.gameObject.name.Equals("2"))
        {
            return;
        }
        // kongList is non-empty as long as the tile prefabs are tagged "yuan", since at least four
        // slots stay visible; the spike is parented to the tile, so it falls with it.
        int r = Random.Range(0, kongList.Count);
        Transform location = kongList[r].transform;
        GameObject.Instantiate(currCi, location.position, location.rotation, location);
    }
}
