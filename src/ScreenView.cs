using UnityEngine;

/// <summary>
/// A screen state of the game; ScreenViewMgr makes it on its own object and enters it.
/// </summary>
public class ScreenView : MonoBehaviour
{
    public object[] args;

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void OnAppPause(bool pause)
    {
    }

    // Unity's message; only the current state hears of the pause.
    void OnApplicationPause(bool pause)
    {
        if (ScreenViewMgr.Instance.Current == this)
        {
            OnAppPause(pause);
        }
    }
}
