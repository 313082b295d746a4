using System.Collections.Generic;
using CommonUI.Display;

namespace MFUI
{
    /// <summary>Keeps the forms that are on the stage.</summary>
    public class MFUIFormManager
    {
        public static readonly MFUIFormManager Instance = new MFUIFormManager();

        readonly List<MFUIFormBase> forms = new List<MFUIFormBase>();

        public void AddUIToStage(MFUIFormBase form)
        {
            forms.Add(form);
            UIStage.Instance.AddChild(form);
        }

        internal void Remove(MFUIFormBase form)
        {
            forms.Remove(form);
        }

        /// <summary>Closes every form; with clearStage, also takes the rest (toasts, loadings, panels) off the stage.</summary>
        public void Dispose(bool clearStage)
        {
            foreach (MFUIFormBase form in forms.ToArray()) form.Close();
            if (clearStage)
            {
                foreach (DisplayNode node in UIStage.Instance.Children.ToArray()) node.RemoveFromParent();
            }
        }
    }
}
