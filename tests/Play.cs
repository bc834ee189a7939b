using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Steps the engine loop as the start does.</summary>
static class Play
{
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
