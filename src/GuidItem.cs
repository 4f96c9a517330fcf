/*
 * Runs one tutorial step. ShowGuid activates the step's panel, records the step in
 * GameData.currentGuid and pauses time for control and revive steps. While the step is shown,
 * Update moves a sprite back and forth. Clicking the acknowledge button hides the step, performs
 * the game action it teaches, and may then show the next step or report completion through
 * MotoClientPeer.
 */
using UnityEngine;
using System;

/// <summary>
/// 引导项
/// </summary>
public class GuidItem : MonoBehaviour {

    /// <summary>
    /// 精灵的动画速度
    /// </summary>
    private const float spritSpeed = 50f;

    /// <summary>
    /// 动画路径
    /// </summary>
    private const float moveDistance = 20f;

    /// <summary>
    /// 上一次动画时间
    /// </summary>
    DateTime lastTime;

    /// <summary>
    /// 是否往前走
    /// </summary>
    bool isMoveForward = true;

    /// <summary>
    /// 飞机精灵
    /// </summary>
    public Transform spritTransform;

    /// <summary>
    /// "知道了"按钮
    /// </summary>
    public UIEventListener guidButtonListener;

    /// <summary>
    /// 引导面板
    /// </summary>
    public GameObject guidPanel;

    /// <summary>
    /// 引导ID
    /// </summary>
    public enGuid guid;
    void Start()
    {
        // Hooks the acknowledge button to OnButtonClick.
        guidButtonListener.onClick = OnButtonClick;
    }

    void OnEnable()
    {
        // Resets the clock each time the step becomes active, so the first frame does not count
        // the time spent hidden.
        lastTime = DateTime.Now;
    }

    void Update()
    {
        // Wall-clock time is used instead of Time.deltaTime, so the sprite keeps moving while
        // ShowGuid has Time.timeScale at 0.
        float elapsedSeconds = (float)(DateTime.Now - lastTime).TotalSeconds;
        if (elapsedSeconds > 1)
        {
            // A gap longer than one second moves the sprite by nothing that frame instead of
            // jumping it.
            elapsedSeconds = 0;
        }
        if (isMoveForward)
        {
            if (spritTransform.localPosition.x < moveDistance)
            {
                // At 50 units per second the sprite covers the 20 units in about 0.4 s. It may
                // overshoot slightly, and the next frame then flips direction. Y and z are reset
                // to 0 on every move.
                spritTransform.localPosition = new Vector3(spritTransform.localPosition.x + spritSpeed * elapsedSeconds, 0, 0);
            }
            else
            {
                isMoveForward = false;
            }
        }
        else
        {
            // The sprite moves back until x reaches 0 or below, then turns forward again.
            if (spritTransform.localPosition.x > 0)
            {
                spritTransform.localPosition = new Vector3(spritTransform.localPosition.x - spritSpeed * elapsedSeconds, 0, 0);

            }
            else
            {
                isMoveForward = true;
            }
        }
        lastTime = DateTime.Now;
    }

    /// <summary>
    /// 知道了
    /// </summary>
    /// <param name="obj"></param>
    void OnButtonClick(UnityEngine.Object obj)
    {
        guidPanel.SetActive(false);
        gameObject.SetActive(false);
        MotoClientPeer.clientInsta.tongGaoControl.forGuid.SetActive(true);
        switch (guid)
        {
            case enGuid.StartGame:

                // The start step presses the start button on the player's behalf.
                PlayerControl.playerControlInsta.gameStartPanel.OnStartButtonClick(obj);
                break;
            case enGuid.Control_Time:
            case enGuid.Control_Speed:
            case enGuid.Control_Zhuanxiang:
            case enGuid.Control_Stop:
            case enGuid.Control_Run:
                // The control steps form a chain. Each one shows the guide at the list index equal
                // to its own numeric value, and the last, Control_Run, resumes time and shows the
                // start message instead.
                if (guid == enGuid.Control_Run)
                {
                    Time.timeScale = 1;
                    PlayerControl.playerControlInsta.movePromptPanel.ShowPanel("游戏开始了，狂飙吧，少年！");
                }
                else
                {
                    MotoClientPeer.clientInsta.guidPanel.guidList[(byte)guid].ShowGuid();
                }
                // Every control step reports Control_Run as done, whichever step in the chain was
                // clicked.
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.Control_Run);
                break;
            case enGuid.Revivie:
                PlayerControl.playerControlInsta.reviviePanel.OnOkButtonClick(obj);
                break;
            case enGuid.Revive_Time:
                MotoClientPeer.clientInsta.guidPanel.guidList[(byte)guid].ShowGuid();
                break;
            case enGuid.Revive_Record:
                // Resumes the time that ShowGuid paused for this step.
                Time.timeScale = 1;
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.Revive_Record);
                break;
            case enGuid.GameEnd:
                PlayerControl.playerControlInsta.reviviePanel.OnCancelButtonClick(obj);
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.GameEnd);
                break;
            case enGuid.Position1:
                PlayerControl.playerControlInsta.gamePositionPanel.OnShowButtonClick(obj);
                break;
            case enGuid.Position2:
                PlayerControl.playerControlInsta.gamePositionPanel.OnHideButtonClick(obj);
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.Position2);
                break;
            case enGuid.PositionReward1:
                PlayerControl.playerControlInsta.rewardPanel.OnShowButtonClick(obj);
                break;
            case enGuid.PositionReward2:
                PlayerControl.playerControlInsta.rewardPanel.OnHideButtonClick(obj);
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.PositionReward2);
                break;
            case enGuid.Oil1:
                PlayerControl.playerControlInsta.playerPanel.OnOilClick(obj);
                break;
            case enGuid.Oil2:
                PlayerControl.playerControlInsta.oilPromptPanel.OnGetOilClick(obj);
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.Oil2);
                // Finishing the oil step leads straight into the first ingot guide, which is
                // indexed through enGuidIndex rather than by the step value.
                MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Ingot1].ShowGuid();
                
                break;
            case enGuid.Ingot1:
                PlayerControl.playerControlInsta.playerPanel.OnIngotClick(obj);
                MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Ingot2].ShowGuid();

                break;
            case enGuid.Ingot2:
                PlayerControl.playerControlInsta.ingotPromptPanel.OnHideClick(obj);
                MotoClientPeer.clientInsta.SendGuidDone(enGuid.Ingot2);
                PlayerControl.playerControlInsta.movePromptPanel.ShowPanel("新手指导完成，祝您游戏愉快！");
                break;
        }
    }

    public void ShowGuid()
    {
        guidPanel.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        // GameData.GuidCheck compares against this value and accepts only the step directly after
        // it.
        GameData.currentGuid = guid;
        switch (guid)
        {
            case enGuid.Control_Time:
            case enGuid.Control_Speed:
            case enGuid.Control_Zhuanxiang:
            case enGuid.Control_Stop:
            case enGuid.Control_Run:
            case enGuid.Revive_Time:
            case enGuid.Revive_Record:
                // Control and revive steps freeze gameplay. The click on Control_Run or
                // Revive_Record sets the time scale back to 1.
                Time.timeScale = 0;
                break;
            case enGuid.Position1:
            case enGuid.Position2:
            case enGuid.PositionReward1:
            case enGuid.PositionReward2:
                // Position and reward steps hide forGuid while they are shown, and OnButtonClick
                // turns it back on.
                MotoClientPeer.clientInsta.tongGaoControl.forGuid.SetActive(false);
                break;
        }
    }
}
