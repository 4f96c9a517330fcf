/*
 * The revive offer after a run. ShowReviviePanel fills the template labels with the run's record,
 * the rank it would reach, the time left and the revive cost, then activates the panel. OK either
 * sends a Revivie request or opens the ingot-shortage panel when ingots are short. Cancel hands
 * control to PlayerControl.DoGameCtrol1. On enable the panel may start tutorial guides.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonDll;


public class ReviviePanel : MonoBehaviour
{
    public UILabel record;
    public UILabel currentPosition;
    public UIEventListener okButton;
    public UIEventListener cancelButton;
    public UILabel revivieText, lastTimeLabel;

    public GameObject inPosition;
    public GameObject notInPosition;

    /// <summary>
    /// Original label templates with "&amp;" placeholders. SaveText captures them once because
    /// every show overwrites the labels.
    /// </summary>
    private string sReviveText = string.Empty;
    private string sRecordText = string.Empty;
    private string sLastTimeText = string.Empty;
    private string sPositionText = string.Empty;

    // Use this for initialization
    void Start()
    {
        okButton.onClick = OnOkButtonClick;
        cancelButton.onClick = OnCancelButtonClick;
    }

    void OnEnable()
    {
        if (GameData.currentGuid == enGuid.Ingot2)
            return;

        // With fewer than 5 ingots the revive guide is skipped. The guide step moves to
        // Revive_Record and OnEnable runs again to check guides for that step.
        if(GameData.GuidCheck(enGuid.Revivie))
        {
            if (GameData.GetIngot() < 5)
            {
                GameData.currentGuid = enGuid.Revive_Record;
                OnEnable();
            }
            else
                MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Revivie].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.GameEnd))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.GameEnd].ShowGuid();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SaveText()
    {
        sReviveText = revivieText.text;
        sRecordText = record.text;
        sPositionText = currentPosition.text;
        sLastTimeText = lastTimeLabel.text;
    }

    public void OnOkButtonClick(Object obj)
    {
        // The cost grows geometrically with revives already used: reviveIngot ×
        // reviveIngotAdd^haveReviveCount, truncated to int. For example, 5 and 2 with two revives
        // used gives 20.
        int needIngot = (int)(GameData.reviveIngot * Mathf.Pow(GameData.reviveIngotAdd, GameData.haveReviveCount));
        if (GameData.GetIngot() < needIngot)
        {
            PlayerControl.playerControlInsta.ingotLessPanel.ShowPanel(enBeforeIngotLessPanel.ReviviePanel);
        }
        else
        {
            GameData.gameStatueCount = enGameStatueCount.Revivie;
            MotoClientPeer.clientInsta.connectNetwork.ShowPanel("通讯中");
            MotoClientPeer.clientInsta.SendData(C2SOperationCode.Revivie);
        }

        // The panel closes on both branches, including the shortage case.
        gameObject.SetActive(false);
    }

    public void OnCancelButtonClick(Object obj)
    {
        PlayerControl.playerControlInsta.DoGameCtrol1();
        gameObject.SetActive(false);
    }

    public void ShowReviviePanel(int record, int lastTime)
    {
        PlayerControl.playerControlInsta.playerPanel.gameObject.SetActive(true);

        // The templates are read only on the first show, before any placeholder has been replaced.
        if (sRecordText == string.Empty)
        {
            SaveText();
        }

        this.record.text = sRecordText.Replace("&", record.ToString());
        int currentPosition = GetCurrentPosition(record);

        // int.MaxValue means the record reaches no ranking slot, so the not-in-ranking view is
        // shown.
        if (currentPosition == int.MaxValue)
        {
            notInPosition.SetActive(true);
            inPosition.SetActive(false);
        }
        else
        {
            notInPosition.SetActive(false);
            inPosition.SetActive(true);
            this.currentPosition.text = sPositionText.Replace("&", currentPosition.ToString());
        }

        int needIngot = (int)(GameData.reviveIngot * Mathf.Pow(GameData.reviveIngotAdd, GameData.haveReviveCount));
        lastTimeLabel.text = sLastTimeText.Replace("&", lastTime.ToString());
        // "&1" becomes the number of this revive (count + 1) and "&2" its cost, computed the same
        // way as in OnOkButtonClick.
        revivieText.text = sReviveText.Replace("&2", needIngot.ToString()).Replace("&1", (GameData.haveReviveCount + 1).ToString());
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 获取玩家之前排名
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    private int GetCurrentPosition(int record)
    {
        // Takes the best (lowest) rank among entries whose high record this record beats. With
        // records 500, 300 and 100 at ranks 1 to 3, a record of 350 gives 2. If none is beaten and
        // there are fewer than 10 entries, the next slot is used, so 50 gives 4. Otherwise the
        // result stays int.MaxValue.
        int oldRank = int.MaxValue;
        foreach (Dictionary<byte, object> data in GameData.updatePositions)
        {
            int rank = (int)data[(byte)Attributes.Rank];
            int currentRecord = (int)data[(byte)Attributes.HighRecord];

            if (record > currentRecord && oldRank > rank)
            {
                oldRank = rank;
            }
        }

        if (oldRank == int.MaxValue && GameData.updatePositions.Length < 10)
            oldRank = GameData.updatePositions.Length + 1;

        return oldRank;
    }
}
