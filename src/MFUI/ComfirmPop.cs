using System;
using CommonUI.Display;
using CommonUI.Editor.UI;

namespace MFUI
{
    /// <summary>
    /// A popup with a title, a text, OK and (optionally) Cancel. A tap closes it and calls back with ok;
    /// Close() and Close(false) close it without calling back.
    /// </summary>
    public class ComfirmPop : MFUIFormBase
    {
        const float WIDTH = 480, HEIGHT = 280;
        Action<bool> callback;

        /// <summary>x, y: the popup's position, centred when null. modal: the stand-in stage has no touch layers, so it changes nothing here.</summary>
        public static ComfirmPop Popup(string title, string text, Action<bool> callback, bool modal, bool showCancel, float? x, float? y)
        {
            ComfirmPop pop = new ComfirmPop(title, text, callback, showCancel);
            pop.X = x ?? (UIStage.SCREEN_WIDTH - WIDTH) / 2;
            pop.Y = y ?? (UIStage.SCREEN_HEIGHT - HEIGHT) / 2;
            pop.Show();
            return pop;
        }

        ComfirmPop(string title, string text, Action<bool> callback, bool showCancel)
        {
            this.callback = callback;
            root = new UERoot();
            root.Width = WIDTH;
            root.Height = HEIGHT;
            root.AddChild(new UELabel { Name = "lbl_title", Text = title, Width = WIDTH, Height = 40 });
            root.AddChild(new UELabel { Name = "lbl_text", Text = text, Y = 60, Width = WIDTH, Height = 120 });
            UETextButton ok = new UETextButton { Name = "btn_ok", Text = LangManager.GetMsg(LangMsgType.GameData, "ok"), X = 60, Y = 200, Width = 150, Height = 60 };
            ok.OnTouchClick = node => Answer(true);
            root.AddChild(ok);
            UETextButton cancel = new UETextButton { Name = "btn_cancel", Text = LangManager.GetMsg(LangMsgType.GameData, "cancel"), X = 270, Y = 200, Width = 150, Height = 60, Visible = showCancel };
            cancel.OnTouchClick = node => Answer(false);
            root.AddChild(cancel);
            AddChild(root);
            MFUIFormManager.Instance.AddUIToStage(this);
        }

        /// <summary>StateLogin.OnExit's Close(false): closes without calling back, as Close() does.</summary>
        public void Close(bool notify)
        {
            Close();
        }

        void Answer(bool ok)
        {
            Close();
            if (callback != null) callback(ok);
        }
    }
}
