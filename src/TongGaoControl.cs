/*
 * A scrolling announcement ticker. Each text moves left at 40 units per second, starting at the
 * right edge of a 450-wide strip, until it has fully passed the left edge. Then the next queued
 * text starts, or the object deactivates and isPlaying turns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class TongGaoControl : MonoBehaviour
{
    public UILabel tonggaoText;
    public GameObject tonggaoRoot;
    public GameObject forGuid;
    public UIEventListener tonggaoListener;

    private float moveEndPosition;
    private float moveSpeed = 40.0f;
    private float backWidth = 450;
    /// <summary>
    /// Texts waiting while one is playing. The queue holds at most 10, and an arrival when 10 are
    /// queued clears them all before adding the new text.
    /// </summary>
    private List<string> tongGaoTextList = new List<string>();
    public bool isPlaying = false;

    void Start()
    {
        tonggaoListener.onClick = MotoClientPeer.clientInsta.OnOtherButtonClick;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 tonggao = tonggaoText.transform.localPosition;
        // Passing moveEndPosition means the text has fully left the strip.
        if (tonggao.x <= moveEndPosition)
        {
            if (tongGaoTextList.Count != 0)
            {
                tonggaoText.text = tongGaoTextList[0];
                tongGaoTextList.RemoveAt(0);
                InitTongGao();
            }
            else
            {
                this.gameObject.SetActive(false);
                isPlaying = false;
            }
        }
        else
        {
            tonggao.x -= moveSpeed * Time.deltaTime;
            tonggaoText.transform.localPosition = tonggao;
        }
    }

    public void ShowTongGao(string text)
    {
        if (isPlaying)
        {
            if (tongGaoTextList.Count == 10)
            {
                tongGaoTextList.Clear();
            }
            tongGaoTextList.Add(text);
        }
        else
        {
            this.gameObject.SetActive(true);
            tonggaoText.text = text;
            InitTongGao();
            isPlaying = true;
        }
    }

    private void InitTongGao()
    {
        // The text starts at x = 225 and ends at -(225 + text width). A 300-wide text travels 750
        // units, which takes 18.75 s at 40 per second.
        tonggaoText.transform.localPosition = new Vector3(backWidth / 2, tonggaoText.transform.localPosition.y, 0.0f);
        moveEndPosition = -(backWidth / 2 + tonggaoText.width);
    }
}
