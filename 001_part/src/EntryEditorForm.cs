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
    private int entryId;
    private bool editMode;
    private string previousName = string.Empty;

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

    /// <summary>
    /// true edits the entry given to SetEntryId, false adds a new one
    /// </summary>
    public void SetEditMode(bool edit)
    {
        editMode = edit;
    }

    public void SetEntryId(int id)
    {
        entryId = id;
    }

    /// <summary>
    /// Offers the stored group names. In edit mode the fields show the entry's row in the main
    /// list: its address column and its group.
    /// </summary>
    private void EntryEditorForm_Load(object sender, System.EventArgs e)
    {
        // ToArray passes a copy, so the combo box keeps no link to the store's cached name list.
        comboBox.Items.AddRange(SqliteStore.LoadAllNames().ToArray());
        // Without the host there is no list to read, so the fields stay empty even in edit mode.
        if (!editMode || ApplicationHost.Instance == null) { return; }
        foreach (ListViewItem item in ApplicationHost.Instance.GetItemList().Items)
        {
            // Tags are compared as text, so a number or a string tag matches. There is no break,
            // so the last matching row wins.
            if (System.Convert.ToString(item.Tag) == entryId.ToString())
            {
                textBox.Text = item.SubItems.Count > 1 ? item.SubItems[1].Text : string.Empty;
                // An empty previous name later skips the rename of the entry's items.
                previousName = item.Group != null ? item.Group.Name : string.Empty;
                comboBox.Text = previousName;
            }
        }
    }

    /// <summary>
    /// Saves when every field is filled: a new entry is inserted; an edited one is updated, and
    /// its items follow it when its name changed. The list is then loaded anew.
    /// </summary>
    private void button_Click(object sender, System.EventArgs e)
    {
        if (!validationProvider.Validate()) { return; }
        string title = textBox.Text.Trim();
        string name = comboBox.Text.Trim();
        bool saved;
        if (editMode)
        {
            saved = SqliteStore.UpdateEntry(entryId, title, name, string.Empty, 0);
            // The items follow only when the update succeeded, a previous name existed and it
            // changed.
            if (saved && previousName != string.Empty && name != previousName)
            {
                saved = SqliteStore.ReplaceEntries(entryId, name, previousName);
            }
        }
        else
        {
            saved = SqliteStore.InsertEntry(title, name, string.Empty, 0);
        }
        // On failure DialogResult stays unset and the form stays open.
        if (!saved) { return; }
        if (ApplicationHost.Instance != null) { ApplicationHost.Instance.StartRefreshThread(); }
        DialogResult = DialogResult.OK;
    }
}
