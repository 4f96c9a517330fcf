/*
 * Drives the client's panels after a normal logon against the loopback server, and checks what
 * they show, what they send and how they pause the game. A pause shows as Time.timeScale 0 while a
 * panel is open and 1 after it closes. A sliding panel's background has localScale.y 1 when shown
 * and 0 when hidden. Timed waits are counted in frames at 30 a second, such as 60 * 30 for one
 * minute. Server data is seeded through the setup lambda or under the Players lock, and server
 * messages are pushed through its Push methods.
 */
using System.Collections.Generic;
using System.Linq;
using CommonDll;
using UnityEngine;
using Xunit;

// The panels around the race.
public class PanelTests
{
    /// <summary>
    /// Uses the nick as key, device id and account alike, so each seeded player appears under its
    /// own name with the given best record.
    /// </summary>
    static void AddPlayer(GameServer server, string nick, int best)
    {
        lock (server.Players) server.Players[nick] = new Player { DeviceId = nick, Account = nick, Nick = nick, BestRecord = best };
    }

    [Fact]
    public void LeaderboardFillsRanksClearsStaleRowsAndPauses()
    {
        using Play play = new Play(setup: s => { AddPlayer(s, "A", 300); AddPlayer(s, "B", 200); AddPlayer(s, "C", 100); }).LogOn();
        List<PrePosition> rows = play.Player.gamePositionPanel.positionList;
        // Three players with 300, 200 and 100 fill the first three rows in that order, and the
        // fourth row is blank.
        Assert.Equal(new[] { "A", "B", "C", "" }, rows.Take(4).Select(r => r.nickName.text));

        // With B and C removed, the 250 race ranks second behind A's 300. The third row, which
        // showed C, must now be cleared rather than left stale.
        lock (play.server.Players) { play.server.Players.Remove("B"); play.server.Players.Remove("C"); }
        play.StartRace();
        GameData.SetCurrentRecord(250);
        play.Player.DoGameCtrol1();
        play.Until(() => rows[1].record.text == "250");
        Assert.Equal(GameData.nickName, rows[1].nickName.text);
        Assert.Equal("", rows[2].nickName.text);

        Play.Click(play.peer.promptPanel.commitButton);
        GamePositionPanel panel = play.Player.gamePositionPanel;
        // Opening the leaderboard pauses the game and hides multPanels. Closing it slides the
        // background back to 0 and restores both.
        Play.Click(panel.showButton);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(play.Player.multPanels.activeSelf);
        play.Until(() => panel.backGround.localScale.y == 1);
        Play.Click(panel.hideButton);
        play.Until(() => panel.backGround.localScale.y == 0);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(play.Player.multPanels.activeSelf);
    }

