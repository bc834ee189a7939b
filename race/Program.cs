/*
 * Runs the race scene without a screen. It checks the player count argument and reads timed input
 * lines from redirected standard input, sorting them by time. It then steps the engine loop at its
 * fixed step until the result panel shows or MaxSeconds pass. Every 50 steps, one second of game
 * time, it prints a status line for each bat, and at the end the result text. A bad argument or
 * input line prints the usage text and returns exit code 2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Race
{
    /// <summary>
    /// Plays the race scene: builds it, steps the engine loop, feeds the input lines and prints the screen.
    /// </summary>
    public static class Program
    {
        const float MaxSeconds = 120;
        const string Usage = "usage: race N  (N players, 1 to 4; standard input: lines <seconds> <input name> <value>)";

        public static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int players) || players < 1 || players > 4)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var inputs = new List<(float time, string name, float value)>();
            string line;
            // Without redirected input nothing is read, so the program never waits on an
            // interactive console and the race runs with no input.
            while (Console.IsInputRedirected && (line = Console.In.ReadLine()) != null)
            {
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                if (parts.Length != 3 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float time)
                    || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                {
                    Console.Error.WriteLine("bad input line: " + line);
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
                inputs.Add((time, parts[1], value));
            }
            // OrderBy is stable, so lines with the same time keep the order they were given in.
            inputs = inputs.OrderBy(i => i.time).ToList();

            var scene = RaceScene.Build(players);
            int next = 0;
            // With a step of 0.02 s this runs at most 6000 steps, since 6000 × 0.02 = 120 and step
            // 6001 passes 120.001.
            for (int step = 1; step * EngineLoop.FixedStep <= MaxSeconds + 1e-3 && !scene.RaceUI.ResultPanel.activeSelf; step++)
            {
                // An input takes effect in the first step whose end time reaches it. The 1e-4
                // slack keeps a line at 1.00 in step 50, although 50 × 0.02 need not come out
                // exactly 1 in floats.
                for (; next < inputs.Count && inputs[next].time <= step * EngineLoop.FixedStep + 1e-4; next++)
                    Input.Set(inputs[next].name, inputs[next].value);
                EngineLoop.Step();
                if (step % 50 == 0)
                    foreach (var bat in scene.Manager.RacingBats) Console.WriteLine(Screen(step / 50, bat));
            }
            Console.WriteLine("Result panel" + (scene.RaceUI.ResultPanel.activeSelf ? ":" : " not shown by " + MaxSeconds + " s"));
            Console.WriteLine(scene.RaceUI.ResultText.text);
            return 0;
        }

        /// <summary>One bat's line: where it is, its state and what its part of the screen shows.</summary>
        static string Screen(int second, BatFlightControl bat)
        {
            var rect = bat.Batcam.GetComponent<Camera>().rect;
            return string.Format(CultureInfo.InvariantCulture,
                "{0,3}s {1} {2} {3} place \"{4}\" message \"{5}\" wasted \"{6}\" skill \"{7}\" sonar {8:0.00} weapon {9} sees sonar of [{10}] screen {11},{12} {13}x{14}",
                second, bat.name, bat.transform.position, bat.BatState, RaceScene.UiText(bat, "Placement"),
                RaceScene.UiText(bat, "Message"), RaceScene.UiText(bat, "Wasted"), RaceScene.UiText(bat, "SkillCount"),
                RaceScene.SonarSlider(bat), bat.Weapon.WeaponAtReady, bat.Batcam.GetComponent<ScreenProbe>().SeenLights,
                rect.x, rect.y, rect.width, rect.height);
        }
    }
}
