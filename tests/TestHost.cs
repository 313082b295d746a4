// Test support: one stand-in server for all tests, and the engine's frame loop driven until a condition holds.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    public static void EnsureServer()
    {
        StandInServer.Start();
    }

    public static bool RunUntil(Func<bool> done, double seconds = 15)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            Host.Frame();
            Thread.Sleep(10);
        }
        return true;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Host.Frame();
        }
    }
}
