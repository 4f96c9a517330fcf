// Stand-in for the game's server ("RunnerServer"): keeps players in memory by device id and answers each
// operation the client sends, computed from what it sent and the player's stored state. Listens on
// loopback only and never connects anywhere. Speaks the PhotonPeer replacement's WireProtocol.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonDll;
using CommonDll.Message;
using ExitGames.Client.Photon;

public class Player
{
    public string DeviceId, Account, Nick;
    public int BestRecord, Oil, Ingot;
    public byte CurrentGuid;
    public bool IsPlaySound = true;
    public byte ReviveCount;  // revives in this race
    public bool InGame;       // race started, not ended
    public List<(int ingot, string rankingName)> RewardIngots = new List<(int ingot, string rankingName)>();
}

public class GameServer
{
    public const string App = "RunnerServer";

    // Settings: plain defaults a test may change before or while running.
    public int Version = 7;
    public string DownloadUrl = "http://127.0.0.1/download";
    public int GameTimeCount = 60;
    public byte GameOilCount = 1, ReturnOilPosition = 3, RecoverOilTime = 5, OilMax = 5, IngotOilScale = 2;
    public bool IsEnableOil = true;
    public byte ReviveIngot = 10, ReviveIngotAdd = 2;
    public byte[] RewardIngot = { 30, 20, 10 };
    public int StartOil = 5, StartIngot = 20;
    public byte StartGuid = 0; // a new player's guide step (0: the guide has not begun)
    public Action<string> Log; // Program.cs prints here

    // What the server received (lock it to read while running), and the players by device id (the server
    // holds lock(Players) while it handles anything).
    public readonly List<(byte code, Dictionary<byte, object> data)> Received = new List<(byte code, Dictionary<byte, object> data)>();
    public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();

    class Session
    {
        public TcpClient Tcp;
        public NetworkStream Stream;
        public byte[] Key;
        public Player Player;
    }

    readonly List<Session> sessions = new List<Session>();
    readonly Random random = new Random();
    TcpListener listener;

