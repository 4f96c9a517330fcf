/*
 * Runs the client against a GameServer on loopback, or against no server or a listener that never
 * answers, and checks what the panels show and what the client sends. Each test builds a Play that
 * a using statement disposes at the end. The game moves forward through Until, which runs frames
 * until a condition holds, and Frames, which runs a set number of them. Clicks go through
 * Play.Click. Play.Sent reads back what the client sent for one operation code, and each entry is
 * indexed by parameter position. The server's Players dictionary is only read or changed while its
 * lock is held.
 */
using System.Net;
using System.Net.Sockets;
using CommonDll;
using UnityEngine;
using Xunit;

// The game against the server stand-in over loopback.
public class NetworkTests
{
    /// <summary>
    /// StartOil 4 and StartIngot 9 appear on the panel as "4/5" and "9", and GameTimeCount 90 and
    /// GameOilCount 2 land in GameData, so the setup values reach the client. The stored player is
    /// found by the stub's fixed device id.
    /// </summary>
    [Fact]
    public void LogOnShowsThePlayerAndAppliesConfig()
    {
        using Play play = new Play(setup: s => { s.StartOil = 4; s.StartIngot = 9; s.GameTimeCount = 90; s.GameOilCount = 2; }).LogOn();
        Player stored;
        lock (play.server.Players) stored = play.server.Players[SystemInfo.deviceUniqueIdentifier];

        PlayerPanel panel = play.Player.playerPanel;
        Assert.Equal(stored.Nick, panel.nickName.text);
        Assert.Equal("0M", panel.bestRecord.text);
        Assert.Equal("4/5", panel.oilLabel.text);
        Assert.Equal("9", panel.ingotLabel.text);
        Assert.Equal("0M", play.Player.gameStartPanel.bestRecord.text);
        Assert.True(play.Player.gameStartPanel.positionNotInPosition.activeSelf);
        Assert.Equal("2", play.Player.gameStartPanel.oilLabel.text);
        Assert.Equal(90, GameData.gameTimeCount);
        Assert.Equal(2, GameData.gameOilCount);
        Assert.False(play.peer.connectNetwork.gameObject.activeSelf);
        // 场景开始就播放引擎声和背景音乐
        Assert.True(play.Player.runAudioSource.isPlaying && play.Player.backgroundAudioSource.isPlaying);
    }

    [Fact]
    public void NewerServerOffersTheUpdate()
    {
        using Play play = new Play(setup: s => s.Version = 8);
        // With Version 8 on the server, the select dialog offers offline play on the left and the
        // update on the right. The right button opens the server's DownloadUrl and quits.
        SelectPanel select = play.peer.selectPanel;
        play.Until(() => select.gameObject.activeSelf);

        Assert.StartsWith("游戏有更新", select.selectText.text);
        Assert.Equal("进入单机", select.leftButtonText.text);
        Assert.Equal("我要更新", select.rightButtonText.text);
        Play.Click(select.rightButton);
        Assert.Equal(play.server.DownloadUrl, Application.openedUrl);
        Assert.True(Application.isQuit);
    }

