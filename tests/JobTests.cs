/*
 * Plays the example game through Play and GameScene and checks one behaviour in each test against
 * the scene's singletons, the captured console output and PlayerPrefs. Each test begins with
 * Play.Start, which clears saved scores, seeds the random generator and reloads the scene. Tests
 * advance time with GameScene.Wait and Play.Until. Sounds, ads and shares are checked as lines
 * printed to Play.Output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, played on the example's scene.
/// </summary>
public class JobTests
{
    private static BarrierManager Tower => BarrierManager._Instance;

    /// <summary>
    /// The background image's hue, from 0 to 1, recovered from its colour with RGBToHSV.
    /// </summary>
    private static float Hue
    {
        get
        {
            Color.RGBToHSV(GameController._Instance.bg.color, out float h, out _, out _);
            return h;
        }
    }

    [Fact]
    public void Start_TowerOfEightDiscsWithGapsAndSpikes_PillarsSkinned_MenuShown()
    {
        Play.Start();
        var rings = Play.Rings;
        Assert.Equal(8, rings.Length);
        // Every ring has a gap, but none within a degree of the ball, so the first fall lands on a
        // tile; seed 3 puts one spike on each of the last five rings.
        Assert.All(rings, r => Assert.NotEmpty(Play.Gaps(r)));
        Assert.All(rings, r => Assert.DoesNotContain(Play.Gaps(r), a => Math.Abs(Play.FromBall(a)) < 1));
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 1 }, rings.Select(r => Play.Spikes(r).Length));
        // Every segment of both pillars, inactive ones included, must share one mesh, and that
        // mesh must be one of those in zhuList.
        var segments = new List<MeshFilter>();
        var more = new List<MeshFilter>();
        Tower.zhu1.GetComponentsInChildren(true, segments);
        Tower.zhu2.GetComponentsInChildren(true, more);
        var mesh = Assert.Single(segments.Concat(more).Select(s => s.sharedMesh).Distinct());
        Assert.Contains(mesh, Tower.zhuList.Select(z => z.sharedMesh));
        Assert.True(MenuPanel._Instance.gameObject.activeSelf);
        Assert.False(GamePanel._Instance.gameObject.activeSelf);
        Assert.False(GameOverPanel._Instance.gameObject.activeSelf);
    }

    [Fact]
    public void StartButton_ShowsHud_BallFalls_AdsRequested()
    {
        Play.Start();
        Assert.True(GameScene.Click("startBtn"));
        GameScene.Wait(0.2f);
        Assert.True(GamePanel._Instance.gameObject.activeSelf);
        Assert.False(MenuPanel._Instance.gameObject.activeSelf);
        // Being below 0.45 after 0.2 s shows that the ball has started falling.
        Assert.True(Play.Ball.position.y < 0.45f);
        Assert.Contains("Ads: banner requested", Play.Output.ToString());
        Assert.Contains("Ads: interstitial requested", Play.Output.ToString());
    }

    [Fact]
    public void ChangeSkin_MovesBallMeshAndButtonSpriteToNextSkin_AndWraps()
    {
        Play.Start();
        // Each click steps to the next skin index, 1, then 2, then back to 0, and both the ball's
        // mesh and the button's sprite name must follow it.
        foreach (int skin in new[] { 1, 2, 0 })
        {
            GameScene.Click("changeBtn");
            Assert.Same(Player._Instance.skinList[skin].sharedMesh, Play.Ball.GetComponent<MeshFilter>().sharedMesh);
            Assert.Equal("change_btn_" + skin, MenuPanel._Instance.ui_changeBtn.GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void Drag_TurnsTowerByPixelsTimesTouchArgument_OnlyInPlayAndNotPaused()
    {
        Play.Start();
        // Before start, a 30-pixel drag does nothing. In play, the tower turns by minus pixels
        // times touchArgument, so 30 × 0.5 gives -15 degrees. While paused, the drag again does
        // nothing.
        GameScene.Drag(30);
        Assert.Equal(0, GameScene.Angle(Tower.transform), 2);
        GameScene.Click("startBtn");
        Tower.touchArgument = 0.5f;
        GameScene.Drag(30);
        Assert.Equal(-15, GameScene.Angle(Tower.transform), 2);
        GameScene.Click("suspendBtn");
        GameScene.Drag(30);
        Assert.Equal(-15, GameScene.Angle(Tower.transform), 2);
    }

    [Fact]
    public void Ball_BouncesOffTile()
    {
        Play.Start();
        GameScene.Click("startBtn");
        Assert.True(Play.Until(() => Player._Instance.rigBody.velocity.y > 0, 1));
        float launch = Play.Ball.position.y;
        Assert.InRange(launch, 0.06f, 0.08f);
        Assert.Contains("Sound: jump5", Play.Output.ToString());
        Assert.True(Play.Until(() => Play.Ball.position.y > 0.4f, 1));
        // Within a second, the ball never climbs more than jumpHeight, plus 0.01 of slack, above
        // its launch point.
        Assert.False(Play.Until(() => Play.Ball.position.y > launch + Player._Instance.jumpHeight + 0.01f, 1));
    }

    [Fact]
    public void RingPassed_BreaksAway_ScoresOne_SavesBest_NewWaveEveryFour_PillarDropsEveryEight()
    {
        Play.Start();
        GameScene.Click("startBtn");
        for (int score = 1; score <= 8; score++)
        {
            var top = Play.Rings[0];
            Play.PassRing();
            Assert.Equal(score, Play.Score);
            Assert.Null(top.transform.parent);
            Assert.Equal(score.ToString(), GamePanel._Instance.ui_scoreText.text);
            Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
            // Integer division adds a wave of four rings at each multiple of four: score 3 leaves
            // 5 rings, score 4 gives 8 again, score 7 leaves 5 and score 8 gives 8.
            Assert.Equal(8 + 4 * (score / 4) - score, Play.Rings.Length);
            // The first pillar drops from 0 to -5 only at the eighth ring, while the second stays
            // at -2.5 throughout.
            Assert.Equal(score < 8 ? 0 : -5, Tower.zhu1.position.y);
            Assert.Equal(-2.5f, Tower.zhu2.position.y);
        }
        Assert.NotSame(Tower.zhu1.GetComponentInChildren<MeshFilter>().sharedMesh, Tower.zhu2.GetComponentInChildren<MeshFilter>().sharedMesh);
    }

    [Fact]
    public void ThreeRingsInARow_SmashTheNextTile()
    {
        // Under seed 1, a single turn to -135 degrees lets the ball fall through enough rings to
        // smash a tile. It reaches a score of 8 without a bounce sound and without ending the
        // game.
        Play.Start(1);
        GameScene.Click("startBtn");
        Play.Until(() => Player._Instance.rigBody.velocity.y > 0.5f, 2);
        Play.Output.GetStringBuilder().Clear();
        Play.TurnTo(-135);
        Assert.True(Play.Until(() => Play.Output.ToString().Contains("superDown2"), 3));
        Assert.Equal(8, Play.Score);
        Assert.DoesNotContain("jump5", Play.Output.ToString());
        Assert.Equal(GameState.Game, GameController._Instance.GameState);
    }

    [Fact]
    public void Spike_EndsGame_BallStops_GameOverShowsBest_InterstitialFollows()
    {
        Play.Start();
        Play.DieOnSpike();
        // The ball stops dead, with gravity off and no vertical speed. Saved scores were cleared,
        // so the best shown equals this score, and the interstitial only comes after a further 1.6
        // s.
        Assert.False(Player._Instance.rigBody.useGravity);
        Assert.Equal(0, Player._Instance.rigBody.velocity.y);
        Assert.True(GameOverPanel._Instance.gameObject.activeSelf);
        Assert.False(GamePanel._Instance.gameObject.activeSelf);
        Assert.Equal(Play.Score.ToString(), GameOverPanel._Instance.ui_bestScore.text);
        Assert.Contains("Sound: die4", Play.Output.ToString());
        Assert.DoesNotContain("interstitial shown", Play.Output.ToString());
        GameScene.Wait(1.6f);
        Assert.Contains("Ads: interstitial shown", Play.Output.ToString());
    }

    [Fact]
    public void Restart_ScoreZero_BallAndCameraBack_NewTower_Menu()
    {
        Play.Start();
        // Restart resets the score and its text, puts the ball back at 0.5 and the camera at its
        // starting height. A second later the new rings, named 0 to 7 top first, are in place and
        // dragging is allowed again.
        var cameraStart = Camera.main.transform.position;
        Play.DieOnSpike();
        GameScene.Wait(1);
        Assert.True(GameScene.Click("restartBtn"));
        Assert.Equal(0, Play.Score);
        Assert.Equal("0", GamePanel._Instance.ui_scoreText.text);
        Assert.Equal(0.5f, Play.Ball.position.y);
        Assert.Equal(cameraStart.y, Camera.main.transform.position.y, 3);
        GameScene.Wait(1);
        Assert.Equal(new[] { "0", "1", "2", "3", "4", "5", "6", "7" }, Play.Rings.Select(r => r.name));
        Assert.True(MenuPanel._Instance.gameObject.activeSelf);
        Assert.False(GameOverPanel._Instance.gameObject.activeSelf);
        Assert.True(BarrierManager.isCanDrag);
        GameScene.Click("startBtn");
        Assert.True(Play.Until(() => Player._Instance.rigBody.velocity.y > 0, 1));
    }

    [Fact]
    public void Share_SharesScreenshot()
    {
        Play.Start();
        Play.DieOnSpike();
        GameScene.Wait(1);
        Assert.True(GameScene.Click("shareBtn"));
        // Sharing is checked only as a line printed to the console.
        Assert.Contains("Share: a screenshot of the screen", Play.Output.ToString());
    }

    [Fact]
    public void Pause_FreezesPlay_Resume_GoesOn()
    {
        Play.Start();
        GameScene.Click("startBtn");
        GameScene.Wait(0.1f);
        GameScene.Click("suspendBtn");
        // While paused, the ball's height must not change over a full second, and the pause button
        // keeps its pressed sprite until the second click.
        float height = Play.Ball.position.y;
        GameScene.Wait(1);
        Assert.Equal(height, Play.Ball.position.y);
        Assert.Equal("suspend_btn_click", GamePanel._Instance.ui_suspendBtn.GetComponent<Image>().sprite.name);
        GameScene.Click("suspendBtn");
        GameScene.Wait(0.1f);
        Assert.NotEqual(height, Play.Ball.position.y);
        Assert.Equal("suspend_btn_normal", GamePanel._Instance.ui_suspendBtn.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SoundToggle_MutesSounds_IsBlockedWhilePaused()
    {
        Play.Start();
        GameScene.Click("startBtn");
        GameScene.Click("soundBtn");
        Assert.Equal("voice_btn_click", GamePanel._Instance.ui_soundBtn.GetComponent<Image>().sprite.name);
        Play.Output.GetStringBuilder().Clear();
        GameScene.Wait(2);
        Assert.DoesNotContain("Sound:", Play.Output.ToString());
        GameScene.Click("suspendBtn");
        // While paused, the sound button does not toggle: mute stays on, and only a click after
        // resuming unmutes.
        GameScene.Click("soundBtn");
        Assert.True(GameController.isMute);
        GameScene.Click("suspendBtn");
        GameScene.Click("soundBtn");
        Assert.False(GameController.isMute);
        Assert.Equal("voice_btn_normal", GamePanel._Instance.ui_soundBtn.GetComponent<Image>().sprite.name);
        GameScene.Wait(2);
        Assert.Contains("Sound: jump5", Play.Output.ToString());
    }

    [Fact]
    public void TestButton_MovesBackgroundHue_TurningBackAtZeroAndOne()
    {
        Play.Start();
        GameScene.Click("startBtn");
        float hue = Hue;
        // Each click moves the hue by 0.3 and turns back at the ends. It goes down from h to h -
        // 0.3 and stops at 0, then climbs through 0.3, 0.6 and 0.9. It stops at the top, which
        // reads back as 0 since hue 1 and 0 are the same colour, then goes down to 0.7.
        foreach (float expected in new[] { hue - 0.3f, 0, 0.3f, 0.6f, 0.9f, 0, 0.7f })
        {
            GameScene.Click("testBtn");
            GameScene.Wait(1.6f);
            Assert.Equal(expected, Hue, 2);
        }
    }

    [Fact]
    public void BestLine_StandsAtDiscOfBestScore_GoesOnceBallPassesIt()
    {
        Play.Start();
        var line = Tower.bestLine;
        Assert.True(line.gameObject.activeSelf);
        // With saved scores cleared, the line still shows 5 and stands level with the fifth ring
        // from the top.
        Assert.Equal("5", line.ui_bestScore.text);
        Assert.Equal(Play.Rings[4].transform.position.y, line.transform.position.y);
        GameScene.Click("startBtn");
        while (Play.Ball.position.y > line.transform.position.y - 0.2f)
        {
            Play.PassRing();
        }
        Assert.True(Play.Until(() => !line.gameObject.activeSelf, 3));
    }

    [Fact]
    public void CameraFieldOfView_WidensOnTallerScreen_StaysOnDesignAndWiderOnes()
    {
        // 1125 × 2436, scaled to the design width of 750, is 750 × 1624, which is taller than
        // 1334. The field of view therefore grows to 50 × 1624 / 1334, about 60.9, while the
        // design size and the wider 1536 × 2048 keep 50.
        Play.Start(1, 1125, 2436);
        Assert.Equal(50f * 1624 / 1334, Camera.main.fieldOfView, 2);
        Play.Start();
        Assert.Equal(50f, Camera.main.fieldOfView, 2);
        Play.Start(3, 1536, 2048);
        Assert.Equal(50f, Camera.main.fieldOfView, 2);
    }

    [Fact]
    public void Cloud_OutOfView_ComesBackBesideBackground()
    {
        Play.Start();
        var cloud = GameObject.Find("cloud").transform;
        GameScene.Click("startBtn");
        // Once the cloud falls below height 1, it has been moved back into view, 0.13 to one side
        // at depth -0.6.
        Assert.True(Play.Until(() => cloud.position.y < 1, 1));
        Assert.Equal(0.13f, Math.Abs(cloud.position.x), 3);
        Assert.Equal(-0.6f, cloud.position.z, 3);
        Assert.True(UnityHelper.GetInstance().IsInView(cloud.position));
    }

    [Fact]
    public void Effects_BounceEffectHides_SmashEffectDestroyed_WhenParticlesEnd()
    {
        Play.Start();
        GameScene.Click("startBtn");
        Assert.True(Play.Until(() => Tower.lightEffect.activeSelf, 1));
        Assert.True(Play.Until(() => !Tower.lightEffect.activeSelf, 0.6f));
        // A smashed ring leaves one EffectAutoDestroy object, which is gone after a further
        // second.
        Play.Rings[0].SuperDie(Play.Ball.position);
        GameScene.Wait(0.1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<EffectAutoDestroy>());
        GameScene.Wait(1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<EffectAutoDestroy>());
    }
}
