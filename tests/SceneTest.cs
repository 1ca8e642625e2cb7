using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds its own scene on the engine stand-in and runs frames on it.</summary>
public abstract class SceneTest
{
    protected const float Frame = 1 / 60f;

    protected SceneTest() => Host.NewScene(GetType().Name);

    protected static void Run(float seconds, float frame = Frame)
    {
        for (float t = frame / 2; t < seconds; t += frame) Host.Frame(frame);
    }

    /// <summary>Presses the key for one frame, then lets it go for one.</summary>
    protected static void Tap(KeyCode key)
    {
        Device.Press(key);
        Host.Frame(Frame);
        Device.Release(key);
        Host.Frame(Frame);
    }

    /// <summary>Counts the invocations of a component's UnityEvent field from now on.</summary>
    protected static Func<int> Counter(object component, string eventField)
    {
        int count = 0;
        Host.Get<UnityEvent>(component, eventField).AddListener(() => count++);
        return () => count;
    }

    protected static string Logged(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

    /// <summary>The heading of a direction about the world's up axis, in degrees.</summary>
    protected static float Yaw(Vector3 direction) => MathF.Atan2(direction.x, direction.z) * 180 / MathF.PI;
}