    [Fact]
    public void ChatPausesRefusesEmptyCoolsDownAndMasks()
    {
        using Play play = new Play().LogOn();
        ChatPanel chat = play.peer.chatPanel;
        // 聊天关闭时收到的消息（登陆时的提示）让聊天按钮缩放，打开聊天后停止
        Transform move = play.Player.chatMoveObject.transform;
        // Tracks the chat button's largest x scale over six frames. A value above 1.2 shows that
        // it pulses for the message received while chat was closed.
        float top = 0;
        for (int i = 0; i < 6; i++)
        {
            play.Frames(1);
            top = System.Math.Max(top, move.localScale.x);
        }
        Assert.True(top > 1.2f);
        // Opening chat pauses the game.
        Play.Click(play.Player.showChatButton);
        Assert.Equal(0f, Time.timeScale);

        // An empty input is refused with a local system line.
        Play.Click(chat.sendButton);
        Assert.Equal("[ff0000]【系统】不能发送空消息！", chat.textList.lines.Last());
        // The swear word is masked as four asterisks and the input is cleared. The sender's nick
        // line sits three lines from the end.
        chat.inputText.text = "go fuck go";
        Play.Click(chat.sendButton);
        Assert.Equal("", chat.inputText.text);
        play.Until(() => chat.textList.lines.Contains("[ffffff]go **** go"));
        Assert.Equal("[fdff45]" + GameData.nickName, chat.textList.lines[chat.textList.lines.Count - 3]);

        // A second message right after the first hits the five-second cooldown: the warning shows,
        // the text stays in the input and only one chat operation has been sent.
        chat.inputText.text = "again";
        Play.Click(chat.sendButton);
        Assert.StartsWith("[ff0000]【系统】您发送聊天消息频率过快(倒计时5秒)", chat.textList.lines.Last());
        Assert.Equal("again", chat.inputText.text);
        Assert.Single(play.Sent(C2SOperationCode.char_textC2S));

        // Closing chat slides it shut and resumes time, and within three frames the button's scale
        // is back at 1.
        Play.Click(chat.hideChatButton);
        play.Until(() => chat.backGround.localScale.y == 0);
        Assert.Equal(1f, Time.timeScale);
        play.Frames(3);
        Assert.Equal(1f, move.localScale.x);
        // The sent message also reaches the banner.
        play.Until(() => play.peer.tongGaoControl.tonggaoText.text.Contains("go **** go"), 60);
    }

