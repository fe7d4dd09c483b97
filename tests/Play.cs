using System;
using System.IO;
using Uduino;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Engine state is static: each test starts from a freshly loaded scene and no saved preferences.
static class Play
{
    public static void Scene(string name)
    {
        PlayerPrefs.DeleteAll();
        Program.Load(name);
    }

    public static void EmptyScene()
    {
        PlayerPrefs.DeleteAll();
        Engine.Load(0, ("Test", () => { }));
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(Program.FrameTime);
    }

    // Runs frames until the condition holds, for at most that many seconds.
    public static void Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / Program.FrameTime && !condition(); i++)
            Engine.Frame(Program.FrameTime);
        Assert.True(condition());
    }

    // Turns the transform 2 degrees a frame for that long, as a visitor would.
    public static void Turn(Transform target, float seconds)
    {
        for (int i = 0; i < seconds / Program.FrameTime; i++)
        {
            target.Rotate(Vector3.up, 2f, Space.World);
            Engine.Frame(Program.FrameTime);
        }
    }

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    // A scene with the manager and one connected board.
    public static (UduinoManager manager, UduinoDevice board) Board()
    {
        EmptyScene();
        UduinoManager manager = new GameObject("Uduino").AddComponent<UduinoManager>();
        UduinoDevice board = new UduinoDevice("myArduinoName");
        manager.Connect(board);
        return (manager, board);
    }
}
