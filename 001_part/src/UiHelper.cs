using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows.Forms;

/// <summary>
/// fills lists and status labels from worker threads
/// </summary>
sealed class UiHelper
{
    /// <summary>
    /// a column's header text and the query field it shows
    /// </summary>
    public class ColumnInfo
    {
        public string Header;
        public string Field;
    }

    /// <summary>
    /// Shows the list as details and fills it with the columns and one item per row of the query:
    /// Tag is the key field, each column shows its field ("-" where empty), and a row goes into the
    /// group whose name is one of its values. Columns fit their content when autoSize is set or the
    /// setting named propertyName is "true".
    /// </summary>
    public static void Populate(BufferedListView listView, string propertyName, List<ColumnInfo> columns, string keyField, string query, List<string> groupNames, bool autoSize)
    {
        List<ListViewGroup> groups = new List<ListViewGroup>();
        foreach (string name in groupNames)
        {
            groups.Add(new ListViewGroup(name, name));
        }

        List<ListViewItem> items = new List<ListViewItem>();
        try
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        ListViewItem item = null;
                        foreach (ColumnInfo column in columns)
                        {
                            object value = dr[column.Field];
                            string text = value == DBNull.Value || value.ToString() == string.Empty ? "-" : value.ToString();
                            if (item == null) { item = new ListViewItem(text); }
                            else { item.SubItems.Add(text); }
                            ListViewGroup group = groups.Find(delegate(ListViewGroup g) { return g.Name == text; });
                            if (group != null) { item.Group = group; }
                        }
                        item.Tag = dr[keyField];
                        items.Add(item);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }

        listView.ListViewClear();
        listView.ListViewSetView(View.Details);
        foreach (ColumnInfo column in columns)
        {
            listView.ListViewAddColumn(column.Header, -2);
        }
        foreach (ListViewGroup group in groups)
        {
            listView.ListViewAddGroup(group);
        }
        foreach (ListViewItem item in items)
        {
            listView.ListViewAddItm(item);
        }
        if (autoSize || SettingsStore.GetSetting(propertyName).ToLower() == "true")
        {
            for (int i = 0; i < columns.Count; i++)
            {
                listView.SetColumnWidth(i, -1);
            }
        }
        listView.ListViewUpdate();
    }

    /// <summary>
    /// sets the label's text on the thread that owns the status strip
    /// </summary>
    public static void SetStatus(StatusStrip strip, ToolStripStatusLabel label, string text)
    {
        if (strip.InvokeRequired)
        {
            strip.Invoke(new MethodInvoker(delegate { label.Text = text; }));
            return;
        }
        label.Text = text;
    }
}
