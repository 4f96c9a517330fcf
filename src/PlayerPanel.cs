/*
 * Shows the player's nickname, best record, fuel and ingot totals, and animates signed change
 * labels that fall onto those totals. ShowOilChangeAnimation and ShowIngotChangeAnimation place a
 * label 50 units up. Update moves it down, and when it lands Update hides it, reloads the total
 * from GameData and starts a 0.5 s hold coroutine. When a hold ends and the other counter is idle
 * too, the one-shot callback stored by SetDoAnimationOver runs, so callers can wait for both
 * counters to settle. The panel also runs the nickname-change dialog and a pulsing reward-ingot
 * button that is shown only while GameData.rewardIngots is non-empty.
 */
using UnityEngine;
using System.Collections;
using CommonDll;

public class PlayerPanel : MonoBehaviour
{
    /// <summary>
    /// Callback type for the one-shot notice that both change animations and their holds have
    /// ended.
    /// </summary>
    public delegate void delDoAnimationOver();
    public UILabel nickName;
    public UILabel bestRecord;
    public UILabel oilLabel;
    public UILabel oilChangeLabel;
    public UILabel ingotLabel;
    public UILabel ingotChangeLabel;
    public GameObject oilAndIngot;
    public GameObject oilGameObject;
    public UIEventListener changeNickButton;
    public GameObject changeNickNamePanel;

    public UIEventListener commoitButton;
    public UILabel newNickName;
    public UIEventListener hideChangePanel;

    public UIEventListener bestRecordListener;
    public UIEventListener oilListener;
    public UIEventListener ingotListener;

    public UIEventListener rewardIngotListener;
    public GameObject rewardIngotRoot;

    /// <summary>
    /// Pending end-of-animation callback; it is set to null after it runs, so it fires at most
    /// once.
    /// </summary>
    private delDoAnimationOver doAnimationOver;

    /// <summary>
    /// Units per second the change labels fall. From changeInitY of 50, a label lands after 50 / 80
    /// = 0.625 s.
    /// </summary>
    private const float changeSpeed = 80.0f;
    private const float changeInitY = 50.0f;

    /// <summary>
    /// A non-null handle means that counter's 0.5 s hold is running, which blocks new change labels
    /// and delays the callback.
    /// </summary>
    private Coroutine oilCoroutine, ingotCoroutine;

    /// <summary>
    /// Reward button pulse: the scale moves 0.2 per second between 1.0 and 1.2, about one second
    /// each way, and isBig holds the current direction.
    /// </summary>
    private float scaleSpeed = 0.2f;
    private bool isBig = true;
    private float maxScale = 1.2f;

    private const float animationTime = 0.5f;

    void Awake()
    {
        // With fuel disabled the fuel widget stays hidden, though its label is still filled below.
        if (!GameData.isEnableOil)
        {
            oilGameObject.SetActive(false);
        }

        ShowPlayerData(GameData.nickName, GameData.bestRecord, GameData.GetOil(), GameData.GetIngot());
    }


    // Use this for initialization
    void Start()
    {
        changeNickButton.onClick = OnChangeNickNameButtonClick;
        commoitButton.onClick = OnCommitButtonClick;
        hideChangePanel.onClick = OnHideChangeClick;

        bestRecordListener.onClick = MotoClientPeer.clientInsta.OnOtherButtonClick;
        oilListener.onClick = OnOilClick;
        ingotListener.onClick = OnIngotClick;
        rewardIngotListener.onClick = OnRewardIngotClick;
    }

