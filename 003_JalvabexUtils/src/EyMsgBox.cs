/*
 * Shows modal error or information message boxes with only an OK button; the one-argument
 * overloads pick a caption and pass it to the two-argument overloads, which call MessageBox.Show.
 */
using System.Windows.Forms;

namespace Jalvabex.Utils
{
    public class EyMsgBox
    {
        public static void ShowErr(string errMsg)
        {
            // Form.ActiveForm is null when no form of this application is active, so the caption
            // falls back to empty.
            string sCaption = Form.ActiveForm != null ? Form.ActiveForm.Text : string.Empty;
            EyMsgBox.ShowErr(errMsg, sCaption);
        }

        public static void ShowErr(string errMsg, string caption)
        {
            MessageBox.Show(errMsg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInfo(string infoMsg)
        {
            string sCaption = Form.ActiveForm != null ? Form.ActiveForm.Text : string.Empty;
            EyMsgBox.ShowInfo(infoMsg, sCaption);
        }

        public static void ShowInfo(string infoMsg, string caption)
        {
            MessageBox.Show(infoMsg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
