using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// The start: registers the build list, loads scene 0 (or the build index given, as pressing play
/// in a level scene does) and plays it from the commands read on standard input.
/// Usage: Player [N] [--data DIR]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        return Run(Console.In, Console.Out, args);
    }

    public static int Run(TextReader input, TextWriter output, string[] args)
    {
        int start = 0;
        string data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (!int.TryParse(args[i], out start))
            {
                output.WriteLine("usage: Player [N] [--data DIR]   (N = build index to start on, default 0)");
                return 2;
            }
        }

        EngineHost.Reset();
        if (data != null) EngineHost.DataFolder = Path.GetFullPath(data);
        MapNativeReview();
        Scenes.Register();
        State.Reset();
        try
        {
            Commands.LoadScene(start);
        }
        catch (FormatException e)
        {
            output.WriteLine("error: " + e.Message);
            return 2;
        }
        Commands.Run(input, output);
        return 0;
    }

    static bool nativeMapped;

    /// <summary>The game's "__Internal" import (the iOS review prompt) binds to the native stand-in libreview.so.</summary>
    public static void MapNativeReview()
    {
        if (nativeMapped) return;
        nativeMapped = true;
        NativeLibrary.SetDllImportResolver(typeof(LorriTro.RateInsideAppiOS).Assembly,
            (string name, Assembly assembly, DllImportSearchPath? path) =>
                name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libreview.so")) : IntPtr.Zero);
    }
}
