// Stand-in for CommonUI (the maker's UI library drawn by Unity): a node of the display tree.
using System;
using System.Collections.Generic;
using System.Text;

namespace CommonUI.Display
{
    public class DisplayNode
    {
        public string Name;
        public float X, Y, Width, Height, ScaleX = 1f, ScaleY = 1f;
        public bool Visible = true;
        public Action<DisplayNode> OnTouchClick;
        public DisplayNode Parent { get; private set; }
        public readonly List<DisplayNode> Children = new List<DisplayNode>();

        public void AddChild(DisplayNode child)
        {
            child.RemoveFromParent();
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveFromParent()
        {
            if (Parent != null) Parent.Children.Remove(this);
            Parent = null;
        }

        /// <summary>Text and image the renderer prints after type and name; null for none.</summary>
        protected virtual string Content { get { return null; } }

        /// <summary>The visible node of that name under this one, topmost (last added) first.</summary>
        public DisplayNode FindVisible(string name) { return Find(name, true); }

        /// <summary>The node of that name under this one, topmost (last added) first; visibleOnly skips hidden nodes and what they hold.</summary>
        protected DisplayNode Find(string name, bool visibleOnly)
        {
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                DisplayNode c = Children[i];
                if (visibleOnly && !c.Visible) continue;
                if (c.Name == name) return c;
                DisplayNode found = c.Find(name, visibleOnly);
                if (found != null) return found;
            }
            return null;
        }

        internal void Render(StringBuilder sb, int depth)
        {
            if (!Visible) return;
            sb.Append(' ', depth * 2).Append(GetType().Name);
            if (!string.IsNullOrEmpty(Name)) sb.Append(' ').Append(Name);
            if (Content != null) sb.Append(' ').Append(Content);
            sb.Append('\n');
            foreach (DisplayNode c in Children) c.Render(sb, depth + 1);
        }
    }
}
