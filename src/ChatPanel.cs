/*
 * Runs a chat panel that slides open and closed by animating its background's vertical scale,
 * pausing the game while it is open. Opening sets the open flag, sets Time.timeScale to 0 and
 * hides other panels through the client peer. Closing shrinks the background, and at zero it
 * brings back the show button and the other panels and resumes time. Sending checks single-player
 * mode, empty input and a five-second cooldown. Incoming chat and system lines start a pulsing
 * prompt on the player's chat button, which runs until the panel is opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonDll;
using CommonDll.Message;

public class ChatPanel : MonoBehaviour {

    public UIEventListener showChatButton;  //得到显示聊天面板按钮
    public UIEventListener hideChatButton;  //得到隐藏聊天面板按钮
    public UIEventListener HideChatTitle;
    public Transform backGround;            //得到面板背景
    public UITextList textList;             //得到聊天文本列表
    public UILabel inputText;               //得到发送消息输入框
    public UIEventListener sendButton;      //得到发送消息按钮

    bool isPanelShow;
    const float hideSpeed = 5f;
    /// <summary>
    /// Reset on each button click, so the first animation step measures from the click and not from
    /// an old frame.
    /// </summary>
    DateTime changeTime;	//屏幕显示隐藏时间
    DateTime lastSendTime = DateTime.MinValue;
    /// <summary>
    /// NULL means no prompt is running; Big and Small are the grow and shrink phases of the pulse.
    /// </summary>
    enChatPrompt chatPrompt;
    const float promptSpeed = 5f;
    float maxScale = 1.5f;

    void Start() {
        backGround.localScale = new Vector3(1f, 0, 1f);
        backGround.gameObject.SetActive(true);
        hideChatButton.onClick = OnHideChatButtonClick;
        HideChatTitle.onClick = OnHideChatButtonClick;
        sendButton.onClick = OnSendButtonClick;
    }

    void Update() {
        if (isPanelShow) {
            if (backGround.localScale.y < 1f) {
                // Wall-clock time is used because Time.timeScale is 0 while the panel is open, so
                // Time.deltaTime would not advance. For example, a 0.05 s frame gap adds 5 × 0.05
                // = 0.25, so the panel opens in about 0.2 s.
                backGround.localScale = new Vector3(1f, backGround.localScale.y + hideSpeed * (float)(DateTime.Now - changeTime).TotalSeconds, 1f);
                changeTime = DateTime.Now;
                if (backGround.localScale.y >= 1f) {
                    backGround.localScale = Vector3.one;
                }
            }
        } else {
            if (backGround.localScale.y > 0f) {
                backGround.localScale = new Vector3(1f, backGround.localScale.y - hideSpeed * (float)(DateTime.Now - changeTime).TotalSeconds, 1f);
                changeTime = DateTime.Now;
                // The close finishes only here, so the show button, the other panels and game time
                // come back together once the panel is fully collapsed.
                if (backGround.localScale.y <= 0f) {
                    backGround.localScale = new Vector3(1f, 0f, 1f);
                    showChatButton.gameObject.SetActive(true);
                    MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);
                    Time.timeScale = 1f;
                }
            }
        }

        // 新消息提示：聊天按钮在 1 和 maxScale 之间缩放，直到打开聊天
        if (chatPrompt != enChatPrompt.NULL) {
            Transform move = PlayerControl.playerControlInsta.chatMoveObject.transform;
            // Grows at promptSpeed per second until x reaches maxScale (1.5), then shrinks back to
            // 1, repeating.
            if (chatPrompt == enChatPrompt.Big) {
                if (move.localScale.x >= maxScale)
                    chatPrompt = enChatPrompt.Small;
                else
                    move.localScale += Vector3.one * (Time.deltaTime * promptSpeed);
            } else {
                if (move.localScale.x <= 1f)
                    chatPrompt = enChatPrompt.Big;
                else
                    move.localScale -= Vector3.one * (Time.deltaTime * promptSpeed);
            }
        }
    }

    /// <summary>
    /// Start does not wire the show button, so this must be called before the panel can be opened.
    /// </summary>
    public void SetShowChatButton(UIEventListener showChatButton)                           //初始化PlayingPanel面板时，初始化显示聊天面板按钮并为其添加监听器
    {
        this.showChatButton = showChatButton;
        showChatButton.onClick = OnShowChatButtonClick;
    }

    void OnShowChatButtonClick(UnityEngine.Object obj) {
        isPanelShow = true;
        Time.timeScale = 0f;
        changeTime = System.DateTime.Now;
        MotoClientPeer.clientInsta.HideMultPanels(this.gameObject);

        // Stops the pulse and returns the chat button to normal size once the player opens the
        // chat.
        if (chatPrompt != enChatPrompt.NULL) {
            chatPrompt = enChatPrompt.NULL;
            PlayerControl.playerControlInsta.chatMoveObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void OnHideChatButtonClick(UnityEngine.Object obj) {
        changeTime = System.DateTime.Now;
        isPanelShow = false;
    }

    void OnSendButtonClick(UnityEngine.Object obj) {
        if (GameData.isAlone) {
            AddSystemText("单机模式下无法发送聊天消息！", false);
            return;
        }

        if (inputText.text != string.Empty) {
            // With the last send 2.3 s ago, 5 − 2.3 = 2.7 rounds up to 3 seconds. lastSendTime
            // starts at MinValue, so the first send gives a large negative count and passes.
            int secondsCount = (int)Mathf.Ceil((float)(5 - (DateTime.Now - lastSendTime).TotalSeconds));
            if (secondsCount > 0) {
                AddSystemText("您发送聊天消息频率过快(倒计时" + secondsCount + "秒)，请休息一下！", false);
                return;
            }
            //send data.
            Dictionary<byte, object> parameter = new Dictionary<byte, object>();
            parameter.Add((byte)ParameterCode.char_text, inputText.text);
            MotoClientPeer.clientInsta.SendData(C2SOperationCode.char_textC2S, parameter, true);
            lastSendTime = System.DateTime.Now;
        } else {
            AddSystemText("不能发送空消息！", false);
            return;
        }
        // Reached only after a successful send; each rejection returns early and keeps the typed
        // text.
        inputText.text = string.Empty;
    }

    public void AddChatText(string nickName, string chatText) {
        // Each message adds four lines: a blank separator, the nickname, a timestamp and the text,
        // each with hex colour markup.
        textList.Add(string.Empty);
        textList.Add("[fdff45]" + nickName);
        textList.Add("[ffffff]" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        textList.Add("[ffffff]" + chatText);
        ShowChatPrompt();
        MotoClientPeer.clientInsta.tongGaoControl.ShowTongGao("[000000]【" + nickName + "】" + chatText);
    }

    public void AddSystemText(string Text,bool isShowTongGao) {
        textList.Add(string.Empty);
        textList.Add("[ff0000]【系统】" + Text);
        ShowChatPrompt();
        if (isShowTongGao)
        {
            MotoClientPeer.clientInsta.tongGaoControl.ShowTongGao("[ff0000]【系统】" + Text);
        }
    }

    void ShowChatPrompt() {
        if (chatPrompt != enChatPrompt.NULL)
            return;
        // Does not start a prompt while a pulse is already running or the chat button object is
        // inactive.
        if (!PlayerControl.playerControlInsta.chatMoveObject.activeInHierarchy)
            return;
        chatPrompt = enChatPrompt.Big;
    }
}
