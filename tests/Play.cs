using System;
using System.IO;
using Race;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Steps the engine loop as the start does.</summary>
static class Play
{
    /// <summary>A race past its countdown, with no powerups in the way.</summary>
    public static RaceScene Race(int players)
    {
        var scene = RaceScene.Build(players);
        scene.Spawner.enabled = false;
        Seconds(6);
        return scene;
    }

    public static void Seconds(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / EngineLoop.FixedStep); i++) EngineLoop.Step();
    }

    /// <summary>What the speaker and Debug print while the action runs.</summary>
    public static string Printed(Action action)
    {
        var before = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(before); }
        return printed.ToString();
    }
}
