/*
 * These tests drive a logged-on race through touches and keys and read the results on the wheels,
 * the HUD labels, the bomb markers and the revive panels. Each one builds its own Play, and server
 * setup changes the race length or the starting ingots. Time is advanced in frames of 1/30 s, so
 * frame counts in the assertions translate directly into seconds.
 */
using CommonDll;
using UnityEngine;
using Xunit;

// Driving, the race HUD, bombs, crash and revive.
public class RaceTests
{
    /// <summary>
    /// Touches are placed at each button's world x and y.
    /// </summary>
    static Vector2 At(UIButton button) => new Vector2(button.transform.position.x, button.transform.position.y);

    [Fact]
    public void FingersAndKeysDriveTheWheels()
    {
        using Play play = new Play().LogOn();
        play.StartRace();
        ControlPanel control = play.peer.controlPanel;
        CarControl car = play.Player.carControl;

        car.wheelBack.isGrounded = true;
        // Two touches at once: run and left must give forward torque and the same negative steer
        // on both front wheels.
        Input.SetTouches(At(control.runUIButton), At(control.leftUIButton));
        play.Frames(3);
        Assert.True(car.wheelBack.motorTorque > 0);
        Assert.True(car.wheelL.steerAngle < 0 && car.wheelR.steerAngle == car.wheelL.steerAngle);
        Assert.Equal(UIButtonColor.State.Pressed, control.runUIButton.state);

        // With the rear wheel still turning forward, pressing back is expected to brake with
        // torque 50, not to drive in reverse.
        car.wheelBack.rpm = 200;
        Input.SetTouches(At(control.backUIButton), At(control.rightUIButton));
        play.Frames(3);
        Assert.Equal(50f, car.wheelBack.brakeTorque);
        Assert.True(car.wheelL.steerAngle > 0);

        // 减速炸弹期间前进没有动力
        car.wheelBack.rpm = 0;
        play.Player.isBomb1 = true;
        Input.SetTouches(At(control.runUIButton));
        play.Frames(2);
        Assert.True(car.wheelBack.motorTorque <= 0);
        play.Player.isBomb1 = false;

        Input.SetTouches();
        // Keys apply only when isPhoneControl is false; finally restores it even if an assertion
        // fails.
        GameData.isPhoneControl = false;
        try
        {
            Input.SetKey(KeyCode.W, true);
            Input.SetKey(KeyCode.A, true);
            play.Frames(3);
            Assert.True(car.wheelBack.motorTorque > 0);
            Assert.True(car.wheelL.steerAngle < 0);
        }
        finally
        {
            GameData.isPhoneControl = true;
        }
    }

    [Fact]
    public void HudShowsDistanceSpeedCountdownAndMarkers()
    {
        using Play play = new Play(setup: s => s.GameTimeCount = 60).LogOn();
        play.StartRace();
        ControlPanel control = play.peer.controlPanel;
        play.Frames(1);
        Assert.Equal("[00FF00]01:00", control.timeDown.text);
        Assert.All(play.Player.bombNoControlList, m => Assert.False(m.gameObject.activeSelf));

        play.Player.carControl.wheelBack.rpm = 300;
        play.Frames(30);
        // With rpm 300 the HUD reads 56 km/h; 56.5 / 3.6 ≈ 15.7 m in one second, inside the 14 to
        // 16.5 range checked next.
        Assert.Equal("56KM/H", control.currentSpeed.text);
        // 约 56.5 km/h 行驶 1 秒
        Assert.InRange(GameData.GetCurrentRecord(), 14, 16.5);

        // 读倒计时时离整秒半秒，开始的回包落在哪一帧都一样
        play.Frames(30 * 14 + 15);
        // By now 1 + 30 + 435 = 466 frames have run, about 15.5 s, leaving about 44.5 s of a 60 s
        // race.
        Assert.StartsWith("[3FBF00]00:45", control.timeDown.text);
        // Another 300 frames: the first marker is shown and the second is not yet.
        play.Frames(30 * 10);
        Assert.True(play.Player.bombNoControlList[0].gameObject.activeSelf);
        Assert.False(play.Player.bombNoControlList[1].gameObject.activeSelf);

        play.Frames(30 * 25);
        // After 1516 frames, about 50.5 s, about 9.5 s remain.
        Assert.Equal("[D42A00]00:10", control.timeDown.text);
        // 时间到：撞毁，没有剩余时间可复活，直接结束
        play.Until(() => play.Player.gameEndPanel.gameObject.activeSelf);
        // Exactly one DataCode message is sent when the race ends.
        Assert.Single(play.Sent(C2SOperationCode.DataCode));
        Assert.All(play.Player.bombNoControlList, m => Assert.False(m.gameObject.activeSelf));
    }