    // Listens on 127.0.0.1 (port 0: a free one); returns the port.
    public int Start(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        var l = listener;
        new Thread(() => Accept(l)) { IsBackground = true, Name = "GameServer accept" }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop()
    {
        listener?.Stop();
        lock (Players)
        {
            foreach (var s in sessions) s.Tcp.Close();
            sessions.Clear();
        }
    }

    void Accept(TcpListener l)
    {
        try
        {
            while (true)
            {
                var s = new Session { Tcp = l.AcceptTcpClient() };
                new Thread(() => Serve(s)) { IsBackground = true, Name = "GameServer session" }.Start();
            }
        }
        catch (Exception) { } // stopped
    }

    void Serve(Session s)
    {
        try
        {
            s.Stream = s.Tcp.GetStream();
            byte[] hello = WireProtocol.ReadFrame(s.Stream, out byte kind);
            if (kind != WireProtocol.Hello || Encoding.UTF8.GetString(hello) != App) return;
            WireProtocol.WriteFrame(s.Stream, WireProtocol.Hello, hello);
            lock (Players) sessions.Add(s);
            while (true)
            {
                byte[] payload = WireProtocol.ReadFrame(s.Stream, out kind);
                lock (Players)
                {
                    if (kind == WireProtocol.KeyExchange)
                    {
                        // Key set and answer written under the lock: no push goes out with the new key before it.
                        using var mine = WireProtocol.NewKeyPair();
                        byte[] key = WireProtocol.DeriveKey(mine, payload);
                        WireProtocol.WriteFrame(s.Stream, WireProtocol.KeyExchange, WireProtocol.PublicKey(mine));
                        s.Key = key;
                        continue;
                    }
                    var data = WireProtocol.ReadOperation(kind, payload, s.Key, out byte code);
                    lock (Received) Received.Add((code, data));
                    Log?.Invoke("received " + (C2SOperationCode)code + " from " + (s.Player?.DeviceId ?? "a new session"));
                    Handle(s, (C2SOperationCode)code, data);
                }
            }
        }
        catch (Exception e)
        {
            Log?.Invoke("session ended: " + e.Message);
        }
        finally
        {
            s.Tcp.Close();
            lock (Players) sessions.Remove(s);
        }
    }

    static T Get<T>(Dictionary<byte, object> data, byte key) => data.TryGetValue(key, out object v) && v is T t ? t : default;

    void Send(Session s, S2COperationCode code, Dictionary<byte, object> data)
    {
        try { WireProtocol.WriteOperation(s.Stream, s.Key, (byte)code, data); }
        catch (Exception) { s.Tcp.Close(); } // its reading thread ends the session
    }

    void SendAll(S2COperationCode code, Func<Player, Dictionary<byte, object>> data)
    {
        foreach (var s in sessions.Where(x => x.Player != null).ToList()) Send(s, code, data(s.Player));
    }

    void Prompt(Session s, string text) => Send(s, S2COperationCode.PromptText, new Dictionary<byte, object> { { (byte)PromptTextParameterCode.Text, text } });

    void Handle(Session s, C2SOperationCode code, Dictionary<byte, object> data)
    {
        Player p = s.Player;
        if (code == C2SOperationCode.VersionCurrent)
        {
            bool current = Get<byte>(data, (byte)InitParameter.VersionCurrent) >= Version;
            Send(s, S2COperationCode.Version, new Dictionary<byte, object> {
                { 0, (int)(current ? enVersionState.Current : enVersionState.Old) }, { 1, current ? 1 : 0 },
                { 2, (int)enChannelStatues.Normal }, { 3, (int)enRequireStatues.Normal }, { 4, DownloadUrl } });
        }
        else if (code == C2SOperationCode.Logon) Logon(s, Get<string>(data, (byte)LogonParameterCode.DeviceID));
        else if (p == null) return; // everything else needs a logged-on player
        else if (code == C2SOperationCode.StartGameCode)
        {
            // A start resent for the race the player already paid for (still InGame) costs nothing again.
            if (!p.InGame && IsEnableOil)
            {
                if (p.Oil < GameOilCount) { Prompt(s, "汽油不足，无法开始游戏！"); return; }
                p.Oil -= GameOilCount;
                SendOil(s);
            }
            p.InGame = true;
            p.ReviveCount = 0;
            Send(s, S2COperationCode.GameStart, new Dictionary<byte, object>());
        }
        else if (code == C2SOperationCode.DataCode) RaceEnd(s, Get<string>(data, 0), Get<string>(data, 1));
        else if (code == C2SOperationCode.Revivie)
        {
            int cost = (int)(ReviveIngot * Math.Pow(ReviveIngotAdd, p.ReviveCount));
            if (p.Ingot < cost) { Prompt(s, "红点不足，无法复活！"); return; }
            p.Ingot -= cost;
            p.ReviveCount++;
            SendIngot(s);
            Send(s, S2COperationCode.ReviveSuccess, new Dictionary<byte, object>());
        }
        else if (code == C2SOperationCode.char_textC2S)
        {
            string text = Get<string>(data, (byte)ParameterCode.char_text);
            if (string.IsNullOrEmpty(text)) return;
            SendAll(S2COperationCode.Chat, _ => new Dictionary<byte, object> { { (byte)ChatParameterCode.Nick, p.Nick }, { (byte)ChatParameterCode.Message, text } });
        }
        else if (code == C2SOperationCode.ChangeNickName)
        {
            string nick = Get<string>(data, 0)?.Trim();
            bool taken = string.IsNullOrEmpty(nick) || nick.Length > 20 || Players.Values.Any(x => x != p && x.Nick == nick);
            if (!taken) p.Nick = nick;
            Send(s, S2COperationCode.ChangeNickNameResult, new Dictionary<byte, object> {
                { (byte)ChangeNickNameResultParameterCode.Result, (byte)(taken ? enChangeNickNameResult.Exist : enChangeNickNameResult.Success) } });
            if (!taken && p.BestRecord > 0) SendAll(S2COperationCode.UpdatePosition, _ => Positions());
        }
        else if (code == C2SOperationCode.ChangeSounStatue)
        {
            if (data.TryGetValue(0, out object v) && v is bool sound) p.IsPlaySound = sound;
        }
        else if (code == C2SOperationCode.GuidDone)
        {
            if (data.TryGetValue((byte)GuidDoneParameterCode.GuidType, out object v) && v is byte guid) p.CurrentGuid = guid;
        }
        else if (code == C2SOperationCode.IngotChangeOil)
        {
            if (p.Ingot < 1 || p.Oil >= OilMax) { Prompt(s, p.Ingot < 1 ? "红点不足！" : "汽油已满！"); return; }
            // IngotOilScale ingots per litre, up to OilMax; with fewer ingots than that, what is left buys one.
            int scale = Math.Max(1, (int)IngotOilScale);
            int oil = Math.Min(OilMax - p.Oil, Math.Max(1, p.Ingot / scale));
            p.Ingot -= Math.Min(p.Ingot, oil * scale);
            p.Oil += oil;
            SendIngot(s);
            SendOil(s);
            Send(s, S2COperationCode.IngotChangeOilSuccess, new Dictionary<byte, object>());
        }
        else if (code == C2SOperationCode.RecoverOil)
        {
            if (p.Oil >= OilMax) return;
            p.Oil++;
            SendOil(s);
        }
        else if (code == C2SOperationCode.RewardIngot)
        {
            if (p.RewardIngots.Count > 0)
            {
                p.Ingot += p.RewardIngots.Sum(r => r.ingot);
                p.RewardIngots.Clear();
                SendIngot(s);
            }
            Send(s, S2COperationCode.RewardIngot, RewardList(p));
        }
    }

    void Logon(Session s, string deviceId)
    {
        if (string.IsNullOrEmpty(deviceId)) { Send(s, S2COperationCode.RegisterFail, new Dictionary<byte, object>()); return; }
        if (!Players.TryGetValue(deviceId, out Player p))
        {
            string nick;
            do nick = "玩家" + random.Next(1000, 10000); while (Players.Values.Any(x => x.Nick == nick));
            p = new Player { DeviceId = deviceId, Account = (100001 + Players.Count).ToString(), Nick = nick, Oil = StartOil, Ingot = StartIngot, CurrentGuid = StartGuid };
            Players[deviceId] = p;
        }
        s.Player = p;
        Send(s, S2COperationCode.Config, new Dictionary<byte, object> {
            { (byte)ConfigParameterCodes.GameTimeCount, GameTimeCount }, { (byte)ConfigParameterCodes.GameOilCount, GameOilCount },
            { (byte)ConfigParameterCodes.ReturnOilPosition, ReturnOilPosition }, { (byte)ConfigParameterCodes.RecoverOilTime, RecoverOilTime },
            { (byte)ConfigParameterCodes.IsEnableOil, IsEnableOil }, { (byte)ConfigParameterCodes.OilMax, OilMax },
            { (byte)ConfigParameterCodes.IngotOilScale, IngotOilScale }, { (byte)ConfigParameterCodes.ReviveIngot, ReviveIngot },
            { (byte)ConfigParameterCodes.ReviveIngotAdd, ReviveIngotAdd }, { (byte)ConfigParameterCodes.RewardIngot, RewardIngot } });
        Send(s, S2COperationCode.Logon, new Dictionary<byte, object> {
            { (byte)LogonSuccessParameterCode.Nick, p.Nick }, { (byte)LogonSuccessParameterCode.Account, p.Account },
            { (byte)LogonSuccessParameterCode.BestRecord, p.BestRecord }, { (byte)LogonSuccessParameterCode.GamePosition, RankOf(p) },
            { (byte)LogonSuccessParameterCode.GameStatue, p.InGame }, { (byte)LogonSuccessParameterCode.ReviveCount, p.ReviveCount },
            { (byte)LogonSuccessParameterCode.IsPlaySound, p.IsPlaySound }, { (byte)LogonSuccessParameterCode.GameOilCount, p.Oil },
            { (byte)LogonSuccessParameterCode.Ingot, p.Ingot }, { (byte)LogonSuccessParameterCode.CurrentGuid, p.CurrentGuid } });
        Send(s, S2COperationCode.UpdatePosition, Positions());
        if (p.RewardIngots.Count > 0) Send(s, S2COperationCode.RewardIngot, RewardList(p));
    }

    void RaceEnd(Session s, string checkCode, string record)
    {
        Player p = s.Player;
        string recomputed = record == null ? null : CommonFunction.GameCtrol2(ref record);
        if (!int.TryParse(record, out int distance) || distance < 0 || checkCode != recomputed)
        {
            Prompt(s, "成绩校验失败，本局成绩无效！");
            return;
        }
        bool breakBest = distance > p.BestRecord;
        p.BestRecord = Math.Max(p.BestRecord, distance);
        p.InGame = false;
        p.ReviveCount = 0;
        // This race's place among everyone's bests (the player's own best is at least this distance).
        int position = distance > 0 ? 1 + Players.Values.Count(x => x != p && x.BestRecord > distance) : int.MaxValue;
        if (position > 10) position = int.MaxValue;
        byte refund = IsEnableOil && position <= ReturnOilPosition ? GameOilCount : (byte)0;
        p.Oil += refund;
        Send(s, S2COperationCode.GameEnd, new Dictionary<byte, object> {
            { (byte)GameEndParameterCode.IsBreakBest, breakBest }, { (byte)GameEndParameterCode.Distance, RankOf(p) },
            { (byte)GameEndParameterCode.Position, position }, { (byte)GameEndParameterCode.RewardOil, refund } });
        if (refund > 0) SendOil(s);
        SendAll(S2COperationCode.UpdatePosition, _ => Positions());
    }

    // Players with a record, best first (ties: the earlier account first).
    List<Player> Ranking() => Players.Values.Where(x => x.BestRecord > 0).OrderByDescending(x => x.BestRecord).ThenBy(x => x.Account).ToList();

    // 1-based rank of the player's best, int.MaxValue when not in the top 10.
    int RankOf(Player p)
    {
        int i = Ranking().IndexOf(p);
        return i >= 0 && i < 10 ? i + 1 : int.MaxValue;
    }

    Dictionary<byte, object> Positions() => new Dictionary<byte, object> {
        { (byte)UpdatePositionParameters.UpdatePositions, Ranking().Take(10).Select((x, i) => new Dictionary<byte, object> {
            { (byte)enDataKey.PositionCount, i + 1 }, { (byte)enDataKey.NickName, x.Nick }, { (byte)enDataKey.Record, x.BestRecord } }).ToArray() } };

    Dictionary<byte, object> RewardList(Player p) => new Dictionary<byte, object> {
        { (byte)RewardIngotParameterCode.RewardIngot, p.RewardIngots.Select(r => new Dictionary<byte, object> {
            { (byte)Attributes.RewardIngot, r.ingot }, { (byte)Attributes.BestRankingName, r.rankingName } }).ToArray() } };

    void SendOil(Session s) => Send(s, S2COperationCode.OilChange, new Dictionary<byte, object> { { (byte)OilChangeParameterCode.OilChange, s.Player.Oil } });

    void SendIngot(Session s) => Send(s, S2COperationCode.IngotChange, new Dictionary<byte, object> { { (byte)IngotChangeParameterCode.IngotChange, s.Player.Ingot } });

    // Server-initiated messages, to every logged-on player.
    public void PushSystemText(string text)
    {
        lock (Players) SendAll(S2COperationCode.SystemText, _ => new Dictionary<byte, object> { { (byte)SystemTextParameterCode.Text, text } });
    }

    public void PushPromptText(string text)
    {
        lock (Players) SendAll(S2COperationCode.PromptText, _ => new Dictionary<byte, object> { { (byte)PromptTextParameterCode.Text, text } });
    }

    public void PushMovePromptText(byte type, string text)
    {
        lock (Players) SendAll(S2COperationCode.MovePromptText, _ => new Dictionary<byte, object> {
            { (byte)MovePromptTextParameterCode.Type, type }, { (byte)MovePromptTextParameterCode.Text, text } });
    }

    // Adds the rewards to each logged-on player's pending list and sends the whole list.
    public void PushRewardIngot(params (int ingot, string rankingName)[] rewards)
    {
        lock (Players)
        {
            foreach (var p in sessions.Where(x => x.Player != null).Select(x => x.Player).Distinct()) p.RewardIngots.AddRange(rewards);
            SendAll(S2COperationCode.RewardIngot, RewardList);
        }
    }
}
