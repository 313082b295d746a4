// Stand-in for CommonUI's editor widgets (the maker's UI library drawn by Unity): plain nodes with text or an image index.
using CommonUI.Display;
using CommonUI.Display.Text;

namespace CommonUI.Editor.UI
{
    public class UECanvas : DisplayNode
    {
    }

    public class UERoot : UECanvas
    {
        public UnityEngine.Rect Bounds { get { return new UnityEngine.Rect(0, 0, Width, Height); } }

        /// <summary>The descendant of that name, visible or not; null when there is none.</summary>
        public DisplayNode GetUI(string name) { return Find(name, false); }
    }

    public class UELabel : DisplayNode
    {
        public string Text { get; set; }
        protected override string Content { get { return Quote(Text); } }
        internal static string Quote(string s) { return "\"" + (s ?? string.Empty).Replace("\n", "\\n") + "\""; }
    }

    public class UETextButton : DisplayNode
    {
        public string Text { get; set; }
        protected override string Content { get { return UELabel.Quote(Text); } }
    }

    public class UETextInput : DisplayNode
    {
        public string Text { get; set; }
        protected override string Content { get { return "[" + Text + "]"; } }
    }

    public class UEImageBox : DisplayNode
    {
        public int ImageIndex = -1;
        public void SetImg(int index) { ImageIndex = index; }
        protected override string Content { get { return ImageIndex < 0 ? null : "img=" + ImageIndex; } }
    }

    public class UEScrollPan : DisplayNode
    {
        public float ContentHeight;

        public void Initialize(float width, float height, int columns, int rows)
        {
            ContentHeight = height;
        }
    }

    public class UETextBoxHtml : DisplayNode
    {
        public readonly RichTextLayer RichTextLayer = new RichTextLayer();
        protected override string Content { get { return UELabel.Quote(RichTextLayer.Text); } }
    }
}
