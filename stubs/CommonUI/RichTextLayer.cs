// Stand-in for CommonUI's rich-text layer: plain text wrapped at a width, measured with a fixed-size font.
namespace CommonUI.Display.Text
{
    public enum RichTextAnchor { CENTER }

    public class RichTextLayer
    {
        const float FONT_SIZE = 24, LINE_HEIGHT = 30;

        public string Text { get; private set; }
        float width;

        public void SetAnchor(RichTextAnchor anchor) { }
        public void SetString(string text) { Text = text; }
        public void SetWidth(float width) { this.width = width; }

        /// <summary>Wrapped lines times LINE_HEIGHT: a CJK character takes FONT_SIZE, any other half of it.</summary>
        public float ContentHeight
        {
            get
            {
                if (string.IsNullOrEmpty(Text)) return 0;
                int lines = 0;
                foreach (string line in Text.Split('\n'))
                {
                    float lineWidth = 0;
                    int rows = 1;
                    foreach (char c in line)
                    {
                        float cw = c >= 0x2E80 ? FONT_SIZE : FONT_SIZE / 2;
                        if (lineWidth + cw > width && lineWidth > 0) { rows++; lineWidth = 0; }
                        lineWidth += cw;
                    }
                    lines += rows;
                }
                return lines * LINE_HEIGHT;
            }
        }
    }
}
