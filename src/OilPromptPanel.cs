/*
 * Shows the oil information panel in place of the multi panels. Its get-oil button asks the peer
 * for an ingot-to-oil exchange tagged with this panel, and close restores the multi panels.
 */
using UnityEngine;

/// <summary>
/// 燃料说明面板：可用红点兑换燃料
/// </summary>
public class OilPromptPanel : MonoBehaviour
{
    public UIEventListener getOilButton;
    public UIEventListener closeButton;

    void Start()
    {
        getOilButton.onClick = OnGetOilClick;
        closeButton.onClick = OnCloseClick;
    }

    public void ShowPanel()
    {
        MotoClientPeer.clientInsta.HideMultPanels(gameObject);
        gameObject.SetActive(true);
        if (GameData.GuidCheck(enGuid.Oil2))
        {
            // Oil2 is index 15, the item SceneBuilder names Guid16.
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Oil2].ShowGuid();
        }
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
        MotoClientPeer.clientInsta.ShowMultPanels(gameObject);
    }

    public void OnGetOilClick(Object obj)
    {
        MotoClientPeer.clientInsta.IngotToOil(enBeforeOilLessPanel.OilPromptPanel);
    }

    void OnCloseClick(Object obj)
    {
        HidePanel();
    }
}
