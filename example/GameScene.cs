// The engine's part of the start: builds in code the scene's objects and the prefabs that the
// scripts find or are handed (blank placeholders for art, plain box colliders), runs frames on the
// engine stand-in, and carries out the typed commands. The tests load this same scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Each simulated frame advances this much, so Wait(1) runs 60 frames; Wait, Click and Drag all
    /// step by exactly this amount.
    /// </summary>
    public const float FrameTime = 1f / 60;

    /// <summary>
    /// The tiles' distance from the tower's axis; the ball stands there, above slot 4.
    /// </summary>
    public const float TileRadius = 0.3f;

    /// <summary>
    /// Only these three buttons get a sprite when Panel builds them, each mapped to a texture name
    /// under Textures/; other buttons get a null sprite.
    /// </summary>
    private static readonly Dictionary<string, string> startSprites = new Dictionary<string, string>
    {
        { "changeBtn", "change_btn_0" }, { "suspendBtn", "suspend_btn_normal" }, { "soundBtn", "voice_btn_normal" }
    };

    /// <summary>
    /// Load makes a new holder each time and sets it inactive before parenting anything to it, so
    /// every prefab and asset parked under it is inactive in the hierarchy.
    /// </summary>
    private static Transform assets;

    /// <summary>
    /// Clears what a previous load left, then makes the scene, GameController's object first.
    /// </summary>
    public static void Load()
    {
        // These static flags outlive the cleared scene, so they are reset here; otherwise a later
        // Load would start with the drag or mute state the last run left.
        Engine.Clear();
        BarrierManager.isCanDrag = true;
        GameController.isMute = false;
        var holder = new GameObject("Assets");
        holder.SetActive(false);
        assets = holder.transform;

        var controllerObject = new GameObject("GameController");
        var controller = controllerObject.AddComponent<GameController>();
        controller.adsDemo = controllerObject.AddComponent<AdsDemo>();
        // Click and Look find this object by the name Canvas, so the name must stay exactly that.
        new GameObject("Canvas");

        var tower = new GameObject("BarrierManager").AddComponent<BarrierManager>();
        // Each pillar gets five segments at local y -0.25, -0.75 … -2.25; the second sits 2.5
        // lower, so its segments continue the same 0.5 spacing from world y -2.75 to -4.75.
        tower.zhu1 = Pillar("zhu1", 0);
        tower.zhu2 = Pillar("zhu2", -2.5f);
        for (int i = 0; i < 5; i++)
        {
            tower.zhuList.Add(MeshAsset("zhu" + i));
        }
        for (int i = 0; i < 4; i++)
        {
            tower.ciList.Add(Box(Child("ci" + i, assets, "ci"), new Vector3(0, 0.05f, TileRadius), new Vector3(0.08f, 0.06f, 0.08f)));
        }
        tower.lightEffect = new GameObject("LightEffect");
        tower.lightEffect.SetActive(false);
        Effect(tower.lightEffect, 0.5f).AddComponent<EffectAutoHide>();
        var line = new GameObject("BestLine");
        line.SetActive(false);
        tower.bestLine = line.AddComponent<BestLine>();
        tower.bestLine.ui_bestScore = Child("bestScore", line.transform).AddComponent<TextMesh>();
        tower.bestLine.bestScoreShadow = Child("bestScoreShadow", line.transform).AddComponent<TextMesh>();
        tower.touchArgument = 1;
        tower.targetCount = 4;

        var ball = new GameObject("Player");
        // The ball sits TileRadius out on the negative z side, the direction (0, 0, -1), which
        // Angle's formula gives as 180 degrees.
        ball.transform.position = new Vector3(0, 0.5f, -TileRadius);
        var skin = ball.AddComponent<MeshFilter>();
        var body = ball.AddComponent<Rigidbody>();
        body.useGravity = false;
        // With gravity off and X and Z frozen, the body can move only along y; Look reports that y
        // as the ball height.
        body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        ball.AddComponent<SphereCollider>().radius = 0.05f;
        var player = ball.AddComponent<Player>();
        player.rigBody = body;
        player.trail = ball.AddComponent<TrailRenderer>();
        player.fire = Child("fire", ball.transform);
        player.fire.SetActive(false);
        player.jumpHeight = 0.4f;
        for (int i = 0; i < 3; i++)
        {
            player.skinList.Add(MeshAsset("skin" + i));
        }
        skin.sharedMesh = player.skinList[0].sharedMesh;

        var camera = new GameObject("Main Camera");
        // The virtual camera records its offset to the ball when it starts, here (0, 0.4, -1.5)
        // from the ball at (0, 0.5, -0.3), and keeps it each frame, so this position sets the
        // follow distance.
        camera.transform.position = new Vector3(0, 0.9f, -1.8f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CinemachineVirtualCamera>().Follow = ball.transform;
        controller.cameraAdjust = camera.AddComponent<CameraAdjust>();
        var bg = Child("bg", camera.transform);
        bg.transform.localPosition = new Vector3(0, 0, 3);
        controller.bg = bg.AddComponent<SpriteRenderer>();
        controller.bg.color = new Color(0.55f, 0.8f, 1f);

        var cloud = new GameObject("cloud");
        cloud.transform.position = new Vector3(0.13f, 1.4f, -0.6f);
        var yun = cloud.AddComponent<YunMove>();
        yun.bg = bg.transform;
        yun.yunParent = new GameObject("Yun").transform;

        var unit = Child("Unit", assets, "barrier");
        var item = unit.AddComponent<OneCircleItem>();
        item.normal = new Material { name = "normal" };
        item.superDownEffect = Effect(Child("SuperDownEffect", assets), 1).AddComponent<EffectAutoDestroy>().gameObject;
        Resources.Add("Prefabs/Unit", unit);
        // Each A collider spans local z 0.2 to 0.4 (center 0.3, depth 0.2) and each B spans 0.4 to
        // 0.6, so B sits just outside A and is wider, 0.3 against 0.22.
        for (int i = 1; i <= 8; i++)
        {
            Resources.Add("Prefabs/yuan/" + i + "A", Box(Child(i + "A", assets, "yuan"), new Vector3(0, 0, TileRadius), new Vector3(0.22f, 0.04f, 0.2f)));
            Resources.Add("Prefabs/yuan/" + i + "B", Box(Child(i + "B", assets, "yuan"), new Vector3(0, 0, TileRadius + 0.2f), new Vector3(0.3f, 0.04f, 0.2f)));
        }
        // These sprites must be registered before the panels below, because Panel loads the button
        // sprites from Resources while building them.
        foreach (var name in new[] { "change_btn_0", "change_btn_1", "change_btn_2", "suspend_btn_normal", "suspend_btn_click", "voice_btn_normal", "voice_btn_click" })
        {
            Resources.Add("Textures/" + name, new Sprite { name = name });
        }
        Panel("MenuPanel", "startBtn", "changeBtn");
        Panel("GamePanel", "scoreText", "suspendBtn", "soundBtn", "logo", "testBtn");
        Panel("GameOverPanel", "restartBtn", "shareBtn", "bestScore", "panel", "gameOver", "title");
        foreach (var name in new[] { "jump5", "die4", "superDown2", "通过1", "通过2", "通过3", "通过4", "通过5", "通过6", "通过7", "通过8" })
        {
            Resources.Add("Audio/" + name, new AudioClip { name = name });
        }
    }

    private static GameObject Child(string name, Transform parent, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        return go;
    }

    private static MeshFilter MeshAsset(string name)
    {
        var filter = Child(name, assets).AddComponent<MeshFilter>();
        filter.sharedMesh = new Mesh { name = name };
        return filter;
    }

    private static Transform Pillar(string name, float y)
    {
        var pillar = new GameObject(name);
        pillar.transform.position = new Vector3(0, y, 0);
        for (int i = 0; i < 5; i++)
        {
            Child("segment", pillar.transform).AddComponent<MeshFilter>().transform.localPosition = new Vector3(0, -0.25f - 0.5f * i, 0);
        }
        return pillar.transform;
    }

    private static GameObject Box(GameObject go, Vector3 center, Vector3 size)
    {
        go.AddComponent<MeshRenderer>();
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return go;
    }

    private static GameObject Effect(GameObject go, float duration)
    {
        go.AddComponent<ParticleSystem>().duration = duration;
        return go;
    }

    /// <summary>
    /// A panel prefab: buttons (…Btn) with an Image, texts (…Text, bestScore), and plain elements
    /// parked off screen for the panels' slide-in.
    /// </summary>
    private static void Panel(string name, params string[] children)
    {
        // Children are typed by name: scoreText and bestScore get a Text reading 0, shareBtn gets
        // a Button, an Image with no sprite and ShareNative, and logo is moved 900 to the left.
        var panel = Child(name, assets);
        foreach (var childName in children)
        {
            var child = Child(childName, panel.transform);
            if (childName.EndsWith("Btn"))
            {
                child.AddComponent<Button>();
                child.AddComponent<Image>().sprite = startSprites.TryGetValue(childName, out var sprite) ? Resources.Load<Sprite>("Textures/" + sprite) : null;
                if (childName == "shareBtn")
                {
                    child.AddComponent<ShareNative>();
                }
            }
            else if (childName.EndsWith("Text") || childName == "bestScore")
            {
                child.AddComponent<Text>().text = "0";
            }
            else
            {
                child.transform.localPosition = Vector3.left * 900;
            }
        }
        Resources.Add("Prefabs/" + name, panel);
    }

    public static void Wait(float seconds)
    {
        // The count is rounded to whole frames: Wait(0.5) runs 30 steps, Wait(0.02) runs 1 (1.2
        // rounds down), and anything under half a frame runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>
    /// Clicks the active button of that name under the Canvas; false when there is none.
    /// </summary>
    public static bool Click(string name)
    {
        var buttons = new List<Button>();
        // Passing false leaves out inactive buttons and those under inactive parents, so a hidden
        // panel's button cannot be clicked.
        GameObject.Find("Canvas").GetComponentsInChildren(false, buttons);
        var button = buttons.FirstOrDefault(b => b.name == name);
        button?.onClick.Invoke();
        // A frame is stepped even when no button matched, so a failed click still advances time.
        Engine.Step(FrameTime);
        return button != null;
    }

    /// <summary>
    /// Presses, moves the pointer that many pixels sideways over five frames, and releases.
    /// </summary>
    public static void Drag(float pixels)
    {
        // The press and the release each take a frame around five moves, seven frames in all;
        // Drag(100) puts the pointer at +20, +40, +60, +80 and +100 pixels right of screen center.
        var start = new Vector3(Screen.width / 2f, Screen.height / 2f);
        Input.mousePosition = start;
        Input.SetMouseButton(true);
        Engine.Step(FrameTime);
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = start + new Vector3(pixels * i / 5, 0);
            Engine.Step(FrameTime);
        }
        Input.SetMouseButton(false);
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// Which way a transform faces about the tower's axis, in degrees; the ball stands at 180.
    /// </summary>
    public static float Angle(Transform transform)
    {
        var forward = transform.forward;
        // Degrees from -180 to 180, measured from +z toward +x: forward (0, 0, 1) gives 0, (1, 0,
        // 0) gives 90 and (0, 0, -1) gives 180.
        return MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI;
    }

    /// <summary>
    /// The screen as text.
    /// </summary>
    public static string Look()
    {
        var text = new StringBuilder();
        // The lines below read each singleton's _Instance and Camera.main, so all of them must
        // exist by the time Look is called.
        Describe(GameObject.Find("Canvas").transform, string.Empty, text);
        foreach (var mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
        {
            text.AppendLine("3D text " + mesh.name + ": " + mesh.text);
        }
        text.AppendLine($"ball height: {Player._Instance.transform.position.y:F2}");
        text.AppendLine($"tower angle: {Angle(BarrierManager._Instance.transform):F0}");
        text.AppendLine("background: " + GameController._Instance.bg.color);
        text.AppendLine($"field of view: {Camera.main.fieldOfView:F1}");
        return text.ToString();
    }

    private static void Describe(Transform parent, string indent, StringBuilder text)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            // Inactive children are skipped with their whole subtree, so only active branches are
            // listed.
            if (child.gameObject.activeSelf)
            {
                // A Text's content wins over an Image's sprite name; a child with neither is
                // printed by name alone, and each level adds two spaces of indent.
                string label = child.GetComponent<Text>()?.text ?? child.GetComponent<Image>()?.sprite?.name;
                text.AppendLine(indent + child.name + (label == null ? string.Empty : ": " + label));
                Describe(child, indent + "  ", text);
            }
        }
    }
}
