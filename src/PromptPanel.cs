/*
 * A modal message box. ShowPrompt activates it, sets optional text and a one-shot callback, hides
 * other panels and freezes time during play. Either the commit button or the title closes it,
 * resumes time and runs the callback.
 */
using UnityEngine;

public class PromptPanel : MonoBehaviour
{
    public UILabel proptText;
    public UIEventListener commitButton;
    public UIEventListener hideTitle;

    private delSelectCallBack callBack;

    // Use this for initialization
    void Start()
    {
        commitButton.onClick = OnCommitButtonClick;
        // The title behaves like the commit button, so every dismissal runs the callback.
        hideTitle.onClick = OnCommitButtonClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowPrompt(string text, delSelectCallBack callBack = null)
    {
        this.gameObject.SetActive(true);
        // A null text keeps the label's current text.
        if (text != null)
            proptText.text = text;
        this.callBack = callBack;

        MotoClientPeer.clientInsta.HideMultPanels(this.gameObject);

        Debug.Log("GameData.gameCount=" + GameData.gameStatueCount);
        if (GameData.gameStatueCount == enGameStatueCount.Play)
            Time.timeScale = 0.0f;
    }

    private void OnCommitButtonClick(Object obj)
    {
        this.gameObject.SetActive(false);

        MotoClientPeer.clientInsta.ShowMultPanels(this.gameObject);

        if (callBack != null)
        {
            callBack();
            callBack = null;
        }

        // The time scale returns to 1 on close even if ShowPrompt did not freeze it.
        Time.timeScale = 1.0f;
    }
}
