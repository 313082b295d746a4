using CommonUI.Display;
using CommonUI.Editor.UI;

namespace MFUI
{
    /// <summary>The "loading" label on the stage while a request runs; each call makes its own.</summary>
    public class Loading : UELabel
    {
        public static Loading StartLoading()
        {
            Loading loading = new Loading();
            loading.Name = "loading";
            loading.Text = LangManager.GetMsg(LangMsgType.GameData, "loading");
            loading.X = UIStage.SCREEN_WIDTH / 2 - 100;
            loading.Y = UIStage.SCREEN_HEIGHT / 2;
            UIStage.Instance.AddChild(loading);
            return loading;
        }

        public void Stop()
        {
            RemoveFromParent();
        }
    }
}
