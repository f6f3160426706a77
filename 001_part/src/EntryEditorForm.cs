using System.Windows.Forms;

public sealed partial class EntryEditorForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components;
    private Noogen.Validation.ValidationProvider validationProvider;
    private System.Windows.Forms.Panel panel;
    private System.Windows.Forms.GroupBox groupBox;
    private System.Windows.Forms.PictureBox pictureBox;
    private System.Windows.Forms.Button button;
    private System.Windows.Forms.ComboBox comboBox;
    private System.Windows.Forms.TextBox textBox;
    private System.Windows.Forms.Label firstLabel;
    private System.Windows.Forms.Label secondLabel;
    private int currentIndex;
    private bool isLoaded;

    public EntryEditorForm()
    {
        this.InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
