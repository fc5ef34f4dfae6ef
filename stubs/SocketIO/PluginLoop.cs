// Stand-in helper for the native plugins' main-thread dispatch: runs plugin callbacks on the engine stand-in's frame loop (Host.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class PluginLoop
{
    static readonly List<(int frame, Func<bool> run)> steps = new List<(int, Func<bool>)>();

    // step runs at the start of every frame until it returns true.
    public static void Add(Func<bool> step)
    {
        steps.Add((Time.frameCount, step));
        Host.Frame -= Tick;
        Host.Frame += Tick;
    }

    public static void After(int frames, Action action)
    {
        int left = frames;
        Add(() => { if (--left > 0) return false; action(); return true; });
    }

    public static void Clear() => steps.Clear();

    static void Tick()
    {
        foreach (var step in steps.ToArray())
        {
            // A step from before a Host.Reset (the frame count went back) is dropped.
            bool done = true;
            try { done = step.frame > Time.frameCount || step.run(); }
            catch (Exception e) { Debug.LogException(e); }
            if (done) steps.Remove(step);
        }
    }
}
