using System;
using UnityEngine;
using System.Collections.Generic;
using CommonDll;

/// <summary>
/// 游戏全局数据中心
/// </summary>
public class GameData
{
    //是否启用手机控制
    public static bool isPhoneControl = true;
    //游戏主要版本号
    public const int majorNo = 1;
    //游戏代码版本号
    public const int minorNo = 1;
    /// <summary>
    /// 玩家账号
    /// </summary>
    public static string account = string.Empty;

    /// <summary>
    /// 昵称
    /// </summary>
    public static string nickName;

    /// <summary>
    /// 历史最佳成绩;
    /// </summary>
    public static int bestRecord;

    /// <summary>
    /// 游戏排名
    /// </summary>
    public static int gamePosition;

    /// <summary>
    /// 拥有油量的编码
    /// </summary>
    private static string oil = string.Empty;

    /// <summary>
    /// 拥有元宝的编码
    /// </summary>
    private static string ingot = string.Empty;

    /// <summary>
    /// 是否登陆成功
    /// </summary>
    public static bool isLogonSuccess = false;

    /// <summary>
    /// 当前记录的编码
    /// </summary>
    private static string currentRecord = string.Empty;
    /// <summary>
    /// 游戏时间
    /// </summary>
    public static int gameTimeCount = -1;

    /// <summary>
    /// 每关油量
    /// </summary>

    public static byte gameOilCount = 0;

    /// <summary>
    /// 取消保护的船长名字
    /// </summary>
    public static string checkName = "009111071046093106031116070115035112080";
    /// <summary>
    /// 动态数据
    /// </summary>
    public static Dictionary<byte, object>[] updatePositions = new Dictionary<byte, object>[0];

    /// <summary>
    /// Shared reference set elsewhere; it is null until assigned.
    /// </summary>
    public static GameObject motorGameObject;

    /// <summary>
    /// 游戏是否初始化
    /// </summary>
    public static bool isInit = true;

    /// <summary>
    /// 是否为单机模式
    /// </summary>
    public static bool isAlone = false;

    /// <summary>
    /// 游戏状态
    /// </summary>
    public static enGameStatueCount gameStatueCount = enGameStatueCount.Free;

    /// <summary>
    /// 数据中心服务器地址
    /// </summary>
    public static string downUrl = string.Empty;
    /// <summary>
    /// 是否加载音效
    /// </summary>

    public static bool isPlaySound = true;

    /// <summary>
    /// 回油的位置
    /// </summary>
    public static byte returnOilPosition;

    /// <summary>
    /// 还有油多久恢复一滴
    /// </summary>
    public static byte recoverOilTime;
    /// <summary>
    /// 油量最大值
    /// </summary>

    public static byte oilMax;

    /// <summary>
    /// 多少元宝加一滴油
    /// </summary>
    public static byte ingotOilScale;

    /// <summary>
    /// 复活需要元宝
    /// </summary>
    public static byte reviveIngot;

    /// <summary>
    /// 元宝复活屏幕复活需要元宝增量
    /// </summary>
    public static byte reviveIngotAdd;

    /// <summary>
    /// 当次奖励的元宝
    /// </summary>
    public static byte[] rewardIngot = null;

    /// <summary>
    /// 有复活次数
    /// </summary>
    public static byte haveReviveCount = 0;

    /// <summary>
    /// 是否播放动画
    /// </summary>
    public static bool isPlayVideo = false;

    /// <summary>
    /// 提示关闭屏幕复活时间
    /// </summary>
    public const byte promptTime = 1;

    /// <summary>
    /// 复活时提示时间
    /// </summary>
    public const byte revivePromptTime = 5;

    /// <summary>
    /// 炸弹1消失时间
    /// </summary>
    public const byte bomb1Time = 6;

    /// <summary>
    /// 炸弹2消失时间
    /// </summary>
    public const byte bomb2Time = 5;

    /// <summary>
    /// 玩家游戏时间
    /// </summary>
    public static float gameTime = 0;
    /// <summary>
    /// 使用屏幕复活是否弹出界面
    /// </summary>
    public static bool isRevivePrompt = false;

    /// <summary>
    /// 炸弹最小距离
    /// </summary>
    public const byte minDistance = 100;

    /// <summary>
    /// 使能炸弹触发条数
    /// </summary>
    public const byte enableBombTrigger=1;

    /// <summary>
    /// 提示信息队列
    /// </summary>
    public static List<string> promptList = new List<string>() 
    {
        "转弯时使用刹车减速可让你转的更轻松！",
        "中了减速炸弹后在一段时间内无法加速！",
        "中了反向炸弹后在一段时间内左右转向键互换！",
        "随着时间的推移，炸弹会越来越多！",
        "每日零点重置前一天的今日排名数据！",
        "点击当前昵称可以对昵称进行修改！",
        "没有网络时可以进入单机模式，单机模式下无法和其他玩家交流竞技！",
    };

    /// <summary>
    /// 屏幕宽度缩放比例
    /// </summary>
    public static float screenWidthScale;

    /// <summary>
    /// 屏幕高度缩放比例
    /// </summary>
    public static float screenHeightScale;

    /// <summary>
    /// 游戏次数计数
    /// </summary>
    public static int gameCount = 0;

    /// <summary>
    /// 当前引导ID
    /// </summary>
    public static enGuid currentGuid = enGuid.NULL;

    /// <summary>
    /// 提供内容
    /// </summary>
    public static Dictionary<int, string> provideContents = new Dictionary<int, string>();

    /// <summary>
    /// 提供内容索引
    /// </summary>
    public static int provideContentIndex = 0;

    /// <summary>
    /// 服务器关闭错误信息
    /// </summary>
    public static string serverCloseText = string.Empty;

