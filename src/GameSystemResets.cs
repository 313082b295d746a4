using System;
using System.Collections.Generic;
using UnityEngine;

// The game systems the login state resets on entry. Their subjects (resource pools, stories, red
// dots, formations, battles) lie outside this program; each class keeps its own state only.

public enum ObjectPoolType
{
    CONSTANT
}

/// <summary>
/// Pools of preloaded resources, by kind.
/// </summary>
public class ObjectPoolMgr
{
    public static readonly ObjectPoolMgr Instance = new ObjectPoolMgr();

    public readonly Dictionary<ObjectPoolType, List<string>> Pools = new Dictionary<ObjectPoolType, List<string>>();

    public void Dispose()
    {
        Pools.Clear();
    }

    public void PreloadResProgress(List<string> list, Action<float> progress, ObjectPoolType type)
    {
        if (!Pools.ContainsKey(type))
        {
            Pools[type] = new List<string>();
        }
        Pools[type].AddRange(list);
        if (progress != null)
        {
            progress(1f);
        }
    }
}

/// <summary>
/// The story being played.
/// </summary>
public class StoryManager
{
    public static readonly StoryManager Instance = new StoryManager();

    public string CurrentStory;

    public void Dispose()
    {
        CurrentStory = null;
    }
}

/// <summary>
/// Which features show a red dot.
/// </summary>
public class RedDotManager
{
    public static readonly RedDotManager Instance = new RedDotManager();

    public readonly HashSet<string> Dots = new HashSet<string>();

    public void Clear()
    {
        Dots.Clear();
    }
}

/// <summary>
/// Formations cached by id.
/// </summary>
public class FormationCacheManager
{
    public static readonly FormationCacheManager Instance = new FormationCacheManager();

    public readonly Dictionary<int, object> Cache = new Dictionary<int, object>();

    public void DisposeAll()
    {
        Cache.Clear();
    }
}

/// <summary>
/// Battle units.
/// </summary>
public static class XSangoUnit
{
    public static bool AutoGuard;

    public static void UseAutoGuard(bool use)
    {
        AutoGuard = use;
    }
}

public static class Util
{
    public static class BattleMgr
    {
        public static bool InBattle;

        public static void BattleExit()
        {
            InBattle = false;
        }
    }

    public static class OneVsOneLocal
    {
        public static void CleanScene()
        {
            clearRoot("OneVsOneLocal");
        }
    }

    // Clears the scene held under the root object of that name, if there is one. The engine
    // stand-in has no object hierarchy, so the root object holds its scene itself.
    public static void clearRoot(string name)
    {
        GameObject root = GameObject.Find(name);
        if (root != null)
        {
            UnityEngine.Object.Destroy(root);
        }
    }
}
