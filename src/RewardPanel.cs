/*
 * A reward info panel whose background y scale animates between 0 and 1. It opens on the show
 * button and closes on the hide button or the title. Start fills the "&1", "&2"… placeholders in
 * the text with GameData.rewardIngot values. When fully closed it re-enables the show button,
 * restores the other panels and sets the time scale back to 1.
 */
using UnityEngine;

public class RewardPanel : MonoBehaviour
{
    public UIEventListener showButton;
    public UILabel proptText;
    public UIEventListener hideButton;
    public UIEventListener hideTitle;
    public Transform backGround;

    private bool isPanelShow = false;
    private System.DateTime changeTime;
    private float hideSpeed = 5.0f;


    // Use this for initialization
    void Start()
    {
        // The background starts collapsed at y scale 0 but stays active, so Update can grow it.
        backGround.localScale = new Vector3(1, 0, 1);
        backGround.gameObject.SetActive(true);
        hideTitle.onClick = OnHideButtonClick;
        hideButton.onClick = OnHideButtonClick;
        showButton.onClick = OnShowButtonClick;
        if (GameData.rewardIngot != null)
        {
            for (int i = 0; i < GameData.rewardIngot.Length; i++)
            {
                proptText.text = proptText.text.Replace("&" + (i + 1), GameData.rewardIngot[i].ToString());
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isPanelShow)
        {
            if (backGround.localScale.y < 1.0f)
            {
                // Each step uses wall-clock time since changeTime rather than Time.deltaTime, so
                // progress does not depend on Time.timeScale. At 5 per second a full open takes
                // 0.2 s.
                backGround.localScale = new Vector3(1, backGround.localScale.y + hideSpeed * (float)(System.DateTime.Now - changeTime).TotalSeconds, 1);
                changeTime = System.DateTime.Now;
                if (backGround.localScale.y >= 1.0f)
                {
                    // Snaps to exactly 1, since the last step may overshoot; the guide check runs
                    // only once the panel is fully open.
                    backGround.localScale = Vector3.one;
                    //引导
                    if (GameData.GuidCheck(enGuid.PositionReward2))
                        MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.PositionReward2].ShowGuid();
                }
            }
        }
        else if (!isPanelShow)
        {
            if (backGround.localScale.y > 0.0f)
            {
                backGround.localScale = new Vector3(1, backGround.localScale.y - hideSpeed * (float)(System.DateTime.Now - changeTime).TotalSeconds, 1);
                changeTime = System.DateTime.Now;
                if (backGround.localScale.y <= 0.0f)
                {
                    // Snaps to exactly 0 before the panels and time scale are restored.
                    backGround.localScale = new Vector3(1, 0, 1);
                    showButton.gameObject.SetActive(true);
                    MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);
                    Time.timeScale = 1.0f;
                }
            }
        }
    }

    public void OnShowButtonClick(Object obj)
    {
        isPanelShow = true;
        // Resetting changeTime on each toggle makes the first step measure from the click rather
        // than from the last animation frame.
        changeTime = System.DateTime.Now;
        MotoClientPeer.clientInsta.HideMultPanels(this.gameObject);
    }

    public void OnHideButtonClick(Object obj)
    {
        changeTime = System.DateTime.Now;
        isPanelShow = false;
    }
}