    // Update is called once per frame
    void Update()
    {
        // While the label is above y = 0 it falls. Once it reaches 0 or below, it is hidden, the
        // real total is shown and a hold starts.
        if (oilChangeLabel.gameObject.activeInHierarchy)
        {
            if (oilChangeLabel.gameObject.transform.localPosition.y > 0.0f)
            {
                oilChangeLabel.gameObject.transform.localPosition = new Vector3(0.0f, oilChangeLabel.gameObject.transform.localPosition.y - changeSpeed * Time.deltaTime, 0.0f);
            }
            else
            {
                oilChangeLabel.gameObject.SetActive(false);

                RefreshOil();
                // Any running hold is stopped first, so each counter has at most one hold and its
                // field tracks that hold.
                if (oilCoroutine != null)
                    StopCoroutine(oilCoroutine);

                oilCoroutine = StartCoroutine(OilAnimationOver());
            }
        }

        if (ingotChangeLabel.gameObject.activeInHierarchy)
        {
            if (ingotChangeLabel.gameObject.transform.localPosition.y > 0.0f)
            {
                ingotChangeLabel.gameObject.transform.localPosition = new Vector3(0.0f, ingotChangeLabel.gameObject.transform.localPosition.y - changeSpeed * Time.deltaTime, 0.0f);
            }
            else
            {
                ingotChangeLabel.gameObject.SetActive(false);

                RefreshIngot();
                if (ingotCoroutine != null)
                    StopCoroutine(ingotCoroutine);

                ingotCoroutine = StartCoroutine(IngotAnimationOver());
            }
        }

        if (rewardIngotRoot.activeInHierarchy)
        {
            if (isBig)
            {
                // The bound is tested before stepping, so the scale can end slightly past 1.2 or
                // below 1.0 before it reverses.
                if (rewardIngotListener.gameObject.transform.localScale.x >= maxScale)
                    isBig = false;
                else
                    rewardIngotListener.gameObject.transform.localScale = new Vector3(rewardIngotListener.gameObject.transform.localScale.x + Time.deltaTime * scaleSpeed, rewardIngotListener.gameObject.transform.localScale.y + Time.deltaTime * scaleSpeed, rewardIngotListener.gameObject.transform.localScale.z + Time.deltaTime * scaleSpeed);
            }
            else
            {
                if (rewardIngotListener.gameObject.transform.localScale.x <= 1.0f)
                    isBig = true;
                else
                    rewardIngotListener.gameObject.transform.localScale = new Vector3(rewardIngotListener.gameObject.transform.localScale.x - Time.deltaTime * scaleSpeed, rewardIngotListener.gameObject.transform.localScale.y - Time.deltaTime * scaleSpeed, rewardIngotListener.gameObject.transform.localScale.z - Time.deltaTime * scaleSpeed);
            }
        }
    }

    void OnEnable()
    {
        // Unity stops this object's coroutines when it is deactivated. A leftover handle would
        // stay non-null and make later changes skip their label, so both handles are cleared here.
        if (oilCoroutine != null)
            StopCoroutine(oilCoroutine);
        if (ingotCoroutine != null)
            StopCoroutine(ingotCoroutine);
        oilCoroutine = null;
        ingotCoroutine = null;

        RefreshRewardIngot();
    }

