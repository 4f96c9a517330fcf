/*
 * Shows the end-of-race results and restarts play. ShowGameEndData is the entry point: it
 * activates the panel, writes the record and both ranking positions, prompts about returned fuel
 * and then resets GameData. Activation triggers OnEnable, which either shows an ad when the guide
 * step is Ingot2 or play is single-player, or shows the first pending guide. The start button
 * starts a local game, or asks the server and closes the panel only when SendStartGame returns
 * true.
 */
using UnityEngine;
using Protocol;

public class GameEndPanel : MonoBehaviour
{
    public UIEventListener startButton;
    public UILabel record;

    public GameObject positionInPosition;
    public GameObject positionNotInPosition;
    public GameObject cpositionInPosition;      
    public GameObject cpositionNotInPosition;

    public UILabel position;
    public UILabel currentPosition;

    public UILabel oilLabel;

    void Start()
    {
        startButton.onClick = OnStartButtonClick;

        // The "&1" and "&2" placeholders are filled once in Start, so later changes to the oil
        // values are not reflected in the label.
        if (GameData.isEnableOil)
        {
            oilLabel.text = oilLabel.text.Replace("&1", GameData.gameOilCount.ToString());
            oilLabel.text = oilLabel.text.Replace("&2", GameData.returnOilPosition.ToString());
        }
        else
        {
            oilLabel.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {


        // Single-player play and the Ingot2 guide step show an ad spot and skip every guide below.
        if (GameData.currentGuid == enGuid.Ingot2 || GameData.isAlone)
        {
            AdControl.adControlInsta.ShowSpot();
            return;
        }

        if (GameData.GuidCheck(enGuid.Position1))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Position1].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.PositionReward1))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.PositionReward1].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.Oil1))
        {
            // The oil guide is skipped when oil is off or fewer than 1 ingot is held. The step
            // moves to Oil2 and the chain runs again against the new current guide.
            if (!GameData.isEnableOil || GameData.GetIngot() < 1)
            {
                GameData.currentGuid = enGuid.Oil2;
                OnEnable();
            }
            else
            {
                MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Oil1].ShowGuid();
            }
        }
        else if (GameData.GuidCheck(enGuid.Ingot1))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Ingot1].ShowGuid();
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// 开始按钮点击
    /// </summary>
    void OnStartButtonClick(UnityEngine.Object obj)
    {
        if (GameData.isAlone)
        {
            PlayerControl.playerControlInsta.StartGame();
        }
        else
        {
            // A false return keeps the panel open so the player can press start again.
            if (!PlayerControl.playerControlInsta.SendStartGame())
            {
                return;
            }            
        }

        gameObject.SetActive(false);
    }

    public void ShowGameEndData(byte returnOil, int recordPosition, int currentPosition)
    {
        gameObject.SetActive(true);

        MotoClientPeer.clientInsta.connectNetwork.gameObject.SetActive(false);

        // Read before InitGameData at the end, which resets the round's data.
        record.text = ((int)GameData.GetCurrentRecord()) + "M";

        // int.MaxValue means no ranking, so the not-in-position object is shown in place of a
        // number.
        if (recordPosition != int.MaxValue)
        {
            positionInPosition.SetActive(true);
            positionNotInPosition.SetActive(false);
            position.text = recordPosition.ToString();
        }
        else
        {
            positionInPosition.SetActive(false);
            positionNotInPosition.SetActive(true);
        }

        if (currentPosition != int.MaxValue)
        {
            cpositionInPosition.SetActive(true);
            cpositionNotInPosition.SetActive(false);
            this.currentPosition.text = currentPosition.ToString();
        }
        else
        {
            cpositionInPosition.SetActive(false);
            cpositionNotInPosition.SetActive(true);
        }

        GameData.gameStatueCount = enGameStatueCount.Free;

        if (returnOil > 0)
        {
            MotoClientPeer.clientInsta.promptPanel.ShowPrompt("您本局排名进入了前" + GameData.returnOilPosition + "名，系统返还您" + returnOil + "升汽油！", null);
        }

        // The reset runs last, so everything above uses the finished round's values.
        GameData.InitGameData();
    }

}
