/*
 * Shows a best-score marker at a given disc's height and slides it away once it is 0.2 above the
 * player. ShowBestLine writes the score into the text and its shadow and moves the line to the
 * disc's y. Update reparents the line to the main camera and, after 0.5 s, tweens it sideways,
 * hides it and sends it back to startPos. ResetBestLine clears isReach so the sequence can run
 * again.
 */
using DG.Tweening;
using UnityEngine;

public class BestLine : MonoBehaviour {

    private Transform parent;           //AR相机父物体
    public TextMesh ui_bestScore;   //最佳分数文字
    public TextMesh bestScoreShadow; //投影
    private Vector3 startPos;       //初始位置
    private bool isReach;           //是否到达屏幕位置

    // Use this for initialization
    void Start () {
        //保齐Z轴数值
        startPos = new Vector3(0f, this.transform.position.y, -0.254f);
        // Finds Canvas by name once at Start.
        parent = GameObject.Find("Canvas").transform;
    }



    /// <summary>
    /// 显示最佳分数线
    /// </summary>
    /// <param name="tr">第bestScore个圆盘位置的transform</param>
    /// <param name="bestScore">最佳分数</param>
    public void ShowBestLine(Transform tr, int bestScore)
    {
        ui_bestScore.text = bestScore + string.Empty;
        bestScoreShadow.text = bestScore + string.Empty;

        this.gameObject.SetActive(true);
        var pos = this.transform.position;
        //Z轴不动 
        this.transform.localPosition = new Vector3(pos.x, tr.position.y, -0.254f);
        Debug.Log("显示最佳分数位置，pos = " + tr.position + "最佳分数：" + bestScore);
    }

    void Update () {
		if(isReach == false)
        {
            if(this.transform.position.y >= Player._Instance.transform.position.y + 0.2f)
            {
                // Parenting to the camera makes the line move with the view while it waits and
                // slides.
                this.transform.SetParent(Camera.main.transform);

                // Set before the 0.5 s delay, so this block runs once per pass.
                isReach = true;
                TimerUtil.SetTimeOut(0.5f, () =>
                {
                    // Moves local x to 1 over 2 s, then unparents the line and restores its start
                    // position so ShowBestLine can reuse it.
                    this.transform.DOLocalMoveX(1f, 2f).OnComplete(() =>
                    {
                        this.gameObject.SetActive(false);

                        this.transform.SetParent(null);
                        this.transform.position = startPos;
                    });
                });
            }
        }
	}

    /// <summary>
    /// 重置
    /// </summary>
    public void ResetBestLine()
    {
        this.gameObject.SetActive(false);
        this.transform.position = startPos;

        isReach = false;
    }
}
