// Stand-in for SFDown's WPF alert/confirm window (not rebuilt here: Mono has no WPF).
// It writes the title and errors to standard error instead of showing the window.
using System;

namespace SFDown.Infrastructure.AlertConfirmBox
{
    public static class SendMsg
    {
        // Every caller passes null for the three further arguments; the stand-in does not use them.
        public static void ShowMsg(AlertConfirmBoxModel model, object onConfirm, object onCancel, object owner)
        {
            Console.Error.WriteLine(model.ErrorTitle + ": " + string.Join(Environment.NewLine, model.Errors));
        }
    }
}
