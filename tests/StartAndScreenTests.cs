/*
 * These tests cover start-up, the ad and analytics calls, and the screen helpers. The loader check
 * runs the scene in-process, then launches Host.dll as a separate dotnet process and reads its
 * output until "GetManifest" appears. The analytics test compares the recorded calls in
 * Umeng.Analytics.reports and AndroidJavaObject.calls in order. The screen test builds its own
 * objects on a 1024×768 screen. Tests without Play reset the engine themselves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start, ads and analytics, and the screen helpers.
public class StartAndScreenTests
{
    [Fact]
    public void HostLoadsTheScenesAndStopsAtThePackageCheck()
    {
        Engine.Reset();
        MotoClientPeer.clientInsta = null;
        GameLoader loader = SceneBuilder.StartLoader();
        // After 0.2 s the progress shows a percentage that is not yet 100%.
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Assert.EndsWith("%", loader.loadProgress.text);
        Assert.NotEqual("100%", loader.loadProgress.text);
        // At most ten more 0.1 s steps are allowed for the peer to appear; by then the loader
        // object has been destroyed.
        for (int i = 0; i < 10 && MotoClientPeer.clientInsta == null; i++) Engine.Step(0.1f);
        Assert.True(loader == null);
        MotoClientPeer peer = MotoClientPeer.clientInsta;
        Assert.NotNull(peer.photonPeer);
        Assert.Equal(18, peer.guidPanel.guidList.Count);
        Assert.True(peer.chatPanel.gameObject.activeInHierarchy);
        Assert.Equal(540, GameObject.Find("UIRoot").GetComponent<UIRoot>().manualHeight);
        Engine.Reset();

        // 真正的启动：连接之后停在包名检查，不会退出也不会继续
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        // The path is quoted so spaces survive; stdout is redirected so its lines can be read.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\"") { RedirectStandardOutput = true };
        start.Environment["PHOTON_SERVER"] = "127.0.0.1:1";
        using Process process = Process.Start(start);
        try
        {
            string line;
            // ReadLine returns null at end of stream, so a process that exits without printing the
            // line ends the loop with null and fails the next assertion.
            do line = process.StandardOutput.ReadLine(); while (line != null && !line.Contains("GetManifest"));
            Assert.NotNull(line);
            // The process must still be running 1.5 s after the line; finally kills it either way.
            Assert.False(process.WaitForExit(1500));
        }
        finally
        {
            process.Kill();
        }
    }

    [Fact]
    public void AdsAndAnalyticsReachTheStandIns()
    {
        using Play play = new Play(withServer: false, port: Play.FreePort());
        play.Frames(1);
        // Both logs are cleared after the first frame, so the expected sequence starts here.
        Umeng.Analytics.reports.Clear();
        AndroidJavaObject.calls.Clear();
        AdControl.adControlInsta.ShowSpot();
        Assert.DoesNotContain(AndroidJavaObject.calls, c => c.StartsWith("showSpot"));

        UmengControl.umengInsta.StartLevel("1");
        UmengControl.umengInsta.FinishLevelWithCarID("u", "c", "1");
        // Pause false, then true, then false is expected to give onResume, onPause, onResume.
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationPause", false);
        Application.Quit();
        GameObject example = new GameObject("Example");
        example.AddComponent<Example>();
        Engine.Activate(example);
        GUI.Click(new Vector2(400, 150));
        play.Frames(1);
        GUI.Click(new Vector2(400, 350));
        play.Frames(1);
        // Entries are trimmed before the ordered comparison.
        Assert.Equal(new[] { "Analytics.UpdateOnlineConfig", "Analytics.GetConfigParamForKey Cannel360104", "GA.StartLevel 1",
            "Analytics.Event FinishLevelWithCarID u;c;1", "Analytics.onResume", "Analytics.onPause", "Analytics.onResume",
            "Analytics.StartWithAppKeyAndChannelId app key App Store", "Analytics.SetLogEnabled True", "GA.StartLevel your level name",
            "Analytics.onKillProcess", "GA.FinishLevel your level name" }, Umeng.Analytics.reports.Select(r => r.Trim()));
    }

    [Fact]
    public void ScreenHelpersFitTheScreen()
    {
        Engine.Reset();
        // Screen size is static and is set before the components are activated.
        Screen.width = 1024;
        Screen.height = 768;
        GameObject root = new GameObject("Screen");
        Camera camera = root.AddComponent<Camera>();
        camera.fieldOfView = 1;
        Resize resize = root.AddComponent<Resize>();
        resize.uiRoot = root.AddComponent<UIRoot>();
        resize.setCamera = camera;
        resize.currentFOV = 60;
        DisplayFps fps = root.AddComponent<DisplayFps>();

        GameObject viewObject = new GameObject("Viewport");
        Camera view = viewObject.AddComponent<Camera>();
        UIViewport viewport = viewObject.AddComponent<UIViewport>();
        viewport.sourceCamera = camera;
        viewport.topLeft = new GameObject("TL").transform;
        viewport.topLeft.position = new Vector3(-412, 16, 0);
        viewport.bottomRight = new GameObject("BR").transform;
        viewport.bottomRight.position = new Vector3(88, -284, 0);
        RearLookAt rear = viewObject.AddComponent<RearLookAt>();
        rear.target = new GameObject("Car").transform;
        viewObject.transform.localPosition = new Vector3(0, 0, -5);
        TestScript test = viewObject.AddComponent<TestScript>();
        test.uiCamera = camera;
        GameObject target = new GameObject("Target");
        target.AddComponent<BoxCollider>();
        target.transform.position = new Vector3(512, 384, 0);
        Engine.Activate(target);
        Engine.Activate(root);
        Engine.Activate(viewObject);

        Assert.Equal(720, resize.uiRoot.manualHeight);
        Assert.InRange(camera.fieldOfView, 75.1f, 75.3f);
        Engine.Step(0.5f);
        // One frame in 0.5 s gives 2 FPS.
        Assert.Contains("2FPS", GUI.labels);
        // Relative to the 1024×768 centre, the corners give x = -412 + 512 = 100, width = 88 + 412
        // = 500, bottom = -284 + 384 = 100 and height = 16 + 284 = 300, each divided by the screen
        // size.
        Assert.Equal(new Rect(100f / 1024, 100f / 768, 500f / 1024, 300f / 768), view.rect, new RectComparer());
        Assert.Equal(300f / 768, view.orthographicSize, 3);
        // 车在前方，后视镜朝后
        Assert.True((rear.transform.localRotation * Vector3.forward).z < -0.99f);

        Input.mousePosition = new Vector3(512, 384, 0);
        Input.SetMouseButton(0, true);
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured to read the raycast log and restored in finally.
        Console.SetOut(log);
        try { Engine.Step(0.1f); } finally { Console.SetOut(console); }
        Assert.Contains("射线检测到", log.ToString());
        Engine.Reset();
    }

    class RectComparer : System.Collections.Generic.IEqualityComparer<Rect>
    {
        /// <summary>
        /// Each component may differ by less than 1e-3, because the expected values come from float
        /// division.
        /// </summary>
        public bool Equals(Rect a, Rect b) => Math.Abs(a.x - b.x) < 1e-3 && Math.Abs(a.y - b.y) < 1e-3 && Math.Abs(a.width - b.width) < 1e-3 && Math.Abs(a.height - b.height) < 1e-3;
        /// <summary>
        /// All rects hash alike, so Equals alone decides.
        /// </summary>
        public int GetHashCode(Rect r) => 0;
    }
}
