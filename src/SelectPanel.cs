/*
 * A two-button confirm dialog that can hold one queued dialog. ShowSelect stores the text, labels
 * and callbacks in currentSelectInfo, freezes time during play and hides all panels. A click
 * resets the time scale, runs the matching callback and calls HideSelect. HideSelect reopens the
 * dialog held in proSelectInfo, if any, or closes the panel.
 */
using UnityEngine;

public class SelectPanel : MonoBehaviour
{
    public UIEventListener leftButton;
    public UIEventListener rightButton;
    public UILabel selectText;
    public UILabel rightButtonText;
    public UILabel leftButtonText;

    public clSelectInfo currentSelectInfo = null;
    // Use this for initialization
    void Start()
    {
        leftButton.onClick = OnLeftButtonClick;
        rightButton.onClick = OnRightButtonClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnLeftButtonClick(Object obj)
    {
        Time.timeScale = 1.0f;
        // The callback runs before HideSelect, while currentSelectInfo still describes this
        // dialog.
        if (currentSelectInfo.leftCallBack != null)
        {
            currentSelectInfo.leftCallBack();
        }
        
        HideSelect();

        // A queued dialog reopened by HideSelect keeps the panels hidden behind it.
        if (currentSelectInfo == null)
            MotoClientPeer.clientInsta.ShowAllPanels();
    }

    void OnRightButtonClick(Object obj)
    {
        Time.timeScale = 1.0f;
        if (currentSelectInfo.rightCallBack != null)
        {
            currentSelectInfo.rightCallBack();
        }

        HideSelect();

        if (currentSelectInfo == null)
            MotoClientPeer.clientInsta.ShowAllPanels();
    }

    public void ShowSelect(string selectText, delSelectCallBack leftCallBack, delSelectCallBack rightCallBack, string leftText = "确定", string rightText = "取消")
    {
        this.gameObject.SetActive(true);

        // When different text arrives while a dialog is open, CreateProSelectInfo is called before
        // the info is overwritten, and HideSelect later reopens proSelectInfo. The same text only
        // updates the labels and callbacks.
        if (currentSelectInfo != null)
        {
            if (selectText != currentSelectInfo.selectText)
            {
                currentSelectInfo.CreateProSelectInfo();
            }
            // SetSelectInfo and the constructor take rightText before leftText, unlike ShowSelect.
            currentSelectInfo.SetSelectInfo(selectText, rightText, leftText, leftCallBack, rightCallBack);
        }
        else
        {
            currentSelectInfo = new clSelectInfo(selectText, rightText, leftText, leftCallBack, rightCallBack);
        }
        this.selectText.text = selectText;
        rightButtonText.text = rightText;
        leftButtonText.text = leftText;
        

        if (GameData.gameStatueCount == enGameStatueCount.Play)
            Time.timeScale = 0.0f;

        MotoClientPeer.clientInsta.HideAllPanels();
    }
    /// <summary>
    /// 隐藏选择框
    /// </summary>
    public void HideSelect()
    {
        selectText.text = string.Empty;

        if (currentSelectInfo.proSelectInfo != null)
        {
            clSelectInfo c = currentSelectInfo.proSelectInfo;
            // currentSelectInfo is cleared first so ShowSelect builds a new info rather than
            // queuing onto the one being closed.
            currentSelectInfo = null;
            ShowSelect(c.selectText, c.leftCallBack, c.rightCallBack, c.leftButtonText, c.rightButtonText);
        }
        else
        {
            currentSelectInfo = null;
            gameObject.SetActive(false);
        }
    }
}
