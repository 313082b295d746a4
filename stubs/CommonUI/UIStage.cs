// Stand-in for CommonUI's stage: the root of what is on screen; its "renderer" prints the tree as text.
using System.Text;
using CommonUI.Editor.UI;

namespace CommonUI.Display
{
    public class UIStage : DisplayNode
    {
        public const float SCREEN_WIDTH = 1136, SCREEN_HEIGHT = 640;
        public static readonly UIStage Instance = new UIStage();

        public float StageOffsetX, StageOffsetY;

        public void SetScreenSize(float w, float h)
        {
            StageOffsetX = (w - SCREEN_WIDTH) / 2;
            StageOffsetY = (h - SCREEN_HEIGHT) / 2;
        }

        public string Render()
        {
            StringBuilder sb = new StringBuilder();
            foreach (DisplayNode c in Children) c.Render(sb, 0);
            return sb.ToString();
        }

        /// <summary>Calls the click handler of the visible node of that name; false when there is none.</summary>
        public bool Tap(string name)
        {
            DisplayNode node = FindVisible(name);
            if (node == null || node.OnTouchClick == null) return false;
            node.OnTouchClick(node);
            return true;
        }

        public bool TypeText(string name, string text)
        {
            UETextInput input = FindVisible(name) as UETextInput;
            if (input == null) return false;
            input.Text = text;
            return true;
        }
    }
}
