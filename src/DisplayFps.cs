/*
 * Shows a frames-per-second label in the top-right corner. Update counts frames over two-second
 * windows and OnGUI draws the latest text.
 */
using UnityEngine;

public class DisplayFps : MonoBehaviour
{
    private float timeCount;
    private string frameText;
    private int frameCount;
    private float getFrameTime = 2;

    private void Start()
    {
        timeCount = Time.time;
    }

    private void Update()
    {
        ++frameCount;
        if (Time.time - timeCount >= getFrameTime)
        {
            // For example, 120 frames over 2.01 s gives "59FPS".
            frameText = (int)(frameCount / (Time.time - timeCount)) + "FPS";

            timeCount = Time.time;

            frameCount = 0;
        }
        else if (frameText == null)
        {
            // Until the first window closes, the label shows an instant figure taken from the last
            // frame's duration.
            frameText = (int)(1f / Time.deltaTime) + "FPS";
        }
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 60, 0, 60, 25), frameText);
    }
}
