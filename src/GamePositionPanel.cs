/*
 * Animates a ranking board that unfolds and folds along its vertical scale, and fills its rows
 * from GameData.updatePositions. The show button refreshes the rows, pauses the game with
 * Time.timeScale = 0 and hides the other panels. The hide and background buttons start folding,
 * and once the board is fully folded Update brings back the show button, the other panels and
 * normal time. Because the game is paused while the board is open, the animation is timed with
 * wall-clock DateTime rather than Unity frame time.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePositionPanel : MonoBehaviour
{
    public UIEventListener showButton;
    public UIEventListener hideButton;

    public UIEventListener backGroundButton;

    public Transform backGround;

    /// <summary>
    /// The direction the board is moving: true unfolds toward scale 1 and false folds toward 0.
    /// </summary>
    private bool isPanelShow;
    //控制面板收起动画

    private System.DateTime changeTime;

    /// <summary>
    /// Scale units per wall-clock second: 5 means a full unfold takes 0.2 s, and a 0.05 s frame
    /// adds 0.25.
    /// </summary>
    private float hideSpeed = 5;

    void Start()
    {
        // Starts folded but active, so Update can unfold it without reactivating it.
        this.backGround.localScale = new Vector3(1, 0, 1);
        this.backGround.gameObject.SetActive(true);

        this.ShowPositions(GameData.updatePositions);

        showButton.onClick = OnShowButtonClick;
        hideButton.onClick = OnHideButtonClick;
        backGroundButton.onClick = OnHideButtonClick;
    }

    /// <summary>
    /// Row i shows rank i + 1.
    /// </summary>
    public List<PrePosition> positionList = new List<PrePosition>();

    void Update()
    {
        

            if (this.isPanelShow)
            {
                if (this.backGround.localScale.y < 1)
                {
                    // Elapsed wall time times hideSpeed is added, and changeTime is reset so each
                    // step counts only the time since the previous frame. Time.deltaTime would be
                    // zero while timeScale is 0.
                    this.backGround.localScale = new Vector3(1, this.backGround.localScale.y + hideSpeed * (float)(System.DateTime.Now - changeTime).TotalSeconds, 1);
                    this.changeTime = System.DateTime.Now;

                    // Overshoot is clamped to exactly 1 before the Position2 guide check.
                    if (this.backGround.localScale.y >= 1)
                    {
                        this.backGround.localScale = Vector3.one;

                        if (GameData.GuidCheck(enGuid.Position2))
                        {
                            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Position2].ShowGuid();
                        }
                    }
                }
            }

            if (!this.isPanelShow)
            {
                if (this.backGround.localScale.y > 0)
                {
                    this.backGround.localScale = new Vector3(1, this.backGround.localScale.y - hideSpeed * (float)(System.DateTime.Now - changeTime).TotalSeconds, 1);
                    this.changeTime = System.DateTime.Now;

                    // Overshoot is clamped to 0, and only then are the show button, the other
                    // panels and normal time restored.
                    if (this.backGround.localScale.y <= 0)
                    {
                        this.backGround.localScale = new Vector3(1, 0, 1);
                        this.showButton.gameObject.SetActive(true);

                        MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);
                        Time.timeScale = 1;
                    }
                }
            }

    }

    public void OnShowButtonClick(UnityEngine.Object obj)
    {
        this.ShowPositions(GameData.updatePositions);

        this.isPanelShow = true;
        Time.timeScale = 0;
        // Sets the animation baseline, so the first Update measures from the click.
        changeTime = System.DateTime.Now;

        MotoClientPeer.clientInsta.HideMultPanels(this.gameObject);
    }

    public void OnHideButtonClick(UnityEngine.Object obj)
    {
        this.isPanelShow = false;
        changeTime = System.DateTime.Now;
    }

    /// <summary>
    /// 刷新所有排名
    /// </summary>
    public void ShowPositions(Dictionary<byte, object>[] updatePositions)
    {
        // Every row is cleared first, so ranks missing from the new data do not keep old names.
        for (int i = 0; i < this.positionList.Count; i++)
        {
            this.positionList[i].nickName.text = string.Empty;
            this.positionList[i].record.text = string.Empty;
        }

        foreach (Dictionary<byte, object> item in updatePositions)
        {
            // These casts unbox directly, so the values must be stored as int and string.
            int positionCount = (int)item[(byte)enDataKey.PositionCount];
            string nickName = (string)item[(byte)enDataKey.NickName];
            int record = (int)item[(byte)enDataKey.Record];

            // PositionCount is 1-based and must be between 1 and positionList.Count; rank 3 fills
            // positionList[2].
            this.positionList[positionCount - 1].nickName.text = nickName;
            this.positionList[positionCount - 1].record.text = record.ToString();
        }
    }
}
