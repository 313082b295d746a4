using System;
using UnityEngine;

/// <summary>
/// Keeps the current screen state and replaces it by name.
/// </summary>
public class ScreenViewMgr
{
    public static readonly ScreenViewMgr Instance = new ScreenViewMgr();

    public ScreenView Current { get; private set; }

    public void Replace(string name, object[] args)
    {
        if (Current != null)
        {
            Current.OnExit();
            UnityEngine.Object.Destroy(Current.gameObject);
        }
        Current = (ScreenView)new GameObject(name).AddComponent(Type.GetType(name));
        Current.args = args;
        Current.OnEnter();
    }
}
