/*
 * A sound toggle with one of two buttons visible at a time. Each click flips GameData.isPlaySound,
 * pauses or resumes the AudioListener, swaps the buttons and reports the new setting to the
 * server.
 */
using UnityEngine;
using CommonDll;
using System.Collections.Generic;

public class SettingPanel : MonoBehaviour
{
    public UIEventListener soundOpen;
    public UIEventListener soundClose;

    // Use this for initialization
    void Start()
    {
        soundOpen.onClick = OnSoundOpenClick;
        soundClose.onClick = OnSoundCloseClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The open button is visible while sound is on, so clicking it turns sound off.
    /// </summary>
    void OnSoundOpenClick(Object obj)
    {
        AudioListener.pause = true;
        GameData.isPlaySound = false;
        SetSoundButton(GameData.isPlaySound);
        SendChangeSound();
    }

    void OnSoundCloseClick(Object obj)
    {
        AudioListener.pause = false;
        GameData.isPlaySound = true;
        SetSoundButton(GameData.isPlaySound);
        SendChangeSound();
    }

    void SendChangeSound()
    {
        Dictionary<byte, object> dic = new Dictionary<byte, object>();
        // The server receives the sound flag under key 0.
        dic.Add(0, GameData.isPlaySound);
        MotoClientPeer.clientInsta.SendData(C2SOperationCode.ChangeSounStatue, dic);
    }

    void SetSoundButton(bool isPlaySound)
    {
        soundOpen.gameObject.SetActive(isPlaySound);
        soundClose.gameObject.SetActive(!isPlaySound);
    }

    /// <summary>
    /// 显示设置菜单
    /// </summary>
    public void ShowPanel()
    {
        // Showing the panel re-applies the saved setting to the audio and the buttons.
        AudioListener.pause = !GameData.isPlaySound;
        SetSoundButton(GameData.isPlaySound);
    }
}
