/*
 * Shows an information panel in place of the multi panels and brings them back when its close
 * button is clicked.
 */
using UnityEngine;

/// <summary>
/// 红点说明面板
/// </summary>
public class IngotPromptPanel : MonoBehaviour
{
    public UIEventListener closeButton;

    void Start()
    {
        closeButton.onClick = OnHideClick;
    }

    public void ShowPanel()
    {
        MotoClientPeer.clientInsta.HideMultPanels(gameObject);
        gameObject.SetActive(true);
    }

    public void OnHideClick(Object obj)
    {
        gameObject.SetActive(false);
        MotoClientPeer.clientInsta.ShowMultPanels(gameObject);
    }
}
