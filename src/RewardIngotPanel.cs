/*
 * Lists the ranking names attached to unclaimed ingot rewards and lets the player claim them.
 * Opening hides other panels through MotoClientPeer, and closing restores them.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonDll;


public class RewardIngotPanel : MonoBehaviour
{
    public UIEventListener hideTitleListener;
    public UIEventListener rewardListener;
    public UILabel ingotLabel;
    public UITextList textList;
	// Use this for initialization
	void Start ()
    {
        hideTitleListener.onClick = OnHideTitleClick;
        rewardListener.onClick = OnRewardClick;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnEnable()
    {
        // The list is rebuilt from GameData.rewardIngots each time the panel is enabled, so it
        // matches the current rewards.
        textList.Clear();
        
        for (int i = 0; i < GameData.rewardIngots.Length; i++)
        {
            int ingot = (int)GameData.rewardIngots[i][(byte)Attributes.RewardIngot];
            string rankingName = (string)GameData.rewardIngots[i][(byte)Attributes.BestRankingName];

            textList.Add(rankingName);
        }
    }

    public void ShowPanel()
    {
        MotoClientPeer.clientInsta.HideMultPanels(gameObject);
        this.gameObject.SetActive(true);
    }

    void OnRewardClick(Object obj)
    {
        MotoClientPeer.clientInsta.SendData(C2SOperationCode.RewardIngot);
        // The local rewards are emptied right after the claim request, so
        // PlayerPanel.RefreshRewardIngot then hides its reward button.
        GameData.rewardIngots = new Dictionary<byte, object>[0];
        HidePanel();
    }

    void OnHideTitleClick(Object obj)
    {
        HidePanel();
    }

    void HidePanel()
    {
        MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);
        this.gameObject.SetActive(false);
    }
}
