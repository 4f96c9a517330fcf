/*
 * Shows the low-oil panel in place of the multi panels. Its get-oil button asks the peer to
 * exchange ingots for oil, tagging the request with this panel, and close restores the multi
 * panels.
 */
using UnityEngine;

/// <summary>
/// 燃料不足面板：用红点兑换燃料
/// </summary>
public class OilLessPanel : MonoBehaviour
{
    //记录是哪个面板请求的兑换
    public enBeforeOilLessPanel beforeOilLessPanel;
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
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
        MotoClientPeer.clientInsta.ShowMultPanels(gameObject);
    }

    void OnGetOilClick(Object obj)
    {
        MotoClientPeer.clientInsta.IngotToOil(enBeforeOilLessPanel.OilLessPanel);
    }

    void OnCloseClick(Object obj)
    {
        HidePanel();
    }
}
