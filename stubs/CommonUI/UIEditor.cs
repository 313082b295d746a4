// Stand-in for CommonUI's layout loader: a .gui.xml element is a widget of that type, its attributes set the node, nesting makes children.
using System;
using System.Globalization;
using System.Xml.Linq;
using CommonUI.Display;

namespace CommonUI.Editor.UI
{
    public class UIEditor
    {
        public virtual DisplayNode CreateFromFile(string file)
        {
            return Create(XDocument.Load(file).Root);
        }

        static DisplayNode Create(XElement e)
        {
            Type type = typeof(UIEditor).Assembly.GetType("CommonUI.Editor.UI." + e.Name.LocalName, true);
            DisplayNode node = (DisplayNode)Activator.CreateInstance(type);
            node.Name = (string)e.Attribute("name");
            node.X = Number(e, "x");
            node.Y = Number(e, "y");
            node.Width = Number(e, "width");
            node.Height = Number(e, "height");
            string text = (string)e.Attribute("text");
            if (text != null) type.GetProperty("Text").SetValue(node, text);
            foreach (XElement child in e.Elements()) node.AddChild(Create(child));
            return node;
        }

        static float Number(XElement e, string attr)
        {
            string v = (string)e.Attribute(attr);
            return v == null ? 0 : float.Parse(v, CultureInfo.InvariantCulture);
        }
    }
}
