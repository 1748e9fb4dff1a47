/*
 * Start menu panel. Its start button switches GameController to the Game state, which closes this
 * panel and starts play. The skin button asks Player for the next skin and shows the matching
 * button sprite. The lazy singleton loads the prefab and adds this component.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuPanel : BasePanel
{

    private static MenuPanel _instance;
    public static MenuPanel _Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = BasePanel.LoadGameObject("Prefabs/MenuPanel").AddComponent<MenuPanel>();
                _instance.PanelName = "MenuPanel";
                _instance.InitPro(false);
            }
            return _instance;
        }
    }

    public Button ui_startBtn;     //开始游戏按钮
    public Button ui_changeBtn;    //更换皮肤按钮

    private string path = "Textures/change_btn_";

    private void InitEvent()
    {
        ui_startBtn.onClick.AddListener(() =>
        {
            Debug.Log("开始游戏");
            // Setting the state runs ChangeGameState, which closes this panel, shows GamePanel and
            // starts player movement.
            GameController._Instance.GameState = GameState.Game;
        });
        ui_changeBtn.onClick.AddListener(() =>
        {
            // The return value of ChangeSkin is appended to Textures/change_btn_ to choose the
            // sprite; e.g. 2 gives Textures/change_btn_2.
            var num = Player._Instance.ChangeSkin();
            var name = path + num;
            SpriteUtil.SetImageFromCacheAbsolutePath(ui_changeBtn.GetComponent<Image>(), name, name);
        });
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
    }
}