    [Fact]
    public void BannerQueuesAtMostTenTexts()
    {
        using Play play = new Play().LogOn();
        TongGaoControl banner = play.peer.tongGaoControl;
        // Reads the banner's private queue by reflection and empties it, so the counts below start
        // from zero.
        var queue = (List<string>)typeof(TongGaoControl).GetField("tongGaoTextList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(banner);
        queue.Clear();
        for (int i = 1; i <= 10; i++) banner.ShowTongGao("t" + i);
        Assert.Equal(10, queue.Count);
        // Ten texts fit in the queue. The eleventh clears it and leaves only itself, so the count
        // goes from 10 to 1.
        banner.ShowTongGao("newest");
        Assert.Equal(new[] { "newest" }, queue);
        // 播完一条后换下一条，全部播完后隐藏
        play.Until(() => banner.tonggaoText.text == "newest");
        play.Until(() => !banner.gameObject.activeSelf, 60);
        Assert.False(banner.isPlaying);
    }

    [Fact]
    public void AnnouncementsAndTipsReachChatAndBanner()
    {
        using Play play = new Play().LogOn();
        List<string> lines = play.peer.chatPanel.textList.lines;
        // The first tip is in chat right after logon. A pushed system text then reaches both chat
        // and banner.
        Assert.Contains("[ff0000]【系统】" + GameData.promptList[0], lines);
        play.server.PushSystemText("今晚八点比赛");
        play.Until(() => lines.Contains("[ff0000]【系统】今晚八点比赛"));
        play.Until(() => play.peer.tongGaoControl.tonggaoText.text.Contains("今晚八点比赛"));

        // The second tip is absent until 60 * 30 + 2 more frames have run, one minute at 30 frames
        // a second plus two.
        Assert.DoesNotContain("[ff0000]【系统】" + GameData.promptList[1], lines);
        play.Frames(60 * 30 + 2);
        Assert.Contains("[ff0000]【系统】" + GameData.promptList[1], lines);
    }

    [Fact]
    public void ServerPromptsShowInTheirPanels()
    {
        using Play play = new Play().LogOn();
        // A plain prompt shows its text unchanged.
        play.server.PushPromptText("活动开始");
        play.Until(() => play.peer.promptPanel.gameObject.activeSelf);
        Assert.Equal("活动开始", play.peer.promptPanel.proptText.text);

        MovePromptPanel move = play.Player.movePromptPanel;
        // ServerClose wraps the text in a maintenance notice, while GameSkill shows its text as
        // given. The panel hides again afterwards.
        play.server.PushMovePromptText((byte)enPromptType.ServerClose, "今晚12点");
        play.Until(() => move.gameObject.activeSelf);
        Assert.StartsWith("我们将于今晚12点对服务器进行维护", move.promptText.text);
        play.server.PushMovePromptText((byte)enPromptType.GameSkill, "加速技巧");
        play.Until(() => move.promptText.text == "加速技巧");
        play.Until(() => !move.gameObject.activeSelf);
    }

    [Fact]
    public void OilAndIngotChangesFloatThenRefresh()
    {
        using Play play = new Play(setup: s => { s.RecoverOilTime = 1; s.StartIngot = 6; s.StartOil = 3; }).LogOn();
        PlayerPanel panel = play.Player.playerPanel;
        Assert.Equal("3/5", panel.oilLabel.text);

        // 回油计时器：每 recoverOilTime 分钟请求一次
        play.Frames(60 * 30 - 60);
        // The 60 * 30 - 60 frames end two seconds before the one-minute timer, so nothing has been
        // requested yet. The float then shows +1 while the total still reads 3/5, and 4/5 follows.
        Assert.Empty(play.Sent(C2SOperationCode.RecoverOil));
        play.Until(() => panel.oilChangeLabel.gameObject.activeSelf);
        Assert.Equal("+1", panel.oilChangeLabel.text);
        Assert.Equal("3/5", panel.oilLabel.text);
        play.Until(() => panel.oilLabel.text == "4/5");
        Assert.Single(play.Sent(C2SOperationCode.RecoverOil));
        // 浮字落下后 0.5 秒的停留中又有变化：不再浮字，总数立即刷新
        Play.Call(play.peer, "RecoverOil");
        // Play.Call runs the peer's RecoverOil by name. The tiny frame step makes the second
        // change land inside the hold.
        play.Until(() => GameData.GetOil() == 5, dt: 0.0005f);
        Assert.Equal("5/5", panel.oilLabel.text);

        // SDK 积分换成红点
        play.peer.UpdatePoints("9");
        // Ingots go from 6 to 9, so the float reads +3. The update to 11 comes while the label is
        // still settling, and it shows at once.
        Assert.Equal("+3", panel.ingotChangeLabel.text);
        play.Until(() => panel.ingotLabel.text == "9");
        play.peer.UpdatePoints("11");
        Assert.Equal("11", panel.ingotLabel.text);
        play.Frames(20);

        // Starting costs one oil: the float shows -1 and the total drops from 5 to 4.
        Play.Click(play.Player.gameStartPanel.startButton);
        play.Until(() => panel.oilChangeLabel.gameObject.activeSelf);
        Assert.Equal("-1", panel.oilChangeLabel.text);
        play.Until(() => play.Player.isPlaying);
        Assert.Equal("4/5", panel.oilLabel.text);
    }

    [Fact]
    public void IngotsBuyOilOrShowIngotLess()
    {
        using Play play = new Play(setup: s => { s.StartOil = 1; s.StartIngot = 4; }).LogOn();
        // With 1 oil and 4 ingots the purchase ends at 3 oil and 0 ingots, so the 4 ingots bought
        // 2 oil.
        Play.Click(play.Player.playerPanel.oilListener);
        OilPromptPanel oilPrompt = play.Player.oilPromptPanel;
        Assert.True(oilPrompt.gameObject.activeSelf);
        Play.Click(oilPrompt.getOilButton);
        play.Until(() => !oilPrompt.gameObject.activeSelf);
        Assert.Single(play.Sent(C2SOperationCode.IngotChangeOil));
        play.Until(() => GameData.GetOil() == 3 && GameData.GetIngot() == 0);

        // 没有红点：燃料不足面板换成红点不足面板，关闭后回到燃料不足面板
        GameData.SetOil(0);
        // With oil set to 0 locally and no ingots left, asking for oil at the oil-less panel opens
        // the ingot-less panel instead, and no second purchase is sent.
        Play.Click(play.Player.gameStartPanel.startButton);
        Play.Click(play.Player.oilLessPanel.getOilButton);
        Assert.False(play.Player.oilLessPanel.gameObject.activeSelf);
        Assert.True(play.Player.ingotLessPanel.gameObject.activeSelf);
        Play.Click(play.Player.ingotLessPanel.closeButton);
        Assert.True(play.Player.oilLessPanel.gameObject.activeSelf);
        Assert.Single(play.Sent(C2SOperationCode.IngotChangeOil));
    }

    [Fact]
    public void RankingRewardsListAndCollect()
    {
        using Play play = new Play().LogOn();
        PlayerPanel panel = play.Player.playerPanel;
        Assert.False(panel.rewardIngotRoot.activeSelf);
        // Two rewards, 30 and 5, bring up the reward marker, and the list keeps their texts in
        // order.
        play.server.PushRewardIngot((30, "日榜第1名"), (5, "周榜第9名"));
        play.Until(() => panel.rewardIngotRoot.activeSelf);

        Play.Click(panel.rewardIngotListener);
        RewardIngotPanel rewards = play.Player.rewardIngotPanel;
        Assert.Equal(new[] { "日榜第1名", "周榜第9名" }, rewards.textList.lines);
        // Collecting closes the panel, empties GameData.rewardIngots at once and sends one
        // RewardIngot. The count then reaches 55, which includes the 35 collected, and the marker
        // hides.
        Play.Click(rewards.rewardListener);
        Assert.False(rewards.gameObject.activeSelf);
        Assert.Empty(GameData.rewardIngots);
        play.Until(() => GameData.GetIngot() == 55);
        Assert.Single(play.Sent(C2SOperationCode.RewardIngot));
        play.Until(() => !panel.rewardIngotRoot.activeSelf);
    }

    [Fact]
    public void RewardInfoFillsAmountsAndSlides()
    {
        using Play play = new Play().LogOn();
        RewardPanel reward = play.Player.rewardPanel;
        Assert.Equal("30 20 10", reward.proptText.text);
        // Showing and hiding slide the background, and multPanels is visible again afterwards.
        Play.Click(reward.showButton);
        play.Until(() => reward.backGround.localScale.y == 1);
        Play.Click(reward.hideTitle);
        play.Until(() => reward.backGround.localScale.y == 0);
        Assert.True(play.Player.multPanels.activeSelf);
    }

    [Fact]
    public void SoundToggleMutesSwapsAndSends()
    {
        using Play play = new Play().LogOn();
        SettingPanel setting = play.Player.gameStartPanel.settingPanel;
        Assert.True(setting.soundOpen.gameObject.activeSelf);
        // Muting pauses AudioListener and swaps the open icon for the closed one. Each click sends
        // the new state: false for muted, then true for sound on.
        Play.Click(setting.soundOpen);
        Assert.True(AudioListener.pause);
        Assert.True(setting.soundClose.gameObject.activeSelf && !setting.soundOpen.gameObject.activeSelf);
        Play.Click(setting.soundClose);
        Assert.False(AudioListener.pause);
        play.Until(() => play.Sent(C2SOperationCode.ChangeSounStatue).Count == 2);
        Assert.Equal(new object[] { false, true }, play.Sent(C2SOperationCode.ChangeSounStatue).Select(d => d[0]));
    }

    [Fact]
    public void GuideStepsRunInOrder()
    {
        // StartGuid 0 begins the guide at its first step. Clicking that step hides it and starts a
        // race, which brings up Control_Time.
        using (Play play = new Play(setup: s => s.StartGuid = 0).LogOn())
        {
            List<GuidItem> steps = play.peer.guidPanel.guidList;
            Assert.True(steps[(int)enGuidIndex.StartGame].gameObject.activeSelf);
            Play.Click(steps[0].guidButtonListener);
            Assert.False(steps[0].gameObject.activeSelf);
            play.Until(() => steps[(int)enGuidIndex.Control_Time].gameObject.activeSelf);
            Assert.True(play.Player.isPlaying);
            // Each of steps 1 to 4 keeps the game paused. Its click shows the next step and sets
            // GameData.currentGuid to that step's guid.
            for (int i = 1; i <= 4; i++)
            {
                Assert.Equal(0f, Time.timeScale);
                Play.Click(steps[i].guidButtonListener);
                Assert.True(steps[i + 1].gameObject.activeSelf);
                Assert.Equal(steps[i + 1].guid, GameData.currentGuid);
            }
            // The last step resumes time and shows the start message. All five GuidDone sends
            // carry Control_Run.
            Play.Click(steps[5].guidButtonListener);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("游戏开始了，狂飙吧，少年！", play.Player.movePromptPanel.promptText.text);
            play.Until(() => play.Sent(C2SOperationCode.GuidDone).Count == 5);
            Assert.All(play.Sent(C2SOperationCode.GuidDone), d => Assert.Equal((byte)enGuid.Control_Run, d[0]));
        }

        // 排名奖励之后的下一局结束：燃料和红点的四步依次出现
        using (Play play = new Play(setup: s => { s.StartGuid = (byte)enGuid.PositionReward2; s.StartOil = 3; }).LogOn())
        {
            List<GuidItem> steps = play.peer.guidPanel.guidList;
            // Starting from PositionReward2, the end of the race opens Oil1, and each click from
            // Oil1 to Ingot2 reveals the next step. Only two GuidDone sends follow, Oil2 and then
            // Ingot2.
            play.StartRace();
            play.Player.DoGameCtrol1();
            play.Until(() => steps[(int)enGuidIndex.Oil1].gameObject.activeSelf);
            for (int i = (int)enGuidIndex.Oil1; i <= (int)enGuidIndex.Ingot2; i++)
            {
                Assert.True(steps[i].gameObject.activeSelf);
                Play.Click(steps[i].guidButtonListener);
            }
            play.Until(() => play.Sent(C2SOperationCode.GuidDone).Count == 2);
            Assert.Equal(new object[] { (byte)enGuid.Oil2, (byte)enGuid.Ingot2 }, play.Sent(C2SOperationCode.GuidDone).Select(d => d[0]));
        }
    }

    [Fact]
    public void DialogsQueueEscapeAndWaits()
    {
        using Play play = new Play().LogOn();
        SelectPanel select = play.peer.selectPanel;
        int first = 0;
        // Dialogs stack: the later question shows first, and answering it brings back the earlier
        // one. The earlier one's left action runs once before the panel hides.
        select.ShowSelect("第一个问题", () => first++, null);
        select.ShowSelect("第二个问题", null, null);
        Assert.Equal("第二个问题", select.selectText.text);
        Play.Click(select.leftButton);
        Assert.Equal("第一个问题", select.selectText.text);
        Play.Click(select.leftButton);
        Assert.Equal(1, first);
        Assert.False(select.gameObject.activeSelf);

        ConnectNetwork wait = play.peer.connectNetwork;
        wait.ShowPanel("支付中");
        Assert.Equal("支付中", wait.promptText.text);
        // With SetIAP the waiting panel stays through 420 frames, 14 s at 30 a second, and is gone
        // 32 frames later.
        wait.SetIAP();
        play.Frames(30 * 14);
        Assert.True(wait.gameObject.activeSelf);
        play.Frames(32);
        Assert.False(wait.gameObject.activeSelf);

        Input.SetKey(KeyCode.Escape, true);
        // Escape was set just above, so the stub reports it as pressed during this frame, which
        // opens the quit dialog; its left button quits.
        play.Frames(1);
        Assert.Equal("是否退出游戏？", select.selectText.text);
        Play.Click(select.leftButton);
        Assert.True(Application.isQuit);
    }
}
