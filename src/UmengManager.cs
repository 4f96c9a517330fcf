using UnityEngine;
using Umeng;

/// <summary>
/// 友盟数据统计管理
/// </summary>
public class UmengManager : MonoBehaviour {

    private bool isPause = true;

    // Use this for initialization
    void Start()
    {
        // This keeps the object alive across scene loads, so the pause and quit hooks keep
        // reporting for the whole run.
        DontDestroyOnLoad(transform.gameObject);

        // This opens the first analytics session when the app starts. Later sessions are reopened
        // by the pause handler.
        Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
    }

    /// <summary>
    /// The flag follows Unity's pause argument, so a not-paused call at startup reports a resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        isPause = pauseStatus;
        if (isPause)
        {
            Analytics.onPause();
        }
        else
        {
            Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
        }
    }

    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
