using CommonUI.Display;
using CommonUI.Editor.UI;

namespace MFUI
{
    /// <summary>
    /// A form: a node holding its layout root. It starts hidden; Show makes it visible, Close takes it off
    /// the stage for good.
    /// </summary>
    public class MFUIFormBase : DisplayNode
    {
        protected UERoot root;

        public bool IsDispose { get; private set; }

        public MFUIFormBase()
        {
            Visible = false;
        }

        public void Show()
        {
            Visible = true;
            OnShow();
        }

        public void Close()
        {
            if (IsDispose) return;
            OnClose();
            RemoveFromParent();
            MFUIFormManager.Instance.Remove(this);
            IsDispose = true;
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnClose()
        {
        }
    }
}
