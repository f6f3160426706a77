using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// statistics internal db manager
/// </summary>
sealed class ImportJob
{
    /// <summary>
    /// statusColumnShown switches on the comment count column (sub-item 2). detailColumnsShown
    /// switches on sub-items 4 to 7.
    /// </summary>
    bool statusColumnShown,
        detailColumnsShown;

    /// <summary>
    /// show status column
    /// </summary>
    public bool ShowStatusColumn()
    {
        return statusColumnShown;
    }

    /// <summary>
    /// show status column
    /// </summary>
    public void ShowStatusColumn(bool value)
    {
        statusColumnShown = value;
    }

    /// <summary>
    /// show detail columns
    /// </summary>
    public bool ShowDetailColumns()
    {
        return detailColumnsShown;
    }

    /// <summary>
    /// show detail columns
    /// </summary>
    public void ShowDetailColumns(bool value)
    {
        detailColumnsShown = value;
    }

    /// <summary>
    /// start refresh of the statistics
    /// </summary>
    public void StartRefresh()
    {
        if (ApplicationHost.Instance == null) { return; }

        // The thread only posts UpdateStatisticsUrlView to the form and then ends, so the queries
        // run on the UI thread.
        new Thread(UpdateStatisticsUrlThread).Start();
    }

    /// <summary>
    /// update
    /// </summary>
    void UpdateStatisticsUrlThread()
    {
        //
        //
        if (ApplicationHost.Instance != null)
        {
            // BeginInvoke needs the form's window handle to have been created.
            ApplicationHost.Instance.BeginInvoke(new MethodInvoker(UpdateStatisticsUrlView));
        }
    }

    /// <summary>
    /// get the datas for statistics
    /// </summary>
    /// <returns>result</returns>
    private List<StatusRecord> GetDataForStatisticsUpdateInfo()
    {
        //declare
        List<StatusRecord> list = new List<StatusRecord>();
        SQLiteDataReader dr = null;
        SQLiteCommand cmd = null;

        try
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                
                //create new
                conn.Open();
                // One row per PageId with the number of PageCommentFound rows it has.
                string selectSQL = @"SELECT [PageId]
                                , count(1)
                            FROM [PageCommentFound] group by [PageId]";

                //create command
                cmd = new SQLiteCommand(selectSQL, conn);
                dr = cmd.ExecuteReader();
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        //
                        StatusRecord obj = new StatusRecord();
                        if (dr.GetValue(0) != DBNull.Value)
                        { obj.RecordId = dr.GetInt32(0); }
                        if (dr.GetValue(1) != DBNull.Value)
                        { obj.Total = dr.GetInt32(1); }

                        //
                        list.Add(obj);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
        finally
        {
            if (dr != null) dr.Dispose();
            if (cmd != null) cmd.Dispose();
        }

        return list;
    }

    private void UpdateStatisticsUrlView()
    {
        try
        {
            if (ApplicationHost.Instance == null) { return; }

            //
            List<StatusRecord> list = GetDataForStatisticsUpdateInfo();
            foreach (ListViewItem item in ApplicationHost.Instance.GetItemList().Items)
            {
                // Tag must convert to an int. Otherwise FormatException stops the update of this
                // and all later rows, and it is only logged.
                int siteId = Convert.ToInt32(item.Tag);

                // A page with no PageCommentFound rows gets a default record, so its column shows
                // 0.
                StatusRecord obj = list.Find(delegate(StatusRecord sel) { return sel.RecordId == siteId; });
                // The list view needs at least 4 sub-items, and 8 when detailColumnsShown is set, or
                // an index exception stops the update.
                item.SubItems[3].Text = obj.Total.ToString();

                if (statusColumnShown)
                {
                    item.SubItems[2].Text = SqliteStore.QueryScalar(@"SELECT count(1) FROM [Comment] where  [PageId] = " + siteId);
                }
                if (detailColumnsShown)
                {
                    // Column 4 sums only rows with Completed = 1. Column 5 sums all rows of the
                    // page.
                    item.SubItems[4].Text = SqliteStore.QueryScalar(@"SELECT sum([Length]) FROM [ImageLink] where  [PageId] = " + siteId + " and Completed = 1");

                    item.SubItems[5].Text = SqliteStore.QueryScalar(@"SELECT sum([Length]) FROM [ImageLink] where  [PageId] = " + siteId + "");

                    // total() gives 0.0 when there are no rows. The sum is shown in megabytes,
                    // e.g. 3145728 becomes 3.
                    item.SubItems[6].Text = SqliteStore.QueryScalar(@"SELECT ifnull(total(Offset)/1024.0/1024.0,0) FROM [Page] where  [PageId] = " + siteId);

                    // An empty query result is shown as "0".
                    if (item.SubItems[6].Text == string.Empty)
                    { item.SubItems[6].Text = "0"; }

                    item.SubItems[7].Text = SqliteStore.QueryScalar(@"SELECT ifnull(total([TakeItem])/1024.0/1024.0,0) FROM [Page] where  [PageId] = " + siteId);
                    if (item.SubItems[7].Text == string.Empty)
                    { item.SubItems[7].Text = "0"; }
                }
               
                //wait
                Thread.Sleep(1);
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
    }

    /// <summary>
    /// build the request url from the stored values
    /// </summary>
    /// <returns>result</returns>
    public static string BuildRequestUrl()
    {
        // Only the first row of Setting is used, and it must hold four values or an index
        // exception is thrown.
        string query = @"SELECT [Value1], [Value2], [Value3], [Value4] FROM [Setting]";
        List<string> row = SqliteStore.QueryRow(query);
        if (row == null || row.Count == 0)
        {
            return string.Empty;
        }

        // Result shape: "?s=<size text>&a=<Value1>&b=<Value2>&c=<Value3>&d=<Value4>".
        string[] parts = new string[10];
        parts[0] = "?s=";
        parts[1] = AppPaths.GetAppFileSizeText();
        parts[2] = "&a=";
        parts[3] = row[0];
        parts[4] = "&b=";
        parts[5] = row[1];
        parts[6] = "&c=";
        parts[7] = row[2];
        parts[8] = "&d=";
        parts[9] = row[3];
        return string.Concat(parts);
    }

    /// <summary>
    /// run database maintenance
    /// </summary>
    public static void RunMaintenance()
    {
        Logger.WriteLog("Maintenance started", Logger.LogLevel.Normal);
        // Runs in order: REINDEX, ANALYZE over the rebuilt indexes, VACUUM to rewrite the file,
        // and the integrity check last, whose first finding is logged unless it is "ok".
        SqliteStore.ExecuteSql("REINDEX");
        SqliteStore.ExecuteSql("ANALYZE");
        SqliteStore.ExecuteSql("VACUUM");
        string check = SqliteStore.QueryScalar("PRAGMA integrity_check");
        if (check != "ok") { Logger.WriteLog("Integrity check: " + check, Logger.LogLevel.ErorrCore); }
        Logger.WriteLog("Maintenance done", Logger.LogLevel.Normal);
        // Needs ApplicationHost.Instance to be set. This method does not check it for null.
        ApplicationHost.Instance.StartStatusBarThread();
    }

    private struct StatusRecord
    {
        public int RecordId;
        public int Total;
    }

}
