/*
 * Builds a fixed-size box that shows the product name and version centred above an OK button.
 * Because OK carries DialogResult.OK, clicking it or pressing Enter closes the box when it is
 * opened with ShowDialog, and no Click handler is needed.
 */
using System.Windows.Forms;

/// <summary>
/// Help > About: the program's name and version
/// </summary>
public sealed class AboutDialog : Form
{
    public AboutDialog()
    {
        Label label = new Label();
        label.Text = Application.ProductName + "\r\nVersion " + Application.ProductVersion;
        label.Dock = DockStyle.Fill;
        label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        Button ok = new Button();
        ok.Text = "OK";
        ok.DialogResult = DialogResult.OK;
        ok.Dock = DockStyle.Bottom;
        // The button is added last so it is docked first and takes the bottom strip; the Fill
        // label then takes the rest. Adding them the other way round would let the label cover the
        // button.
        Controls.Add(label);
        Controls.Add(ok);
        AcceptButton = ok;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new System.Drawing.Size(280, 120);
        Text = "About " + Application.ProductName;
    }
}
