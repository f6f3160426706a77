/*
 * Checks BloggerToCHM's main window, queues, exporters and helpers by rebuilding the database
 * before each data test and then reading the tables, the log files beside the program, the
 * window's private controls and the requests that reached a local HTTP server. Every test shares
 * one main window: Host makes it on first use, and Field reaches its designer fields by
 * reflection. ClickAnswering answers modal dialogs from a timer, because a click that opens one
 * does not return until it closes. WaitFor pumps window messages while background work finishes.
 * Log checks read only the text added after a length recorded beforehand, so output from earlier
 * tests never satisfies them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

// BloggerToCHM's jobs on a database made from its shipped Schema.sql, where AppPaths points.
public class BloggerToCHMTests : IClassFixture<BloggerToCHMTests.Window>
{
    // After this class's tests the window is disposed, which does not close it: other tests close
    // the open forms they find, and closing this one would end the process.
    public sealed class Window : IDisposable
    {
        /// <summary>
        /// An empty Instance means no test built the window, so nothing is done. Clearing it lets a
        /// later Host call build a new window instead of using a disposed one.
        /// </summary>
        public void Dispose()
        {
            if (ApplicationHost.Instance == null) return;
            ApplicationHost.Instance.Dispose();
            ApplicationHost.Instance = null;
        }
    }

    /// <summary>
    /// The file path is whatever follows the "Data Source=" prefix, so "Data Source=x.db" gives
    /// "x.db". This needs the connection string to start with that prefix and to hold nothing after
    /// the path.
    /// </summary>
    static string DbFile { get { return AppPaths.GetConnectionString().Substring("Data Source=".Length); } }

    static string AppDir { get { return Application.StartupPath; } }

    // A new database from the schema beside the test assembly, with the given rows.
    static void NewDatabase(params string[] inserts)
    {
        // File.Delete does nothing when the file is absent, so the first test works as well.
        // Running the whole schema on an empty file means no rows from an earlier test remain.
        File.Delete(DbFile);
        string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
        Exec(schema);
        foreach (string insert in inserts) Exec(insert);
    }

    static void Exec(string sql)
    {
        // Each statement opens and closes its own connection, so no connection holds the file open
        // when the next NewDatabase deletes it.
        using (SQLiteConnection conn = new SQLiteConnection(AppPaths.GetConnectionString()))
        {
            conn.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) cmd.ExecuteNonQuery();
        }
    }

    static string LogFile(bool error)
    {
        // The error file name is used exactly as the program spells it. A missing file reads as
        // empty, so a length taken before an action starts at zero.
        string file = Path.Combine(AppDir, error ? "BloggerToCHM_ERORR.txt" : "BloggerToCHM_USER_INFO.txt");
        return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
    }

    static void WaitFor(Func<bool> done)
    {
        // Up to 200 rounds of 50 ms each gives about ten seconds. DoEvents lets work that was
        // posted to the UI thread run in the meantime.
        for (int i = 0; i < 200 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        // The condition is checked once more here, so a timeout fails the test instead of passing
        // silently.
        Assert.True(done());
    }

    // The main window, made and shown as Program.Main does; its Load and Shown start-up steps run
    // until the list refresh has filled the status bar and the database step (its SQL hidden) is
    // logged. Every test shares it; none closes it (ApplicationHost_FormClosed ends the process).
    static ApplicationHost Host()
    {
        if (ApplicationHost.Instance == null)
        {
            // The error log's length is taken before the window is shown, and IndexOf searches
            // from that offset. Only a database step logged by this start-up therefore counts, not
            // one left by an earlier run.
            int errors = LogFile(true).Length;
            new ApplicationHost().Show();
            WaitFor(() => Field<ToolStripStatusLabel>(ApplicationHost.Instance, "toolStripStatusLabel1").Text != "WaitList: "
                && LogFile(true).IndexOf("SqliteStore.InitializeDatabase", errors) > 0);
        }
        return ApplicationHost.Instance;
    }

    // Clicks the window's item while a timer hands the modal dialog it opens to answer, then closes it.
    static void ClickAnswering(string item, Action<Form> answer)
    {
        // An exception thrown inside the timer tick would not reach this test, so it is kept here
        // and rethrown once the click has returned.
        Exception failure = null;
        Form dialog = null;
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += delegate
            {
                // Host() is excluded and only visible forms count, so neither the main window nor
                // a hidden form is taken for the dialog.
                dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Host() && f.Visible);
                if (dialog == null) return;
                // The timer is stopped before answer runs, so a tick cannot pick up the same
                // dialog again while answer is still clicking inside it.
                timer.Stop();
                try { answer(dialog); }
                catch (Exception ex) { failure = ex; }
                // If answer leaves the dialog open, it is closed here; otherwise PerformClick
                // below would never return.
                if (dialog.Visible) dialog.Close();
            };
            timer.Start();
            Field<ToolStripItem>(Host(), item).PerformClick();
        }
        // A null dialog means the click returned without opening any form.
        Assert.NotNull(dialog);
        if (failure != null) throw failure;
    }

    static T Field<T>(object owner, string name)
    {
        // GetField gives null for a name that does not exist, so a renamed field shows up here as
        // a NullReferenceException.
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    // Answers each request from the handler on 127.0.0.1 until disposed; records the paths asked for.
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Requests = new List<string>();
        public readonly string Address;

        public Server(Func<string, byte[]> handler, string contentType)
        {
            // The port is chosen at random from 18000 to 19999, which makes a clash with another
            // listener less likely. If the port is taken, Start fails.
            int port = 18000 + new Random().Next(2000);
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(delegate ()
            {
                try
                {
                    while (true)
                    {
                        // Once Dispose closes the listener, GetContext throws. The empty catch
                        // then ends the loop and the thread, and because the thread is a
                        // background thread it never keeps the process alive.
                        HttpListenerContext context = listener.GetContext();
                        // PathAndQuery keeps the query, so handlers and assertions can match on
                        // parameters such as start-index.
                        string path = context.Request.Url.PathAndQuery;
                        // The list is locked because the test thread reads it while this thread is
                        // still adding to it.
                        lock (Requests) Requests.Add(path);
                        byte[] body = handler(path);
                        context.Response.ContentType = contentType;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    /// <summary>
    /// string.Format puts the channel's content where {0} stands. Item is one complete feed item,
    /// shared by the queue test and the parser test.
    /// </summary>
    const string Rss = @"<rss version=""2.0"" xmlns:atom=""http://www.w3.org/2005/Atom""><channel>{0}</channel></rss>";
    const string Item = @"<item><guid isPermaLink=""false"">tag:blogger.com,1999:blog-12.post-345</guid><pubDate>Tue, 10 Nov 2009 12:00:00 +0000</pubDate>
<category domain=""http://www.blogger.com/atom/ns#"">سفر</category><category>two</category><title>First post</title><atom:summary type=""text"">short</atom:summary>
<link>http://a.example/2009/11/first.html</link><author>me@example.com</author></item>";

    [Fact]
    public void MainWindowOpensWithItsListsMenusToolbarAndStatusBar()
    {
        ApplicationHost host = Host();
        Assert.True(host.Visible);
        Assert.Equal(4, host.MainMenuStrip.Items.Count);
        Assert.Equal(new[] { "Add &Blog", "&Options", "Load &Opml", "E&xit" },
            ((ToolStripMenuItem)host.MainMenuStrip.Items[0]).DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text));
        // OfType leaves out separators and other item kinds, and the Image test leaves out buttons
        // without a picture.
        Assert.Equal(13, Field<ToolStrip>(host, "mnuTool2").Items.OfType<ToolStripButton>().Count(b => b.Image != null));
        // An image asked for under a hidden key is not in the resources, so the item has none.
        Assert.Null(Field<ToolStripMenuItem>(host, "mnuText").Image);
        ImageList images = Field<ImageList>(host, "tlmgList");
        Assert.Equal(10, images.Images.Count);
        Assert.Equal("male-reservation-edit2.png", images.Images.Keys[9]);

        Assert.Equal(View.Details, host.GetItemList().View);
        Assert.Equal(8, host.GetItemList().Columns.Count);
        Assert.Same(images, host.GetLogList().SmallImageList);
        Assert.Equal(2, Field<StatusStrip>(host, "tStatus").Items.Count);
    }

    [Fact]
    public void OptionsSaveASettingThatIsReadBack()
    {
        // The program's .config file is edited in place. Its text is saved first so the finally
        // block can restore it, or delete it if it did not exist before.
        string config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
        string before = File.Exists(config) ? File.ReadAllText(config) : null;
        // Using the tick count gives a value that no earlier run can have left in the file.
        string key = null, value = DateTime.Now.Ticks.ToString();
        try
        {
            ClickAnswering("mnuOpt", dialog =>
            {
                DataGridView grid = dialog.Controls.OfType<DataGridView>().Single();
                key = (string)grid.Rows[0].Cells[0].Value;
                grid.Rows[0].Cells[2].Value = value;
                // AcceptButton is the dialog's OK button, and its click saves the grid into the
                // config file. SettingsStore must then read back the value that was just written.
                dialog.AcceptButton.PerformClick();
            });
            Assert.Equal(value, SettingsStore.GetSetting(key));
        }
        finally
        {
            if (before == null) File.Delete(config);
            else File.WriteAllText(config, before);
        }
    }

    [Fact]
    public void OpmlExportWritesEveryCategoryWithItsLinks()
    {
        // Three rows make two categories: A with two links and B with one.
        NewDatabase("INSERT INTO usrPageCat VALUES (1, 'A', 'a.example/1', 'One'), (1, 'A', 'a.example/2.htm', 'Two'), (1, 'B', 'b.example/3', 'Three')");
        string path = Path.Combine(Path.GetTempPath(), "b2c-export");
        File.Delete(path + ".opml");
        OpmlExporter exporter = new OpmlExporter();
        exporter.OutputPath(path);
        exporter.ExportOpml();

        XElement opml = XDocument.Load(path + ".opml").Root;
        Assert.Equal("1.0", (string)opml.Attribute("version"));
        Assert.Equal("Bloggertocxm file", (string)opml.Element("head").Element("title"));
        List<XElement> categories = opml.Element("body").Elements("outline").ToList();
        Assert.Equal(new[] { "A", "B" }, categories.Select(c => (string)c.Attribute("text")));
        // A link without the .htm ending gets it added, while a link that already has it is left
        // as it is.
        Assert.Equal(new[] { "a.example/1.htm", "a.example/2.htm" }, categories[0].Elements("outline").Select(o => (string)o.Attribute("htmlUrl")));
        XElement last = categories[1].Elements("outline").Single();
        Assert.Equal("Three", (string)last.Attribute("title"));
        // The xmlUrl of B's only link gains both the http scheme and the .htm ending.
        Assert.Equal("http://b.example/3.htm", (string)last.Attribute("xmlUrl"));
        Assert.Equal("link", (string)last.Attribute("type"));

        // A failed load leaves the file as it was.
        Exec("DROP TABLE usrPageCat");
        exporter.ExportOpml();
        // B is still the last category, so the file read here is the one written by the first
        // export.
        Assert.Equal("B", (string)XDocument.Load(path + ".opml").Root.Element("body").Elements("outline").Last().Attribute("text"));
    }

    [Fact]
    public void LinkListLinksEachAddressOnceUnderItsLabel()
    {
        // Blog 7's third row repeats the first address with different case and no scheme. Blog 8's
        // row belongs to another blog.
        NewDatabase("INSERT INTO BlogLinkMap VALUES (7, '08/08/2009', 'A.example/post'), (7, 'Two', 'https://b.example/x'), (7, 'Again', 'a.example/post'), (8, 'Other', 'c.example')");
        ConfigBuilder builder = new ConfigBuilder();
        builder.BlogId(7);
        // The expected HTML has only two links. The repeated address is left out, a link without a
        // scheme gets http, each link gets .htm, and each keeps the label of its first row.
        Assert.Equal(@"<ul id=""ArchiveList""><li id=""ArchiveListList""><ul id=""ArchiveListList"">"
            + @"<li><a href=""http://a.example/post.htm"">08/08/2009</a></li><li><a href=""https://b.example/x.htm"">Two</a></li></ul></li></ul>", builder.BuildHtml());

        builder.BlogId(9);
        // A blog with no rows gives an empty string, not an empty list.
        Assert.Equal(string.Empty, builder.BuildHtml());
    }

    [Fact]
    public void LabelPagesMakeTheirFolderWithStyleAndScript()
    {
        // The labels come from a query in the hidden string table, so with its stand-in there are none
        // and only the folder with the files the pages link to is made; the failed query is logged.
        NewDatabase("INSERT INTO usrPageCat VALUES (21, 'سفر', 'http://a.example/p.htm', 'P')");
        string folder = Path.Combine(AppDir, "21"), template = Path.Combine(AppDir, "POST AND COMMENT TEMPLATE.xml");
        // The template is copied beside the program for this test only. The finally block removes
        // it together with the 21 folder that the report writes.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "POST AND COMMENT TEMPLATE.xml"), template, true);
        int errors = LogFile(true).Length;
        try
        {
            ReportBuilder report = new ReportBuilder();
            // The folder name is relative; the assertions expect the folder under the program's
            // directory.
            report.OutputFolder("21");
            report.GenerateFiles();

            Assert.Equal(new[] { "script.js", "style.css" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("SQLiteException", LogFile(true).Substring(errors));
        }
        finally
        {
            File.Delete(template);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void ImageStepStoresImagesThatReplaceTheirLinks()
    {
        // The stored Length of 7 checked below is the size of this seven-byte array.
        byte[] png = { 137, 80, 78, 71, 1, 2, 3 };
        using (Server server = new Server(path => png, "image/png"))
        {
            string link = server.Address + "/img/a.png";
            // Row 5 is on this server, for page 3. Row 6 belongs to page 9, which is not queued.
            // Row 7 is already marked done and has its data stored, for page 4.
            NewDatabase("INSERT INTO ImageLink ([ImageLinkId], [ImageLink], [PageId], [Completed]) VALUES (5, '" + link + "', 3, 0), (6, '" + server.Address + "/missing', 9, 0)",
                "INSERT INTO ImageLink VALUES (7, 'https://B.example/Img.png', 4, 0, 0, 'data:b', 1, 1)");
            // Only page 3 is queued and selected, so of the rows on the server only row 5 is
            // fetched.
            ImportQueue.AddItems(new List<ImportQueue.QueuedItem> { new ImportQueue.QueuedItem { PageId = "3", IsSelected = true } });
            ImportQueue.Process();
            WaitFor(() => SqliteStore.QueryScalar("SELECT [Completed] FROM [ImageLink] WHERE [ImageLinkId] = 5") == "1");

            string data = "data:image/png;base64," + Convert.ToBase64String(png);
            Assert.Equal(data, SqliteStore.QueryScalar("SELECT [Base64] FROM [ImageLink] WHERE [ImageLinkId] = 5"));
            Assert.Equal("7", SqliteStore.QueryScalar("SELECT [Length] FROM [ImageLink] WHERE [ImageLinkId] = 5"));
            // Page 9 was never processed, so row 6 stays not done and its address is never
            // requested.
            Assert.Equal("0", SqliteStore.QueryScalar("SELECT [Completed] FROM [ImageLink] WHERE [ImageLinkId] = 6"));
            Assert.DoesNotContain("/missing", server.Requests);

            string html = "<p><img border=\"0\" src=\"" + link + "\" /></p>";
            Assert.Equal("<p><img border=\"0\" src=\"" + data + "\"\" /></p>", TextFormatter.ReplaceTerms(html, 3));
            // No image rows belong to page 8, so its HTML comes back unchanged.
            Assert.Equal(html, TextFormatter.ReplaceTerms(html, 8));
            // Row 7 was already done, so its stored data replaces the link without any request
            // being made.
            Assert.Equal("<img src=\"data:b\"\">", TextFormatter.ReplaceTerms("<img src=\"https://B.example/Img.png\">", 4));
        }
    }

    [Fact]
    public void DetailColumnsShowEachBlogsCounts()
    {
        NewDatabase("INSERT INTO Page ([PageId], [Offset], [TakeItem]) VALUES (3, 3145728, 1048576), (4, NULL, NULL)",
            "INSERT INTO PageCommentFound VALUES (3), (3), (4)",
            "INSERT INTO Comment VALUES (3)",
            "INSERT INTO ImageLink ([PageId], [Length], [Completed]) VALUES (3, 100, 1), (3, 50, 0)");
        // The list is cleared and filled by hand with two rows, tagged with page ids 3 and 4, so
        // the refresh works on known rows only.
        BufferedListView list = Host().GetItemList();
        // Reading Handle makes sure the window's handle exists before the refresh starts.
        IntPtr handle = Host().Handle;
        list.Items.Clear();
        foreach (int id in new[] { 3, 4 })
            list.Items.Add(new ListViewItem(new[] { id.ToString(), "-", "-", "-", "-", "-", "-", "-" }) { Tag = id });

        ImportJob job = new ImportJob();
        job.ShowDetailColumns(true);
        job.StartRefresh();
        // Row 1's last cell is the one waited on; its change shows that the refresh has reached
        // the end.
        WaitFor(() => list.Items[1].SubItems[7].Text != "-");

        // The 2 matches page 3's two PageCommentFound rows. The 100 is the length of its one image
        // row marked done, and the 150 is both image lengths added together (100 + 50).
        Assert.Equal(new[] { "3", "-", "-", "2", "100", "150", "3", "1" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        // Page 4 has no image rows, so its two size cells are empty. Its page values, which are
        // NULL, show as 0.
        Assert.Equal(new[] { "4", "-", "-", "1", "", "", "0", "0" }, list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
    }

    [Fact]
    public void MaintenanceRunsAndTheStatusBarShowsTheRequestUrl()
    {
        // CREATE INDEX matters because SQLite's ANALYZE writes sqlite_stat1 only when there is an
        // index to measure.
        NewDatabase("CREATE INDEX ix ON Page (Url)", "INSERT INTO Setting VALUES ('1', 'b', 'c d', '4')");
        // s is the database file's size in bytes, followed by the four setting values in column
        // order under a to d. The space in "c d" is kept as it is.
        Assert.Equal("?s=" + new FileInfo(DbFile).Length + "&a=1&b=b&c=c d&d=4", ImportJob.BuildRequestUrl());

        ToolStripStatusLabel status = Field<ToolStripStatusLabel>(Host(), "listStatus");
        // The status text is cleared first, so any text it shows later must have come from the
        // maintenance step.
        status.Text = string.Empty;
        int info = LogFile(false).Length;
        Field<ToolStripItem>(Host(), "mnuMaintenance").PerformClick();
        WaitFor(() => LogFile(false).Substring(info).Contains("Maintenance done"));
        Assert.Contains("Maintenance started", LogFile(false).Substring(info));
        Assert.Equal("sqlite_stat1", SqliteStore.QueryScalar("SELECT name FROM sqlite_master WHERE name = 'sqlite_stat1'"));
        WaitFor(() => status.Text != string.Empty);
        Assert.Equal(ImportJob.BuildRequestUrl(), status.Text);

        Exec("DELETE FROM Setting");
        // With no Setting row, the request URL is an empty string.
        Assert.Equal(string.Empty, ImportJob.BuildRequestUrl());
    }

    [Fact]
    public void PersianDatesAndMonthNames()
    {
        PersianCalendar calendar = new PersianCalendar();
        DateTime now = DateTime.Now;
        // Today's date is built with .NET's PersianCalendar as a four-digit year and two-digit
        // month and day, each part zero-padded.
        Assert.Equal(string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(now), calendar.GetMonth(now), calendar.GetDayOfMonth(now)), PersianDates.GetPersianToday());

        string stamp = PersianDates.ToPersianDateText("Tue, 10 Nov 2009 12:00:00 +0000");
        Assert.StartsWith("1388/08/19 ", stamp);
        // Characters 5 and 6 of the stamp are its month digits, which the month-name lookup then
        // uses.
        Assert.Equal("آبان", PersianDates.GetPersianMonthName(int.Parse(stamp.Substring(5, 2))));
        Assert.Equal("فروردین", PersianDates.GetPersianMonthName(1));
        Assert.Equal("اسفند", PersianDates.GetPersianMonthName(12));
        // Text that is not a date comes back unchanged, and null gives an empty string.
        Assert.Equal("soon", PersianDates.ToPersianDateText("soon"));
        Assert.Equal(string.Empty, PersianDates.ToPersianDateText(null));
    }

    [Fact]
    public void FileUtilRules()
    {
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", FileUtil.ComputeHash("hello"));
        Assert.True(FileUtil.IsRightToLeft("<p class=\"entry\">سلام دنیا hi</p>"));
        Assert.False(FileUtil.IsRightToLeft("<p title=\"سلام\">hello world</p>"));

        string path = @"out\blog\book.chm";
        // The folder part is returned, and the ref argument is left holding only the file name.
        Assert.Equal(@"out\blog", FileUtil.SplitSubDirectory(ref path));
        Assert.Equal("book.chm", path);
        path = "book.chm";
        // A path with no folder gives an empty string and leaves the name as it is.
        Assert.Equal(string.Empty, FileUtil.SplitSubDirectory(ref path));
        Assert.Equal("book.chm", path);

        Assert.True(FileUtil.IsQualified("HTTPS://a.example"));
        // The scheme counts only at the start of the text, and upper case is accepted.
        Assert.False(FileUtil.IsQualified("a.example/http://"));
        Assert.Equal("a & b", FileUtil.StripTags(" <b>a</b> &amp; <i>b</i> "));
        Assert.Equal("یک کتاب", FileUtil.ReplaceWrongPersianArabChar("يك كتاب"));
        // Each of "/", "\" and ":" becomes an underscore.
        Assert.Equal("a_b_c_d", FileUtil.ToFileName("a/b\\c:d"));
        Assert.Equal("<p>\r\nx y\r\n</p>\r\n", FileUtil.TrimWhitespace("  <p>\n\n   x y  \r\n</p>"));

        string summary = "<p>" + new string('x', 250) + "</p>";
        // The 250 x's inside the tags are cut to 200 with "..." added, and the ref argument is
        // left holding the text with its tags removed.
        Assert.Equal(new string('x', 200) + "...", FileUtil.TakeExcerpt(ref summary));
        Assert.Equal(new string('x', 250), summary);

        // The path after the host loses its ".html" ending, and its parts are joined with
        // underscores.
        Assert.Equal("2009_11_first", DateUtil.Format("http://a.example/2009/11/first.html"));
        // Splitting on spaces gives an empty token, "abc" and the Persian word. Reversed and
        // joined again, that leaves the trailing space.
        Assert.Equal("سلام abc ", DateUtil.ReverseTokens(" abc سلام"));
    }

    [Fact]
    public void QueuesKeepTheirOrderAndStop()
    {
        string feed1 = string.Format(Rss, Item), empty = string.Format(Rss, "<title>none</title>");
        // The server answers with the one-item feed only when start-index=1 appears in the query,
        // and with an empty feed otherwise.
        using (Server server = new Server(path => Encoding.UTF8.GetBytes(path.Contains("start-index=1&") ? feed1 : empty), "application/rss+xml"))
        {
            NewDatabase("INSERT INTO Page ([PageId], [Url]) VALUES (1, '" + server.Address + "/first/'), (2, '" + server.Address + "/second'), (3, NULL)");
            // Blog 2 is listed twice, and blog 3 has a NULL address.
            WorkQueue.AddItems(new List<string> { "2", "3", "1", "2" });
            WorkQueue.Process();
            WaitFor(() => LogFile(true).Contains("No address for blog 3") && server.Requests.Count == 2);
            // The pause gives any extra request time to arrive before the list is compared
            // exactly.
            Thread.Sleep(500);
            // Two requests, in queue order, show that the repeated 2 was not fetched again and
            // that blog 3 was skipped. The path for "/first/" does not double its slash.
            Assert.Equal(new[] { "/second/feeds/posts/default?alt=rss&start-index=1&max-results=1", "/first/feeds/posts/default?alt=rss&start-index=1&max-results=1" }, server.Requests);
        }

        ConversionQueue.Add(new List<string> { "1", "2" });
        ConversionQueue.Add("3");
        Assert.Equal(3, ConversionQueue.PendingCount());
        // Stop drops every pending item.
        ConversionQueue.Stop();
        Assert.Equal(0, ConversionQueue.PendingCount());
        // An item added after Stop waits until Start is called, and only then is the queue
        // drained.
        ConversionQueue.Add("4");
        ConversionQueue.Start();
        WaitFor(() => ConversionQueue.PendingCount() == 0);
    }

    [Fact]
    public void FeedParserReadsAnItemAndRefusesOtherText()
    {
        RssFeed feed = FeedParser.Parse(string.Format(Rss, "<generator>Blogger</generator>" + Item));
        Assert.Equal("Blogger", feed.channel.generator);
        RssFeedChannelItem item = feed.channel.item;
        Assert.Equal("First post", item.title);
        Assert.Equal("http://a.example/2009/11/first.html", item.link);
        // The item has no description element, so description is null.
        Assert.Null(item.description);
        Assert.Equal("short", item.summary.Value);
        Assert.Equal("me@example.com", item.author);
        Assert.Equal("tag:blogger.com,1999:blog-12.post-345", item.guid.Value);
        Assert.Equal(new[] { "سفر", "two" }, item.category.Select(c => c.Value));
        Assert.Equal("Tue, 10 Nov 2009 12:00:00 +0000", item.pubDate);

        // A channel with no item gives a null item.
        Assert.Null(FeedParser.Parse(string.Format(Rss, "")).channel.item);
        // A feed that is not RSS, and text that is not XML, both give null instead of throwing.
        Assert.Null(FeedParser.Parse("<feed xmlns=\"http://www.w3.org/2005/Atom\"></feed>"));
        Assert.Null(FeedParser.Parse("not a feed"));
    }

    [Fact]
    public void LoggerWritesToItsFileAndTheMessageList()
    {
        BufferedListView messages = Host().GetLogList();
        messages.Items.Clear();
        int errors = LogFile(true).Length, info = LogFile(false).Length;
        Logger.Write("went wrong", Logger.LogLevel.Error);
        Logger.WriteLog("plain note", Logger.LogLevel.Normal);
        Logger.Write("compiler line", Logger.LogLevel.Trace);
        Logger.Write("file only", Logger.LogLevel.Info);

        // The Error entry goes to the error file, and the next assertion shows it is not in the
        // info file.
        Assert.Contains("-[went wrong]", LogFile(true).Substring(errors));
        string infoLines = LogFile(false).Substring(info);
        Assert.DoesNotContain("went wrong", infoLines);
        Assert.Contains("-[plain note]", infoLines);
        Assert.Contains("-[file only]", infoLines);
        // Only three entries reach the list: the Error, Normal and Trace ones, in that order. The
        // Info entry is written to its file only.
        Assert.Equal(new[] { 1, 0, 3 }, messages.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
        // The first 11 characters are the 10-character date followed by "-".
        Assert.Equal(PersianDates.GetPersianToday() + "-", messages.Items[0].Text.Substring(0, 11));
        Assert.EndsWith("-went wrong", messages.Items[0].Text);

        messages.Items[0].Selected = true;
        Field<ToolStripItem>(Host(), "context3").PerformClick();
        // The context3 item copies the text of the selected message to the clipboard.
        Assert.Equal(messages.Items[0].Text, Clipboard.GetText());
        Field<ToolStripItem>(Host(), "mnuDelSelected").PerformClick();
        Assert.Empty(messages.Items);
    }

    [Fact]
    public void EntryEditorFromTheWindowRefusesAnEmptyFieldAndEditsTheSelectedRow()
    {
        NewDatabase();
        int errors = LogFile(true).Length;
        ClickAnswering("mnuAddBlog", editor =>
        {
            GroupBox fields = editor.Controls[0].Controls.OfType<GroupBox>().Single();
            TextBox address = fields.Controls.OfType<TextBox>().Single();
            ErrorProvider validation = Field<ErrorProvider>(editor, "validationProvider");

            // With the address empty, the editor sets an error on that field and its DialogResult
            // stays None, so it does not close.
            editor.AcceptButton.PerformClick();
            Assert.NotEqual(string.Empty, validation.GetError(address));
            Assert.Equal(DialogResult.None, editor.DialogResult);

            // Filled, it is saved through SqliteStore, whose SQL is hidden: the failure is logged
            // and the editor stays open.
            address.Text = "http://a.example";
            fields.Controls.OfType<ComboBox>().Single().Text = "Group";
            editor.AcceptButton.PerformClick();
            // Once the field is filled, its error is cleared.
            Assert.Equal(string.Empty, validation.GetError(address));
            Assert.Equal(DialogResult.None, editor.DialogResult);
            Assert.Contains("SqliteStore.AddName", LogFile(true).Substring(errors));
        });

        BufferedListView list = Host().GetItemList();
        list.Items.Clear();
        list.Items.Add(new ListViewItem(new[] { "5", "http://b.example", "-" }) { Tag = 5 });
        list.Items[0].Selected = true;
        // The editor opened for the selected row is expected to show that row's address, which
        // comes from its second column.
        ClickAnswering("mnuHighLighter", editor =>
            Assert.Equal("http://b.example", editor.Controls[0].Controls.OfType<GroupBox>().Single().Controls.OfType<TextBox>().Single().Text));
    }
}
