/*
 * Byte-sized operation codes for the client-server protocol. Client-to-server codes count up from
 * 1 and server-to-client codes from 101, so the two sets never share a value. Small status enums
 * follow, each starting at 0.
 */
namespace CommonDll
{
    //客户端发往服务端的操作码
    public enum C2SOperationCode : byte
    {
        VersionCurrent = 1,
        Logon,
        StartGameCode,
        DataCode,
        Revivie,
        char_textC2S,
        ChangeNickName,
        ChangeSounStatue,
        IngotChangeOil,
        RecoverOil,
        GuidDone,
        RewardIngot,
        ChangeIngot,
    }

    //服务端发往客户端的操作码
    public enum S2COperationCode : byte
    {
        /// <summary>
        /// Logon here is 102 and RewardIngot is 118, while the client's Logon is 2.
        /// </summary>
        Version = 101,
        Logon,
        RegisterFail,
        Config,
        GameStart,
        GameEnd,
        ReviveSuccess,
        UpdatePosition,
        Chat,
        OilChange,
        IngotChange,
        ChangeNickNameResult,
        RechargeSuccess,
        IngotChangeOilSuccess,
        PromptText,
        MovePromptText,
        SystemText,
        RewardIngot,
    }

    //版本检查的结果
    public enum enVersionState : byte { Current = 0, Old }

    //渠道是否审核中
    public enum enChannelStatues : byte { Normal = 0, Examine }

    //需求是否审核中
    public enum enRequireStatues : byte { Normal = 0, Examine }

    public enum enChangeNickNameResult : byte { Success = 0, Exist }

    //漂过的提示类型
    public enum enPromptType : byte { ServerClose = 0, GameSkill }
}
