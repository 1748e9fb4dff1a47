using UnityEngine;

public class YunMove : MonoBehaviour {


    public Transform bg;
    public Transform yunParent;

    bool isMoved;
    private Vector3 startPos;
    //云移动速度
    public float yunSpeed=0.05f;

    // Use this for initialization
    void Start () {
        startPos = transform.localPosition;
        this.transform.SetParent(yunParent);
    }
	
	// Update is called once per frame
	void Update () {
        //云移动相关
        if (!UnityHelper.GetInstance().IsInView(transform.position))
        {
            // isMoved keeps the cloud from being moved again every frame while it stays out of
            // view.
            if (!isMoved)
            {
                isMoved = true;
                Vector3 pos = bg.position;
                // Roughly even chance of reappearing on the left or right, level with the
                // background.
                int y = Random.Range(0, 99);
                if (y < 50)
                {
                    transform.position = new Vector3(-0.13f, pos.y, -0.6f);
                }
                else
                {
                    transform.position = new Vector3(0.13f, pos.y, -0.6f);
                }
            }
        }
        else
        {
            isMoved = false;
        }
    }
}
