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
