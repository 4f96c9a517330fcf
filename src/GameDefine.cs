using UnityEngine;

/// <summary>
/// Free is 0, so a default or zeroed value reads as idle.
/// </summary>
public enum enGameStatueCount : byte
{
    /// <summary>
    /// 空闲
    /// </summary>
    Free = 0,
    /// <summary>
    /// 游戏中
    /// </summary>
    Play,   

    /// <summary>
    /// 复活中
    /// </summary>
    Revivie,

    /// <summary>
    /// 开始游戏
    /// </summary>
    Start,
    /// <summary>
    /// 游戏结束
    /// </summary>
    End,
}

public enum JWheelDrive
{
    Front,

    Back,

    All
}

public enum enBeforeIngotLessPanel : byte
{
    Null = 0,

    StartIngotToOil,

    ReviviePanel,

    OilPromptIngotToOil,
}

public enum enBeforeOilLessPanel : byte
{
    /// <summary>
    /// This enum has no Null member, so its default value is OilLessPanel.
    /// </summary>
    OilLessPanel,

    OilPromptPanel,
}
