/*
 * Shows a not-enough-ingots notice in place of the multi panels and remembers which screen opened
 * it. Closing restores the multi panels and reopens that screen: the revive panel or one of the
 * two oil panels.
 */
using UnityEngine;

/// <summary>
/// 红点不足面板：关闭后回到打开它的面板
/// </summary>
public class IngotLessPanel : MonoBehaviour
{
    public UIEventListener closeButton;

    private enBeforeIngotLessPanel beforeIngotLessPanel;

    void Start()
    {
        closeButton.onClick = OnCloseClick;
    }

    public void ShowPanel(enBeforeIngotLessPanel before)
    {
        beforeIngotLessPanel = before;
        MotoClientPeer.clientInsta.HideMultPanels(gameObject);
        gameObject.SetActive(true);
    }

    void OnCloseClick(Object obj)
    {
        gameObject.SetActive(false);
        MotoClientPeer.clientInsta.ShowMultPanels(gameObject);

        // Any other value reopens nothing.
        switch (beforeIngotLessPanel)
        {
            case enBeforeIngotLessPanel.ReviviePanel:
                PlayerControl.playerControlInsta.reviviePanel.gameObject.SetActive(true);
                break;
            case enBeforeIngotLessPanel.StartIngotToOil:
                PlayerControl.playerControlInsta.oilLessPanel.ShowPanel();
                break;
            case enBeforeIngotLessPanel.OilPromptIngotToOil:
                PlayerControl.playerControlInsta.oilPromptPanel.ShowPanel();
                break;
        }
    }
}
