public sealed partial class EntryEditorForm
{
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.validationProvider = new Noogen.Validation.ValidationProvider(this.components);
        this.panel = new System.Windows.Forms.Panel();
        this.groupBox = new System.Windows.Forms.GroupBox();
        this.pictureBox = new System.Windows.Forms.PictureBox();
        this.button = new System.Windows.Forms.Button();
        this.comboBox = new System.Windows.Forms.ComboBox();
        this.textBox = new System.Windows.Forms.TextBox();
        this.firstLabel = new System.Windows.Forms.Label();
        this.secondLabel = new System.Windows.Forms.Label();
        this.panel.SuspendLayout();
        this.groupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel
        // 
        this.panel.Controls.Add(this.groupBox);
        this.panel.Controls.Add(this.pictureBox);
        this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel.Padding = new System.Windows.Forms.Padding(10);
        // 
        // pictureBox
        // 
        this.pictureBox.Location = new System.Drawing.Point(10, 10);
        this.pictureBox.Size = new System.Drawing.Size(48, 48);
        // 
        // groupBox
        // 
        this.groupBox.Controls.Add(this.firstLabel);
        this.groupBox.Controls.Add(this.textBox);
        this.groupBox.Controls.Add(this.secondLabel);
        this.groupBox.Controls.Add(this.comboBox);
        this.groupBox.Controls.Add(this.button);
        this.groupBox.Location = new System.Drawing.Point(68, 10);
        this.groupBox.Size = new System.Drawing.Size(330, 120);
        this.groupBox.Text = "Blog";
        // 
        // firstLabel
        // 
        this.firstLabel.Location = new System.Drawing.Point(10, 22);
        this.firstLabel.Size = new System.Drawing.Size(70, 20);
        this.firstLabel.Text = "Address:";
        // 
        // textBox
        // 
        this.textBox.Location = new System.Drawing.Point(85, 20);
        this.textBox.Size = new System.Drawing.Size(220, 20);
        this.validationProvider.SetRequired(this.textBox, "Enter the blog's address.");
        // 
        // secondLabel
        // 
        this.secondLabel.Location = new System.Drawing.Point(10, 52);
        this.secondLabel.Size = new System.Drawing.Size(70, 20);
        this.secondLabel.Text = "Group:";
        // 
        // comboBox
        // 
        this.comboBox.Location = new System.Drawing.Point(85, 50);
        this.comboBox.Size = new System.Drawing.Size(220, 21);
        this.validationProvider.SetRequired(this.comboBox, "Choose or enter a group.");
        // 
        // button
        // 
        this.button.Location = new System.Drawing.Point(230, 85);
        this.button.Size = new System.Drawing.Size(75, 23);
        this.button.Text = "Save";
        this.button.Click += new System.EventHandler(this.button_Click);
        // 
        // EntryEditorForm
        // 
        this.AcceptButton = this.button;
        this.ClientSize = new System.Drawing.Size(410, 142);
        this.Controls.Add(this.panel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Blog";
        this.Load += new System.EventHandler(this.EntryEditorForm_Load);
        this.groupBox.ResumeLayout(false);
        this.groupBox.PerformLayout();
        this.panel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
