/*
 * Switches the active form's cursor between the wait cursor and the default cursor; when no form
 * is active, nothing changes.
 */
using System.Windows.Forms;

namespace Jalvabex.Utils
{
    public class Misc
    {
        public static void BusyMode(bool isBusy)
        {
            if (Form.ActiveForm != null)
            {
                if (isBusy)
                    Form.ActiveForm.Cursor = Cursors.WaitCursor;
                else
                    Form.ActiveForm.Cursor = Cursors.Default;
            }
        }
    }
}
