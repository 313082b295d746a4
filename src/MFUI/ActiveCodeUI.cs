/*
 * Loads the layout file, centres its root on the screen and registers the form on the stage when
 * constructed. The button posts the session id and the entered code, and the reply is handled in a
 * callback.
 */
using CommonUI.Display;
using CommonUI.Editor.UI;

namespace MFUI
{
    /// <summary>
    /// Asks an inactive account for its activation code: a good code makes the session active and closes
    /// the form, a bad one toasts the server's message.
    /// </summary>
    public class ActiveCodeUI : MFUIFormBase
    {
        UETextInput txtCode;

        public ActiveCodeUI()
        {
            root = XSanguoUIEditor.Instance.CreateFromFile("/ui_edit/xml/xSanguo/login/ui_active_code.gui.xml") as UERoot;
            // Centring example: a 400-wide root on a 1280-wide screen gets X = (1280 - 400) / 2 =
            // 440.
            root.X = (UIStage.SCREEN_WIDTH - root.Bounds.width) / 2;
            root.Y = (UIStage.SCREEN_HEIGHT - root.Bounds.height) / 2;
            AddChild(root);
            MFUIFormManager.Instance.AddUIToStage(this);

            (root.GetUI("lbl_title") as UELabel).Text = LangManager.GetMsg(LangMsgType.GameData, "active_title");
            txtCode = root.GetUI("txt_code") as UETextInput;
            UETextButton btnActive = root.GetUI("btn_active") as UETextButton;
            btnActive.Text = LangManager.GetMsg(LangMsgType.GameData, "active_confirm");
            btnActive.OnTouchClick = OnActive;
        }

        void OnActive(DisplayNode node)
        {
            // An empty input is sent as an empty string rather than null.
            LoginHttpAgent.Active(LoginSession.Instance.LoginSessionID, txtCode.Text ?? string.Empty, (bool suc, string msg) =>
            {
                if (suc)
                {
                    LoginSession.Instance.IsActive = true;
                    // Close checks IsDispose first, so a second success reply after closing does
                    // nothing.
                    Close();
                }
                else
                {
                    Tip.Toast(msg);
                }
            });
        }
    }
}