    [Fact]
    public void BombsSlowOrReverseAndShowTheirNames()
    {
        using Play play = new Play(setup: s => s.GameTimeCount = 3600).LogOn();
        ControlPanel control = play.peer.controlPanel;
        Vector3 left = control.leftUIButton.transform.localPosition;
        Transform car = play.Player.carControl.transform;
        Bomb near = GameObject.Find("Bomb0").GetComponent<Bomb>();
        Assert.True(GameObject.Find("Bomb1") != null);
        play.Frames(2);
        Assert.Equal(2, play.Player.bombNamePanel.transform.childCount);
        Assert.True(play.Player.bombNamePanel.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(play.Player.bombNamePanel.transform.GetChild(1).gameObject.activeSelf);

        // 炸弹出现 1 秒后才生效：之前碰到没有效果
        car.position = near.transform.position;
        play.Frames(2);
        Assert.False(play.Player.isBomb1 || play.Player.isBomb2);
        // Moving away and waiting 30 frames gives the bomb its one second before it can act.
        car.position = Vector3.zero;
        play.Frames(30);
        car.position = near.transform.position;
        play.Frames(2);
        // The bomb that was hit is destroyed, so its reference compares equal to null.
        Assert.True(near == null);
        // 一次碰撞只有一种效果（车轮不参与触发）
        Assert.NotEqual(play.Player.isBomb1, play.Player.isBomb2);
        play.Frames(30 * 7);
        car.position = GameObject.Find("Bomb1").transform.position;
        play.Frames(2);
        Assert.NotEqual(play.Player.isBomb1, play.Player.isBomb2);

        play.StartRace();
        bool slowSeen = false, reverseSeen = false;
        // The effect is chosen at random, so rounds repeat until slow and reverse have each been
        // seen.
        while (!slowSeen || !reverseSeen)
        {
            play.Frames(30 * 7);
            play.Player.SetBomb();
            play.Frames(1);
            if (play.Player.isBomb1)
            {
                slowSeen = true;
                Assert.StartsWith("减速剩余", control.runBomb1Label.text);
                // Slow is still active 151 frames after SetBomb and gone at 182.
                play.Frames(30 * 5);
                Assert.True(play.Player.isBomb1);
                play.Frames(31);
                Assert.False(play.Player.isBomb1 || control.runBomb1Label.gameObject.activeSelf);
            }
            else
            {
                reverseSeen = true;
                // Reverse swaps the controls: the right button sits where the left one was, and
                // the positions are restored 152 frames after SetBomb.
                Assert.Equal(left, control.rightUIButton.transform.localPosition);
                Assert.StartsWith("反向剩余", control.bomb2Label.text);
                play.Frames(30 * 5 + 1);
                Assert.Equal(left, control.leftUIButton.transform.localPosition);
            }
        }
    }

    [Fact]
    public void CrashOffersReviveWithGrowingCost()
    {
        using Play play = new Play(setup: s => s.StartIngot = 25).LogOn();
        play.StartRace();
        GameData.SetCurrentRecord(500);
        // Dropping the car to y = -21 brings up the revive panel.
        play.Player.carControl.transform.localPosition = new Vector3(0, -21, 0);
        play.Until(() => play.Player.reviviePanel.gameObject.activeSelf);
        ReviviePanel revive = play.Player.reviviePanel;
        Assert.Equal("500", revive.record.text);
        Assert.Equal("1", revive.currentPosition.text);
        // Expected text is the revive count, 1, then the cost, 10.
        Assert.Equal("1 10", revive.revivieText.text);

        Play.Click(revive.okButton);
        play.Until(() => play.Player.isPlaying);
        Assert.Equal(15, GameData.GetIngot());
        Assert.True(GameData.isRevivePrompt);
        Assert.StartsWith("提速阶段", play.Player.movePromptPanel.promptText.text);
        double record = GameData.GetCurrentRecord();
        play.Player.carControl.wheelBack.rpm = 300;
        play.Frames(30);
        // While the revive prompt is up, distance does not grow even at rpm 300; after 150 more
        // frames it does.
        Assert.Equal(record, GameData.GetCurrentRecord());
        // 复活后新建的场景里，标记也要到时间才显示
        Assert.All(play.Player.bombNoControlList, m => Assert.False(m.gameObject.activeSelf));
        play.Frames(30 * 5);
        Assert.False(GameData.isRevivePrompt);
        Assert.True(GameData.GetCurrentRecord() > record);

        play.Player.carControl.wheelBack.rpm = 0;
        play.Player.DoCrash();
        play.Until(() => play.Player.reviviePanel.gameObject.activeSelf);
        Assert.EndsWith("2 20", play.Player.reviviePanel.revivieText.text);
        // 红点不足：显示红点不足面板，关闭后回到复活面板
        Play.Click(play.Player.reviviePanel.okButton);
        Assert.True(play.Player.ingotLessPanel.gameObject.activeSelf);
        Play.Click(play.Player.ingotLessPanel.closeButton);
        Assert.True(play.Player.reviviePanel.gameObject.activeSelf);

        // Declining the revive ends the race, with a single DataCode sent.
        Play.Click(play.Player.reviviePanel.cancelButton);
        play.Until(() => play.Player.gameEndPanel.gameObject.activeSelf);
        Assert.Single(play.Sent(C2SOperationCode.DataCode));
    }
}
