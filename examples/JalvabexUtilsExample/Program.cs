using System;
using System.Windows.Forms;
using Jalvabex.Utils;

// Example of Jalvabex.Utils: a window goes busy and back, reports through EyMsgBox, and an error
// thrown on its UI thread is shown by GlobalExceptionProcessing. Each box closes itself after two
// seconds, so the example runs unattended; what happens is written to the console.
static class Program
{
    [STAThread]
    static void Main()
    {
        Application.ThreadException += new GlobalExceptionProcessing().AppThreadException;
        Form form = new Form { Text = "Jalvabex.Utils example" };
        Timer closer = new Timer { Interval = 2000 };
        closer.Tick += delegate
        {
            foreach (Form open in Application.OpenForms)
                if (open != form)
                {
                    Console.WriteLine("Closing the box \"" + open.Text + "\"");
                    open.Close();
                    return;
                }
        };
        form.Shown += delegate
        {
            closer.Start();
            Misc.BusyMode(true);
            Console.WriteLine("Busy: " + form.Cursor);
            Misc.BusyMode(false);
            Console.WriteLine("Not busy: " + form.Cursor);
            EyMsgBox.ShowInfo("The work is done.");
            EyMsgBox.ShowErr("The work failed.");
            // The first paint of this button fails; the error goes to Application.ThreadException.
            Button failing = new Button { Text = "Fail", Parent = form };
            failing.Paint += delegate
            {
                form.BeginInvoke((MethodInvoker)form.Close);
                throw new InvalidOperationException("An unhandled error.");
            };
        };
        Application.Run(form);
    }
}