    [Fact]
    public void NoServerOffersOfflineModeAndReconnects()
    {
        // A free port with nothing listening makes the connection fail, so the dialog offers to
        // reconnect or to play offline.
        int port = Play.FreePort();
        using Play play = new Play(withServer: false, port: port);
        SelectPanel select = play.peer.selectPanel;
        play.Until(() => select.gameObject.activeSelf);
        Assert.Equal("无法连接服务器，是否进入单机模式？", select.selectText.text);
        Assert.Equal("重连网络", select.leftButtonText.text);

        // 重连网络：服务器回来后重新连接并登陆
        GameServer server = new GameServer();
        // The server starts on that same port before the click, so the reconnect finds it. The
        // finally block stops the server even when an assertion fails.
        server.Start(port);
        try
        {
            Play.Click(select.leftButton);
            Assert.True(play.peer.connectNetwork.gameObject.activeSelf);
            play.LogOn();
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void OfflineModeRacesAtOnceWithoutTimeOrChat()
    {
        using Play play = new Play(withServer: false, port: Play.FreePort());
        SelectPanel select = play.peer.selectPanel;
        play.Until(() => select.gameObject.activeSelf);
        Assert.Equal("进入单机", select.rightButtonText.text);

        // The right button enters offline mode, and two more frames pass before the time label is
        // read.
        Play.Click(select.rightButton);
        play.Until(() => play.Player != null && play.Player.isPlaying);
        play.Frames(2);
        Assert.Equal("[00ff00]单机模式不限时", play.peer.controlPanel.timeDown.text);
        play.peer.chatPanel.inputText.text = "hi";
        Play.Click(play.peer.chatPanel.sendButton);
        Assert.Contains("[ff0000]【系统】单机模式下无法发送聊天消息！", play.peer.chatPanel.textList.lines);
    }

    [Fact]
    public void SilentServerIsGivenUpAfterFiveSeconds()
    {
        // Port 0 lets the system pick a free port. The listener accepts connections but never
        // answers, so only the client's own timeout can end the wait.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            using Play play = new Play(withServer: false, port: ((IPEndPoint)silent.LocalEndpoint).Port);
            // At 30 frames a second, 140 frames are about 4.7 s and 160 are about 5.3 s, on either
            // side of the five seconds in the test's name. The dialog must still be hidden after
            // the first wait and shown after the second.
            play.Frames(140);
            Assert.False(play.peer.selectPanel.gameObject.activeSelf);
            play.Frames(20);
            Assert.Equal("无法连接服务器，是否进入单机模式？", play.peer.selectPanel.selectText.text);
        }
        finally
        {
            silent.Stop();
        }
    }

    [Fact]
    public void StartNeedsOil()
    {
        using Play play = new Play(setup: s => s.StartOil = 0).LogOn();
        // With no oil, start shows the oil-less panel over the start panel and sends nothing, even
        // five frames later.
        Play.Click(play.Player.gameStartPanel.startButton);
        Assert.True(play.Player.oilLessPanel.gameObject.activeSelf);
        Assert.True(play.Player.gameStartPanel.gameObject.activeSelf);
        play.Frames(5);
        Assert.Empty(play.Sent(C2SOperationCode.StartGameCode));

        // Oil is raised on the server and in GameData alike so both sides agree. The start then
        // sends one StartGameCode and takes one oil locally, from 3 to 2.
        lock (play.server.Players) play.server.Players[SystemInfo.deviceUniqueIdentifier].Oil = 3;
        GameData.SetOil(3);
        Play.Click(play.Player.gameStartPanel.startButton);
        play.Until(() => play.Player.isPlaying);
        Assert.Single(play.Sent(C2SOperationCode.StartGameCode));
        Assert.True(play.peer.controlPanel.gameObject.activeSelf);
        Assert.Equal(2, GameData.GetOil());
        Assert.Equal(enGameStatueCount.Play, GameData.gameStatueCount);
    }

    [Fact]
    public void RaceEndSendsTheCheckedDistanceAndShowsRanks()
    {
        using Play play = new Play(setup: s => s.StartOil = 4).LogOn();
        play.StartRace();
        // 1234.7 is sent and shown as 1234 with the fraction dropped. sent[0] must equal
        // GameCtrol2 applied to that same text.
        GameData.SetCurrentRecord(1234.7);
        play.Player.DoGameCtrol1();
        GameEndPanel end = play.Player.gameEndPanel;
        play.Until(() => end.gameObject.activeSelf);

        var sent = play.Sent(C2SOperationCode.DataCode)[0];
        string record = "1234";
        Assert.Equal(record, sent[1]);
        Assert.Equal(CommonFunction.GameCtrol2(ref record), sent[0]);
        Assert.Equal("1234M", end.record.text);
        // With only this player on the server, both position labels read 1.
        Assert.Equal("1", end.position.text);
        Assert.Equal("1", end.currentPosition.text);
        Assert.Equal("1234M", play.Player.playerPanel.bestRecord.text);
        Assert.StartsWith("您本局排名进入了前3名", play.peer.promptPanel.proptText.text);
        play.Until(() => play.Player.gamePositionPanel.positionList[0].record.text == "1234");

        Play.Click(play.peer.promptPanel.commitButton);
        Play.Click(end.startButton);
        // StartRace sent the first StartGameCode, so the restart from the end panel makes the
        // count 2.
        play.Until(() => play.Sent(C2SOperationCode.StartGameCode).Count == 2);
    }

    [Fact]
    public void NicknameChangeTakenAndTooLong()
    {
        using Play play = new Play().LogOn();
        // A second player already holds the nick, so the first change fails with the taken message
        // and the shown nick stays as it was.
        lock (play.server.Players) play.server.Players["other"] = new Player { DeviceId = "other", Account = "9", Nick = "车神" };
        PlayerPanel panel = play.Player.playerPanel;

        Play.Click(panel.changeNickButton);
        panel.newNickName.text = "车神";
        Play.Click(panel.commoitButton);
        play.Until(() => play.peer.promptPanel.gameObject.activeSelf);
        Assert.Equal("昵称被占用，修改失败！", play.peer.promptPanel.proptText.text);
        Assert.NotEqual("车神", panel.nickName.text);

        Play.Click(panel.changeNickButton);
        panel.newNickName.text = "闪电";
        Play.Click(panel.commoitButton);
        play.Until(() => panel.nickName.text == "闪电");
        Assert.Equal("闪电", GameData.nickName);

        // A 21-character nick is refused before sending: the ChangeNickName count stays at the two
        // earlier requests.
        play.Player.ChangeNickName(new string('长', 21));
        play.Frames(5);
        Assert.Equal(2, play.Sent(C2SOperationCode.ChangeNickName).Count);
    }

    [Fact]
    public void LogOnResumesTheGameInProgress()
    {
        using Play play = new Play().LogOn();
        play.StartRace();
        // 断线后重连，按本地状态继续：Start 重发开始，Revivie 重试复活，End 重发结束，否则回到开始页
        void Reconnect(enGameStatueCount statue)
        {
            // Sets the local status, drops the connection, waits for the select dialog and presses
            // reconnect. It then waits until the peer is connected and the waiting panel has
            // closed.
            GameData.gameStatueCount = statue;
            play.peer.photonPeer.Disconnect();
            play.Until(() => play.peer.selectPanel.gameObject.activeSelf);
            Play.Click(play.peer.selectPanel.leftButton);
            play.Until(() => play.peer.photonPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Connected && !play.peer.connectNetwork.gameObject.activeSelf);
        }
        // Start resends the start, giving two StartGameCode together with the one from StartRace.
        // Revivie then sends one revive, and End sends the record set just before, 300, and opens
        // the end panel.
        Reconnect(enGameStatueCount.Start);
        play.Until(() => play.Sent(C2SOperationCode.StartGameCode).Count == 2);
        Reconnect(enGameStatueCount.Revivie);
        play.Until(() => play.Sent(C2SOperationCode.Revivie).Count == 1);
        GameData.SetCurrentRecord(300);
        Reconnect(enGameStatueCount.End);
        play.Until(() => play.Player.gameEndPanel.gameObject.activeSelf);
        Assert.Equal("300", play.Sent(C2SOperationCode.DataCode)[0][1]);

        // After the finished race and its prompt, a Start status no longer resends: the start
        // panel shows and the count stays at 2.
        Play.Click(play.peer.promptPanel.commitButton);
        Reconnect(enGameStatueCount.Start);
        play.Until(() => play.Player.gameStartPanel.gameObject.activeSelf);
        Assert.Equal(2, play.Sent(C2SOperationCode.StartGameCode).Count);
    }
}
