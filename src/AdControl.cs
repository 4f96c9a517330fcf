/*
 * Calls methods on the current Android activity, which the private constructor fetches from
 * UnityPlayer when the static instance is created. ShowSpot does nothing until UmengControl.InitAd
 * reports an ad type. CheckPackageName compares the first ';'-separated field of GetManifest with
 * the expected name. On a mismatch or any exception it calls CheckFial, which never returns.
 */
using UnityEngine;

public class AdControl
{
    public static AdControl adControlInsta = new AdControl();

    private AndroidJavaClass mJc = null;
    private AndroidJavaObject mJo = null;

    private AdControl()
    {
        this.mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        this.mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void AddAdData(string adTypeName, string appId, string adId)
    {
        // The three strings are passed as the Java method's arguments, in the order type name, app
        // id, ad id.
        this.mJo.Call("AddAdData", new string[] { adTypeName, appId, adId });
    }

    public void ShowSpot()
    {
        if (!UmengControl.umengInsta.InitAd()) return;
        // The ad type's enum name is the only argument sent to the Java side.
        this.mJo.Call("showSpot", new string[] { UmengControl.umengInsta.adType.ToString() });
    }

    public void CheckPackageName(string checkName)
    {
        try
        {
            string pName = mJo.Call<string>("GetManifest");
            // Only the part before the first ';' is compared, so "a.b;x" matches "a.b".
            string[] c = pName.Split(new char[] { ';' });
            if (c[0] != checkName) CheckFial();
        }
        catch (System.Exception)
        {
            CheckFial();
        }
    }

    void CheckFial()
    {
        // This loops forever and blocks the calling thread, so any caller of CheckPackageName,
        // including the UmengControl constructor, never continues after a failed check.
        while(true){}
    }
}
