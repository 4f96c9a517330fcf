/*
 * Runs the start screen. Start hooks the start button and fills or hides the oil cost label, and
 * OnEnable offers the start-game guide when online. A click starts a solo game directly, or sends
 * a start request and closes only if the send succeeds.
 */
using UnityEngine;

/// <summary>
/// 开始页：最好成绩、排名、每局消耗的燃料和开始按钮
/// </summary>
public class GameStartPanel : MonoBehaviour
{
    public SettingPanel settingPanel;
    public UIEventListener startButton;
    public UILabel oilLabel;
    public UILabel bestRecord;

    public GameObject positionInPosition;
    public GameObject positionNotInPosition;
    public UILabel position;

    void Start()
    {
        startButton.onClick = OnStartButtonClick;

        if (GameData.isEnableOil)
        {
            // Replace runs once per Start; afterwards the &1 token is gone, so a count of 5 turns
            // &1 into 5.
            oilLabel.text = oilLabel.text.Replace("&1", GameData.gameOilCount.ToString());
        }
        else
        {
            oilLabel.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (GameData.isAlone)
            return;

        if (GameData.GuidCheck(enGuid.StartGame))
        {
            // StartGame is index 0, the first guide item.
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.StartGame].ShowGuid();
        }
    }

    /// <summary>
    /// 开始按钮点击
    /// </summary>
    public void OnStartButtonClick(Object obj)
    {
        if (GameData.isAlone)
        {
            PlayerControl.playerControlInsta.StartGame();
        }
        else
        {
            // 燃料不足或没有发送时，面板保持打开
            if (!PlayerControl.playerControlInsta.SendStartGame())
            {
                return;
            }
        }

        gameObject.SetActive(false);
    }

    public void ShowGameStartData(int bestRecord, int position)
    {
        // A best record of 1200 shows as 1200M. A rank of 3 shows PositionIn with 3, while 0,
        // negative ranks and int.MaxValue show PositionNotIn.
        this.bestRecord.text = bestRecord + "M";

        // int.MaxValue 或 0 表示没有进入排名
        if (position != int.MaxValue && position > 0)
        {
            positionInPosition.SetActive(true);
            positionNotInPosition.SetActive(false);
            this.position.text = position.ToString();
        }
        else
        {
            positionInPosition.SetActive(false);
            positionNotInPosition.SetActive(true);
        }
    }
}
