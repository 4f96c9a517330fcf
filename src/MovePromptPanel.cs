/*
 * While active, slides the label left each frame and hides the panel once the text has passed its
 * end point.
 */
using UnityEngine;

/// <summary>
/// 漂浮提示：文字从右向左移过，移出后自动隐藏
/// </summary>
public class MovePromptPanel : MonoBehaviour
{
    public UILabel promptText;

    private float moveSpeed = 150.0f;
    private float backWidth = 450;
    private float moveEndPosition;

    void Update()
    {
        Vector3 pos = promptText.transform.localPosition;
        if (pos.x <= moveEndPosition)
        {
            gameObject.SetActive(false);
        }
        else
        {
            pos.x -= moveSpeed * Time.deltaTime;
            promptText.transform.localPosition = pos;
        }
    }

    //显示新文字，正在移动时从头开始
    public void ShowPanel(string text)
    {
        gameObject.SetActive(true);
        promptText.text = text;
        promptText.transform.localPosition = new Vector3(backWidth / 2, promptText.transform.localPosition.y, 0.0f);
        // With backWidth 450 and a text width of 100, the text starts at x 225 and stops at -325.
        // That is a 550-unit trip, taking about 3.7 seconds at 150 per second.
        moveEndPosition = -(backWidth / 2 + promptText.width);
    }
}
