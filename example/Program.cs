/*
 * Runs the scene as a console loop: two arguments set the screen size, the scene is loaded and run
 * for one second, then each line of standard input is split into a command word and an argument
 * and carried out until input ends.
 */
using System;
using System.Globalization;
using ArabicSupport;
using UnityEngine;

/// <summary>
/// The start: loads the scene, runs one second so the first tower stands, then reads commands.
/// </summary>
public class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 2)
        {
            Screen.width = int.Parse(args[0]);
            Screen.height = int.Parse(args[1]);
        }
        GameScene.Load();
        GameScene.Wait(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Only the first space splits, so the argument keeps its inner spaces, as arabic text
            // needs.
            string[] parts = line.Trim().Split(' ', 2);
            string argument = parts.Length > 1 ? parts[1] : string.Empty;
            switch (parts[0])
            {
                case "click":
                    if (!GameScene.Click(argument))
                    {
                        Console.WriteLine("no active button " + argument);
                    }
                    break;
                case "drag":
                    // Numbers are read with the invariant culture, so 0.5 needs a dot on every
                    // locale; a number that does not parse throws and ends the loop.
                    GameScene.Drag(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    GameScene.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "look":
                    Console.Write(GameScene.Look());
                    break;
                case "arabic":
                    Console.WriteLine(ArabicFixer.Fix(argument));
                    break;
                default:
                    Console.WriteLine("commands: click NAME, drag PIXELS, wait SECONDS, look, arabic TEXT");
                    break;
            }
        }
    }
}
