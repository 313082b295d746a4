using CommonUI.Display;
using CommonUI.Editor.UI;
using UnityEngine;

/// <summary>The layout loader over the game's StreamingAssets: paths start at that folder.</summary>
public class XSanguoUIEditor : UIEditor
{
    public static readonly XSanguoUIEditor Instance = new XSanguoUIEditor();

    public override DisplayNode CreateFromFile(string path)
    {
        return base.CreateFromFile(Application.streamingAssetsPath + path);
    }
}
