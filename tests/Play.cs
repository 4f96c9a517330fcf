/*
 * Each test gets a running game from this code. It resets the engine and GameData's static state
 * and, if asked, starts an in-process GameServer. It points the client at that server through
 * PHOTON_SERVER, then steps frames until the loader has created the client peer. It performs the
 * connect by hand, including building an UmengControl, so tests then drive time only through
 * Until, Frames and Click, which all call Engine.Step. The engine, GameData and the singleton
 * instances are shared statics, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using CommonDll;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the Host joins it: the loader scene loads GameScene, and the test begins behind the package
/// check by marking MotoClientPeer as started and doing Start's connect itself.
/// </summary>
public sealed class Play : IDisposable
{
    /// <summary>
    /// Null when withServer is false, so Sent cannot be used then.
    /// </summary>
    public readonly GameServer server;
    public readonly MotoClientPeer peer;

    /// <summary>
    /// With a server, port is ignored and replaced by the one Start reports; without one, the
    /// client is aimed at this port.
    /// </summary>
    public Play(bool withServer = true, Action<GameServer> setup = null, int port = 1)
    {
        Engine.Reset();
        // GameData 的静态数据回到初始值（再次运行它的静态构造函数）
        unsafe { ((delegate*<void>)typeof(GameData).TypeInitializer.MethodHandle.GetFunctionPointer())(); }
        // Both singletons are cleared so that the Until below waits for the peer created by this
        // load and not one left from an earlier test.
        PlayerControl.playerControlInsta = null;
        MotoClientPeer.clientInsta = null;
        if (withServer)
        {
            // 新手引导已完成，除非测试另行设置
            server = new GameServer { StartGuid = (byte)enGuid.Ingot2 };
            // Setup runs before Start, so values such as GameTimeCount or StartIngot are in place
            // before the client connects.
            setup?.Invoke(server);
            port = server.Start(0);
        }
        // 没有服务器时指向本机上没有应答的端口
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + port);

        SceneBuilder.StartLoader();
        // The loader only advances on stepped frames, so this loop is what loads GameScene.
        Until(() => MotoClientPeer.clientInsta != null);
        peer = MotoClientPeer.clientInsta;
        Engine.MarkStarted(peer);
        // 包名检查之后的部分：友盟对象已建立，连接由测试自己开始
        UmengControl umeng = (UmengControl)RuntimeHelpers.GetUninitializedObject(typeof(UmengControl));
        // Private fields are set by reflection; the analytics test expects the config key
        // "Cannel360104", which is this channel followed by versionCode.
        Set(umeng, "channel", enChannel.Cannel360.ToString());
        Set(umeng, "versionCode", "104");
        umeng.adDatas = new Dictionary<enADType, clADData>();
        umeng.adType = enADType.NULL;
        UmengControl.umengInsta = umeng;
        peer.connectNetwork.ShowPanel("通讯中");
        // Call picks the overload from the argument types, so passing true selects Connect(bool).
        Call(peer, "Connect", true);
        Set(peer, "initNetworkCoroutine", peer.StartCoroutine((System.Collections.IEnumerator)Call(peer, "InitDisconnect")));
    }

    public PlayerControl Player => PlayerControl.playerControlInsta;

    /// <summary>Steps frames (dt of game time each) until the condition holds; fails after 10 s of real time.</summary>
    public void Until(Func<bool> condition, float seconds = 10, float dt = 1f / 30f)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed.TotalSeconds < seconds, "condition not reached in time");
            Engine.Step(dt);
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// At the default dt, 30 frames are one second of game time.
    /// </summary>
    public void Frames(int count, float dt = 1f / 30f)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(dt);
        }
    }

    /// <summary>Logs on and waits for the start panel.</summary>
    public Play LogOn()
    {
        Until(() => GameData.isLogonSuccess && Player != null && Player.gameStartPanel.gameObject.activeSelf);
        Frames(1);
        return this;
    }

    public void StartRace()
    {
        Click(Player.gameStartPanel.startButton);
        Until(() => Player.isPlaying);
    }

    /// <summary>
    /// Binding port 0 lets the OS pick a port, which is then released, so it is free at that moment
    /// but not reserved.
    /// </summary>
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>A click arrives in the frame after the button is shown.</summary>
    public static void Click(UIEventListener listener)
    {
        Engine.Step(1f / 30f);
        listener.onClick(listener.gameObject);
    }

    public List<Dictionary<byte, object>> Sent(C2SOperationCode code)
    {
        // The list is locked while it is filtered, and ToList copies the matches so the result
        // does not change after the lock is released.
        lock (server.Received)
        {
            return server.Received.Where(r => r.code == (byte)code).Select(r => r.data).ToList();
        }
    }

    public static object Call(object target, string method, params object[] args)
    {
        // Arguments must be non-null, because their runtime types select the method; a missing
        // method makes GetMethod return null and the Invoke throw.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
            args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
    }

    public static void Set(object target, string field, object value)
    {
        // GetField with these flags finds no private field declared on a base class.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public void Dispose()
    {
        // The client disconnects before the server stops, then the engine is reset for the next
        // test.
        peer.photonPeer.Disconnect();
        server?.Stop();
        Engine.Reset();
    }
}
