/*
 * clADData holds the app id and ad id registered for one ad type. The UmengControl constructor
 * stores the channel and version, runs the package check, which never returns on failure, and
 * starts Umeng analytics. Callers register ids with AddAdData. InitAd then picks a type from the
 * online config and passes every registration to AdControl, whose ShowSpot depends on it. The
 * remaining methods forward level, item and custom events to Umeng.
 */
using UnityEngine;
using System.Collections.Generic;

public class clADData
{
    public string appId = string.Empty;
    public string adId = string.Empty;

    public clADData(string appId, string adId)
    {
        this.appId = appId;
        this.adId = adId;
    }
}

public class UmengControl
{
    public static UmengControl umengInsta = null;

    public enADType adType = enADType.NULL;

    /// <summary>
    /// AddAdData uses Dictionary.Add, so registering the same type twice throws.
    /// </summary>
    public Dictionary<enADType, clADData> adDatas = new Dictionary<enADType, clADData>();
    private string channel;
    private string versionCode;

    public string umengIOSAppKey;

    public UmengControl(string checkName, string androidAppKey, string iosAppKey, string channel, string versionCode)
    {
        this.channel = channel;
        this.versionCode = versionCode;
        // The package check runs before analytics start, so a failed check stops the constructor
        // here.
        AdControl.adControlInsta.CheckPackageName(checkName);
        Umeng.Analytics.StartWithAppKeyAndChannelId(androidAppKey, channel);
    }

    public void AddAdData(enADType adType, string appId, string adId)
    {
        this.adDatas.Add(adType, new clADData(appId, adId));
    }

    private bool InitOnlineConfig()
    {
        Umeng.Analytics.UpdateOnlineConfig();
        // The config key is channel followed by versionCode, for example "ch" and "12" give
        // "ch12". Any value that is not one of the listed enum names maps to NULL.
        string configstr = Umeng.Analytics.GetConfigParamForKey(channel + versionCode);
        if (configstr == enADType.NULL.ToString()) this.adType = enADType.NULL;
        else if (configstr == enADType.APPX.ToString()) this.adType = enADType.APPX;
        else if (configstr == enADType.SSP.ToString()) this.adType = enADType.SSP;
        else if (configstr == enADType.AD_360.ToString()) this.adType = enADType.AD_360;
        else this.adType = enADType.NULL;

        if (this.adType == enADType.NULL) return false;
        return true;
    }

    public bool InitAd()
    {
        // Once a type is set, later calls return true without reading the config or resending
        // data, so the registrations are passed to Java once.
        if (this.adType != enADType.NULL) return true;
        if (this.InitOnlineConfig())
        {
            // The chosen type must have registered data, else it is cleared so a later call is not
            // taken as ready. Every registered type is then passed to the Java side, not only the chosen one.
            if (!this.adDatas.ContainsKey(adType))
            {
                this.adType = enADType.NULL;
                return false;
            }
            //遍历加载广告数据
            foreach (var kv in this.adDatas)
            {
                AdControl.adControlInsta.AddAdData(kv.Key.ToString(), kv.Value.appId, kv.Value.adId);
            }
            return true;
        }
        return false;
    }

    /**********************umeng_GA************************/
    public void StartLevel(string level)
    {
        Umeng.GA.StartLevel(level);
    }

    public void FinishLevel(string level)
    {
        Umeng.GA.FinishLevel(level);
    }

    public void FailLevel(string level)
    {
        Umeng.GA.FailLevel(level);
    }

    //itemUse
    public void Use(string proId)
    {
        // Every use is reported as quantity 1 at price 0.
        Umeng.GA.Use(proId, 1, 0);
    }

    //itemPurchase
    public void BuyProp(string proId, int amount, double price)
    {
        Umeng.GA.Buy(proId, amount, price);
    }

  

    /**********************umeng_Analytics 自定义事件************************/

    public void TradeCar()
    {
        Umeng.Analytics.Event("TradeCar");
    }

    public void StartLevelWithCarID(string uid, string carId, string level)
    {
        // The label joins the three values with ';', for example "u1;c3;5".
        Umeng.Analytics.Event("StartLevelWithCarID",uid + ";" + carId + ";" + level);
    }

    public void FinishLevelWithCarID(string uid, string carId, string level)
    {
        Umeng.Analytics.Event("FinishLevelWithCarID", uid + ";" + carId + ";" + level);
    }

    public void FailLevelWithCarID(string uid, string carId, string level)
    {
        Umeng.Analytics.Event("FailLevelWithCarID", uid + ";" + carId + ";" + level);
    }

    public void ShiJia(string carId)
    {
        Umeng.Analytics.Event("ShiJia", carId);
    }
}
