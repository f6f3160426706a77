/*
 * Exercises the message-box, exception-handler and cursor helpers from Jalvabex.Utils against real
 * Windows Forms windows. ShowActive brings a form to the foreground and waits until it is
 * Form.ActiveForm. CaptionOfBox reads the caption of whatever modal box a call opens. Together
 * they let each check compare a box's caption, or a cursor, against the state of the active form.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Jalvabex.Utils;
using Xunit;

// Needs a window manager in the X display (README's test command starts openbox): without one no form becomes active.
public class JalvabexUtilsTests
{
    // Runs show, which opens a modal box, closes that box from a timer and returns its caption.
    static string CaptionOfBox(Form owner, Action show)
    {
        string caption = null;
        // A Windows Forms timer ticks on the UI thread through the modal box's own message loop,
        // which is why it can close the box while show() is still blocked.
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
        {
            timer.Tick += delegate
            {
                // The first open form other than owner is taken as the box; when owner is null,
                // the first open form is taken.
                foreach (Form open in Application.OpenForms)
                    if (open != owner)
                    {
                        caption = open.Text;
                        open.Close();
                        break;
                    }
            };
            timer.Start();
            show();
        }
        return caption;
    }

    static Form ShowActive(Form form)
    {
        form.Show();
        form.Activate();
        // Polls up to 100 times at 50 ms, about five seconds, pumping messages so activation can
        // complete before the assertion.
        for (int i = 0; i < 100 && Form.ActiveForm != form; i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        Assert.Same(form, Form.ActiveForm);
        return form;
    }

    [Fact]
    public void BoxesTakeTheActiveFormsTitleElseNone()
    {
        using (Form form = ShowActive(new Form { Text = "Owner window" }))
        {
            Assert.Equal("Owner window", CaptionOfBox(form, () => EyMsgBox.ShowErr("failed")));
            // Re-activates the form before the second box, so the check does not depend on where
            // focus went after the first box closed.
            Assert.Equal("Owner window", CaptionOfBox(ShowActive(form), () => EyMsgBox.ShowInfo("done")));
            form.Hide();
            Assert.Null(Form.ActiveForm);
            // With no active form, the box is expected to carry an empty caption.
            Assert.Equal(string.Empty, CaptionOfBox(form, () => EyMsgBox.ShowInfo("done")));
        }
    }

    [Fact]
    public void ThreadExceptionShowsItsMessageBox()
    {
        ThreadExceptionEventArgs args = new ThreadExceptionEventArgs(new InvalidOperationException("bad state"));
        // The handler is called directly, not through a real thread exception, and its box is
        // expected to be titled Application Error.
        Assert.Equal("Application Error", CaptionOfBox(null, () => new GlobalExceptionProcessing().AppThreadException(this, args)));
    }

    [Fact]
    public void BusyModeSetsTheActiveFormsCursor()
    {
        using (Form form = ShowActive(new Form { Text = "Busy window" }))
        {
            Misc.BusyMode(true);
            Assert.Equal(Cursors.WaitCursor, form.Cursor);
            Misc.BusyMode(false);
            Assert.Equal(Cursors.Default, form.Cursor);
        }
    }
}
