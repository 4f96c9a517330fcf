/*
 * Names the parameter keys carried inside each message, with one enum per message. Each enum
 * starts at 0, so a key is a slot number within its own message, and the same number recurs across
 * enums. Attributes names the fields of ranking and reward entries, and enDataKey reuses three of
 * its values.
 */
namespace CommonDll
{
    public enum InitParameter : byte { IsReady = 0, VersionCurrent, VersionLast, VersionMin }

    public enum LogonParameterCode : byte { DeviceID = 0 }

    public enum LogonSuccessParameterCode : byte
    {
        /// <summary>
        /// Nick is 0, counting up to CurrentGuid at 9.
        /// </summary>
        Nick = 0, Account, BestRecord, GamePosition, GameStatue, ReviveCount, IsPlaySound, GameOilCount, Ingot, CurrentGuid
    }

    public enum ConfigParameterCodes : byte
    {
        GameTimeCount = 0, GameOilCount, ReturnOilPosition, RecoverOilTime, IsEnableOil, OilMax, IngotOilScale, ReviveIngot, ReviveIngotAdd, RewardIngot
    }

    public enum GameEndParameterCode : byte { IsBreakBest = 0, Distance, Position, RewardOil }

    public enum UpdatePositionParameters : byte { UpdatePositions = 0 }

    public enum ChatParameterCode : byte { Nick = 0, Message }

    public enum OilChangeParameterCode : byte { OilChange = 0 }

    public enum IngotChangeParameterCode : byte { IngotChange = 0 }

    public enum ChangeIngotParameterCode : byte { IngotChange = 0 }

    public enum ChangeNickNameResultParameterCode : byte { Result = 0 }

    public enum PromptTextParameterCode : byte { Text = 0 }

    public enum MovePromptTextParameterCode : byte { Type = 0, Text }

    public enum SystemTextParameterCode : byte { Text = 0 }

    public enum RewardIngotParameterCode : byte { RewardIngot = 0 }

    public enum GuidDoneParameterCode : byte { GuidType = 0 }

    //排名和奖励条目里的字段
    public enum Attributes : byte { Rank = 0, HighRecord, NickName, RewardIngot, BestRankingName }
}

namespace CommonDll.Message
{
    public enum ParameterCode : byte { char_text = 0 }
}

namespace Protocol
{
    //协议命名空间，客户端只引用
    internal static class ProtocolNamespace { }
}

//排名行的字段，客户端和服务端共用
public enum enDataKey : byte
{
    /// <summary>
    /// Values are copied from Attributes, so PositionCount is 0, Record is 1 and NickName is 2; the
    /// declaration order here differs from the value order.
    /// </summary>
    PositionCount = CommonDll.Attributes.Rank,
    NickName = CommonDll.Attributes.NickName,
    Record = CommonDll.Attributes.HighRecord,
}
