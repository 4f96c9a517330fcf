using UnityEngine;

/// <summary>
/// 游戏发布平台 / 游戏发布渠道
/// </summary>
public enum enChannel : byte
{
    /// <summary>
    /// Values are stored as a byte, and numbering is implicit except where set. Inserting a member
    /// shifts every later value up to the next explicit one.
    /// </summary>
    NULL,

    /// <summary>
    /// 谷歌
    /// </summary>
    GooglePlay,

    /// <summary>
    /// 苹果
    /// </summary>
    AppStore,

    /// <summary>
    /// 百度91助手
    /// </summary>
    BaiDu91,

    /// <summary>
    /// 豌豆荚
    /// </summary>
    WanDouJia = 5,

    /// <summary>
    /// 腾讯应用宝
    /// </summary>
    TengXun,

    /// <summary>
    /// 奇虎360
    /// </summary>
    Cannel360,

    /// <summary>
    /// 淘宝
    /// </summary>
    TaoBao,

    /// <summary>
    /// 小米
    /// </summary>
    XiaoMi,

    /// <summary>
    /// 安智
    /// </summary>
    AnZhi,

    /// <summary>
    /// LeMarket
    /// </summary>
    LeMarket,

    /// <summary>
    /// UCMarket
    /// </summary>
    UCMarket,

    /// <summary>
    /// 电信爱游戏
    /// </summary>
    DianXin,

    /// <summary>
    /// 移动MM
    /// </summary>
    YiDong,

    /// <summary>
    /// 当乐
    /// </summary>
    DangLe,

    /// <summary>
    /// OPPO
    /// </summary>
    OPPO,

    /// <summary>
    /// Vivo
    /// </summary>
    Vivo,

    /// <summary>
    /// 酷狗
    /// </summary>
    KuGou,

    /// <summary>
    /// 金立
    /// </summary>
    JinLi,

    /// <summary>
    /// 华为
    /// </summary>
    HuaWei,

    /// <summary>
    /// 机锋
    /// </summary>
    JiFeng,

    /// <summary>
    /// 金山游戏中心
    /// </summary>
    JinShan,

    /// <summary>
    /// 搜狗
    /// </summary>
    SouGou,

    /// <summary>
    /// 酷派
    /// </summary>
    KuPai,

    /// <summary>
    /// The explicit value leaves 25 unused after KuPai (24). The members after it continue from
    /// here: YingYongHui is 27 and MeiZu is 30.
    /// </summary>
    SanXing = 26,

    /// <summary>
    /// 应用汇
    /// </summary>
    YingYongHui,

    /// <summary>
    /// 联通沃商店
    /// </summary>
    WoMarket,

    /// <summary>
    /// 乐视应用市场
    /// </summary>
    LeTV,

    /// <summary>
    /// MeiZuMarket
    /// </summary>
    MeiZu
}

/// <summary>
/// 游戏发布平台
/// </summary>
public enum enPlatform : byte
{
    NULL = 0,

    /// <summary>
    /// 安卓
    /// </summary>
    Android,

    /// <summary>
    /// IOS
    /// </summary>
    IOS,

    /// <summary>
    /// PC
    /// </summary>
    PC,

    /// <summary>
    /// WindowsPhone手机
    /// </summary>
    WindowsPhone,

    /// <summary>
    /// 在线平台
    /// </summary>
    Web,

    /// <summary>
    /// End stays last. With NULL at 0 it equals the number of real platforms plus one (6), so new
    /// platforms go before it.
    /// </summary>
    End
}

/// <summary>
/// 游戏广告类型
/// </summary>
public enum enADType : byte
{
    APPX = 0,

    SSP,

    AD_360,

    /// <summary>
    /// Unlike the other enums, NULL here is the last value (3), not 0. A default or zeroed enADType
    /// is APPX.
    /// </summary>
    NULL,
}

/// <summary>
/// 游戏内声效
/// </summary>
public enum enSound : byte
{
    /// <summary>
    /// 背景音乐
    /// </summary>
    BackgroundMusic = 0,

    /// <summary>
    /// 前进声（引擎）
    /// </summary>
    RunSound,

    /// <summary>
    /// 碰撞声
    /// </summary>
    BreakSound,

    /// <summary>
    /// 倒数
    /// </summary>
    CountDown,

    /// <summary>
    /// GO的声音
    /// </summary>
    Go,

    /// <summary>
    /// 按钮按下
    /// </summary>
    ButtonClick,

    /// <summary>
    /// 胜利声
    /// </summary>
    Success,

    /// <summary>
    /// 失败声
    /// </summary>
    Fail,

    /// <summary>
    /// 获取金币音效
    /// </summary>
    Gold
}

/// <summary>
/// 触发引导
/// </summary>
public enum enGuid : byte
{
    NULL = 0,

    StartGame,

    Control_Time,

    Control_Speed,

    Control_Zhuanxiang,

    Control_Stop,

    Control_Run,

    Revivie,

    Revive_Time,

    Revive_Record,

    GameEnd,

    Position1,

    Position2,

    PositionReward1,

    PositionReward2,

    Oil1,

    Oil2,

    Ingot1,

    Ingot2,
}

/// <summary>
/// 聊天小弹窗类型
/// </summary>
public enum enChatPrompt : byte
{
    /// <summary>
    /// 无提示
    /// </summary>
    NULL = 0,

    /// <summary>
    /// 漂亮大的
    /// </summary>
    Big,

    /// <summary>
    /// 醒目小的
    /// </summary>
    Small
}

public delegate void delSelectCallBack();
