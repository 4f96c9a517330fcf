/// <summary>
/// 新手引导列表的下标：enGuid 的值减一
/// </summary>
public enum enGuidIndex
{
    /// <summary>
    /// Oil2 is 15 here, matching the list item whose enGuid is 16.
    /// </summary>
    StartGame = 0,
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
