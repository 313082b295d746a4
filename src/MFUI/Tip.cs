/*
 * Each toast adds its own label to the stage and starts a coroutine that removes it after DURATION
 * seconds of real time. Several toasts can therefore be visible at once, all at the same position.
 */
using System.Collections;
using UnityEngine;
using CommonUI.Display;
using CommonUI.Editor.UI;

namespace MFUI
{
    /// <summary>Toasts: a label on the stage for DURATION seconds, also written to the log.</summary>
    public static class Tip
    {
        public const float DURATION = 2f;

        public static void Toast(string msg)
        {
            Debuger.Log("Toast: " + msg);
            UELabel label = new UELabel();
            label.Name = "toast";
            label.Text = msg;
            label.X = UIStage.SCREEN_WIDTH / 2 - 200;
            label.Y = UIStage.SCREEN_HEIGHT / 2 + 100;
            UIStage.Instance.AddChild(label);
            UnitySingleton.Instance.StartCoroutine(RemoveLater(label));
        }

        static IEnumerator RemoveLater(UELabel label)
        {
            // Real time is used, so the two seconds pass even when Time.timeScale is zero.
            float end = Time.realtimeSinceStartup + DURATION;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
            label.RemoveFromParent();
        }
    }
}
