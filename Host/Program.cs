using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the loader scene (which loads GameScene) and runs the engine stand-in's frames until
/// Application.Quit. The game server it talks to is set with PHOTON_SERVER=host:port.
/// </summary>
public static class Program
{
    const float frameTime = 1f / 30f;

    public static void Main()
    {
        SceneBuilder.StartLoader();
        while (!Application.isQuit)
        {
            Engine.Step(frameTime);
            Thread.Sleep((int)(frameTime * 1000));
        }
    }
}