    private void OnChangeNickNameButtonClick(Object obj)
    {
        // Prefills the dialog with the current name and hides the other panels. Commit and hide
        // both restore the panels through ShowMultPanels.
        newNickName.text = GameData.nickName;
        changeNickNamePanel.SetActive(true);
        MotoClientPeer.clientInsta.HideMultPanels(this.gameObject);
    }
    private void OnCommitButtonClick(Object obj)
    {
        // This only sends the request. GameData.nickName and the shown name change only in
        // ChangeNickSuccess, which reads newNickName.text, so that field must still hold the
        // submitted name when it runs.
        PlayerControl.playerControlInsta.ChangeNickName(newNickName.text);
        changeNickNamePanel.SetActive(false);
        MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);
    }

    private void OnHideChangeClick(Object obj)
    {
        changeNickNamePanel.SetActive(false);
        MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);
    }

    public void OnOilClick(Object obj)
    {
        PlayerControl.playerControlInsta.oilPromptPanel.ShowPanel();
    }

    public void OnIngotClick(Object obj)
    {
        PlayerControl.playerControlInsta.ingotPromptPanel.ShowPanel();
    }

    public void OnRewardIngotClick(Object obj)
    {
        PlayerControl.playerControlInsta.rewardIngotPanel.ShowPanel();
    }

    public void OnNewNickNameInput()
    {

    }

    public void ChangeNickSuccess()
    {
        GameData.nickName = newNickName.text;
        nickName.text = newNickName.text;
    }
    /// <summary>
    /// 显示玩家数据
    /// </summary>
    /// <param name="nickName"></param>
    /// <param name="bestRecord"></param>
    /// <param name="oil"></param>
    /// <param name="ingot"></param>
    public void ShowPlayerData(string nickName, int bestRecord, int oil, int ingot)
    {
        this.nickName.text = nickName;
        // The best record gets an "M" suffix, for example "1200M", and fuel shows as current/max.
        this.bestRecord.text = bestRecord.ToString() + "M";
        oilLabel.text = oil.ToString() + "/" + GameData.oilMax;
        ingotLabel.text = ingot.ToString();
    }

    public void RefreshBestRecord(int bestRecord)
    {
        this.bestRecord.text = bestRecord.ToString() + "M";
    }

    /// <summary>
    /// 刷新金币
    /// </summary>
    public void RefreshIngot()
    {
        ingotLabel.text = GameData.GetIngot().ToString();
    }

    /// <summary>
    /// 刷新体力
    /// </summary>
    public void RefreshOil()
    {
        oilLabel.text = GameData.GetOil().ToString() + "/" + GameData.oilMax;
    }



    /// <summary>
    /// 显示体力变化动画
    /// </summary>
    /// <param name="change"></param>
    public void ShowOilChangeAnimation(int change)
    {

        // A visible label absorbs the new change. With "+3" shown, a change of 2 parses to 3 + 2 =
        // 5 and shows "+5"; int.Parse accepts the leading plus.
        if (oilChangeLabel.gameObject.activeSelf)
        {
            change = int.Parse(oilChangeLabel.text) + change;
        }
        else
        {
            // If the label is hidden but the 0.5 s hold is running, this change gets no label; the
            // total is refreshed from GameData at once.
            if (oilCoroutine == null)
            {
                // A fresh label starts at changeInitY, and Update then lets it fall.
                oilChangeLabel.gameObject.transform.localPosition = new Vector3(0.0f, changeInitY, 0.0f);
                oilChangeLabel.gameObject.SetActive(true);
            }
            else
            {
                RefreshOil();
                return;
            }
        }

        // Positive sums get a "+". Zero and negative values use their plain form, such as "0" or
        // "-4".
        if (change > 0)
        {
            oilChangeLabel.text = "+" + change;
        }
        else
        {
            oilChangeLabel.text = change.ToString();
        }
    }

    IEnumerator OilAnimationOver()
    {
        // After the hold, the callback fires only if the ingot label is hidden and has no hold
        // running; otherwise the ingot hold fires it when it ends.
        yield return new WaitForSeconds(animationTime);
        if (!ingotChangeLabel.gameObject.activeSelf && ingotCoroutine == null)
        {
            if (doAnimationOver != null)
                doAnimationOver();


            doAnimationOver = null;
        }

        // Clearing the handle lets the next fuel change show a label again.
        oilCoroutine = null;
    }


    /// <summary>
    /// 显示金币变化动画
    /// </summary>
    /// <param name="change"></param>
    public void ShowIngotChangeAnimation(int change)
    {

        // Same rules as the fuel label: add to a visible value, and during the hold show no label
        // but refresh the total.
        if (ingotChangeLabel.gameObject.activeSelf)
        {
            change = int.Parse(ingotChangeLabel.text) + change;
        }
        else
        {
            if (ingotCoroutine == null)
            {
                ingotChangeLabel.gameObject.transform.localPosition = new Vector3(0.0f, changeInitY, 0.0f);
                ingotChangeLabel.gameObject.SetActive(true);
            }
            else
            {
                RefreshIngot();
                return;
            }
        }

        if (change > 0)
        {
            ingotChangeLabel.text = "+" + change;
        }
        else
        {
            ingotChangeLabel.text = change.ToString();
        }
    }

    IEnumerator IngotAnimationOver()
    {
        // This mirrors OilAnimationOver with the counters swapped.
        yield return new WaitForSeconds(animationTime);
        if (!oilChangeLabel.gameObject.activeSelf && oilCoroutine == null)
        {
            if (doAnimationOver != null)
                doAnimationOver();
            doAnimationOver = null;
        }
        ingotCoroutine = null;
    }

    /// <summary>
    /// 设置动画结束后的委托
    /// </summary>
    public void SetDoAnimationOver(delDoAnimationOver dda)
    {
        // If neither counter is animating or holding, the callback runs at once. Otherwise it is
        // stored, replacing any callback still pending.
        if (!oilChangeLabel.gameObject.activeInHierarchy && oilCoroutine == null && !ingotChangeLabel.gameObject.activeInHierarchy && ingotCoroutine == null)
            dda();
        else
            doAnimationOver = dda;
    }

    public void RefreshRewardIngot()
    {
        // The button and its pulse show only while unclaimed rewards exist; RewardIngotPanel
        // empties the array when they are claimed.
        if (GameData.rewardIngots.Length > 0)
        {
            rewardIngotRoot.SetActive(true);
        }
        else
        {
            rewardIngotRoot.SetActive(false);
        }
    }
}