    /// <summary>
    /// 服务器关闭错误循环时间
    /// </summary>
    public static byte serverCloseLoopTime = 60;

    /// <summary>
    /// 汽车的物理属性系数
    /// </summary>
    public const float torqueAdd = 1;
    /// <summary>
    /// Tuning values for the car, read by CarControl; power2 is also the exponent in clCarData's minfactor.
    /// </summary>
    public const float torqueMax = 300;
    public const float stopSpeed = 5;
    public const float carBreakTorque = 50;
    public const float minSpeed = 20;
    public const float power2 = 1.001f;
    public const float noRunRotateRate = 0.9f;
    public const float breakRotateRate = 0.8f;

    /// <summary>
    /// 每段对应元宝
    /// </summary>
    public static Dictionary<byte, object>[] rewardIngots = new Dictionary<byte, object>[0];

    /// <summary>
    /// 首次打开
    /// </summary>
    public static bool isFirstOpen
    {
        get
        {
            // Read and write in one step: only the first read after install returns true, and
            // every later read, including one in the same session, returns false. Read it once and
            // cache the result.
            bool b = !PlayerPrefs.HasKey("FirstOpen");
            PlayerPrefs.SetString("FirstOpen", string.Empty);
            return b;
        }
    }
    /// <summary>
    /// 常量
    /// </summary>
    public const byte connectTime = 3;
    /// <summary>
    /// Connection wait, presumably in seconds; the first connection gets longer than a retry.
    /// </summary>
    public const byte firstConnectTime = 5;

    /// <summary>
    /// 加解密KEY
    /// </summary>
    public const string key = "moto";

    /// <summary>
    /// 当前记录
    /// </summary>
    /// <returns></returns>
    public static double GetCurrentRecord()
    {
        // Empty means never set and reads as 0, so no decoding is tried.
        if (currentRecord == string.Empty)
        {
            return 0;
        }
        // Mode 1 decodes and mode 0 encodes with the same key. Parse throws if the stored text is
        // not a number.
        return double.Parse(CommonFunction.GameCtrol2(1, currentRecord, key));
    }

    public static void SetCurrentRecord(double currentRecord)
    {
        // Kept only in encoded form; always read it back through GetCurrentRecord.
        GameData.currentRecord = CommonFunction.GameCtrol2(0, currentRecord.ToString(), key);
    }

    /// <summary>
    /// 拥有元宝
    /// </summary>
    /// <returns></returns>
    public static int GetIngot()
    {
        // Same pattern as the record: empty means 0, and the value is stored only in encoded form.
        if (ingot == string.Empty)
        {
            return 0;
        }
        return int.Parse(CommonFunction.GameCtrol2(1, ingot, key));
    }

    public static void SetIngot(int ingot)
    {
        GameData.ingot = CommonFunction.GameCtrol2(0, ingot.ToString(), key);
    }

    /// <summary>
    /// 拥有油量
    /// </summary>
    /// <returns></returns>
    public static int GetOil()
    {
        // Empty means 0; int.Parse throws if the decoded text is not an integer.
        if (oil == string.Empty)
        {
            return 0;
        }
        return int.Parse(CommonFunction.GameCtrol2(1, oil, key));
    }

    public static void SetOil(int oil)
    {
        GameData.oil = CommonFunction.GameCtrol2(0, oil.ToString(), key);
    }

    public static bool isExamine = false;

    /// <summary>
    /// 是否开启资源同步
    /// </summary>
    public static bool isEnableOil = false;

    /// <summary>
    /// 初始化游戏的常量
    /// </summary>
    public static void InitGameData()
    {
        // Resets per-run state only; oil, ingots and account are kept.
        haveReviveCount = 0;
        isRevivePrompt = false;
        // Stores an encoded 0, so afterwards the record reads through the decode path rather than
        // the empty shortcut.
        SetCurrentRecord(0);
        gameStatueCount = enGameStatueCount.Free;
        gameTime = 0;
    }

    /// <summary>
    /// 引导检测
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static bool GuidCheck(enGuid guid)
    {
        // A step is valid only if it directly follows the current one.
        return currentGuid + 1 == guid;
    }

    
    /// <summary>
    /// 充值时间
    /// </summary>
    public static DateTime playTime = DateTime.MinValue;
    
    /// <summary>
    /// 游戏平台版本
    /// </summary>
    public const enPlatform platform = enPlatform.Android;

    /// <summary>
    /// 游戏平台渠道
    /// </summary>
    public const enChannel channel = enChannel.Cannel360;

    /// <summary>
    /// 版本号字符串
    /// </summary>
    public const string versionCode = "104";


    /// <summary>
    /// 播放游戏音效
    /// </summary>
    /// <param name="sound"></param>
    public static void PlayGameSound(enSound sound)
    {
        // Each case starts playback only if it is not already playing, so repeated calls do not
        // restart the clip. Other enum values do nothing.
        switch (sound)
        {
            case enSound.BackgroundMusic:

                // Needs PlayerControl.playerControlInsta to be set already.
                if (!PlayerControl.playerControlInsta.backgroundAudioSource.isPlaying)
                {
                    PlayerControl.playerControlInsta.backgroundAudioSource.Play();
                }
                break;
            case enSound.RunSound:
                if (!PlayerControl.playerControlInsta.runAudioSource.isPlaying)
                {
                    PlayerControl.playerControlInsta.runAudioSource.Play();
                }
                break;
            case enSound.BreakSound:
                if (!PlayerControl.playerControlInsta.stopAudioSource.isPlaying)
                {
                    PlayerControl.playerControlInsta.stopAudioSource.Play();
                }
                break;
        }
    }
    
}
