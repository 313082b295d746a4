using System.IO;
using UnityEngine;

/// <summary>
/// Loads a background image from StreamingAssets.
/// </summary>
public static class BgStretch
{
    public static Texture2D LoadImg(string name)
    {
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, name)));
        return tex;
    }
}

/// <summary>
/// The camera's blur image effect; it works while enabled.
/// </summary>
public class BlurBackground : MonoBehaviour
{
}

/// <summary>
/// The half-transparent black cover laid over the screen.
/// </summary>
public class TransparentBlack
{
    public static readonly TransparentBlack Instance = new TransparentBlack();

    public bool Visible;
    GameObject cover;

    // Makes the cover's object ahead of its first use.
    public void PreGameObject()
    {
        if (cover == null)
        {
            cover = new GameObject("TransparentBlack");
        }
    }
}

/// <summary>
/// The single-line tip panel.
/// </summary>
public static class PanelSingleTips
{
    static float hideTime;

    public static bool Visible
    {
        get { return Time.realtimeSinceStartup < hideTime; }
    }

    public static void Hide(float delay)
    {
        hideTime = System.Math.Min(hideTime, Time.realtimeSinceStartup + delay);
    }
}

/// <summary>
/// The tips panel at the head of the screen.
/// </summary>
public static class PanelHeadTips
{
    public static bool Visible;

    public static void Show()
    {
        Visible = true;
    }
}
