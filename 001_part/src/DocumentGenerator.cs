/*
 * Builds a set of pages for one key and then hands their folder to ProjectRunner. Process reads
 * rows from SQLite, fills the application's page template through a chain of placeholder
 * replacements and writes it into a folder named after Key under the executable's directory. It
 * then runs, in fixed order, the template exporter, the report builder, two table pages, a header
 * page, an optional icon and finally ProjectRunner.Execute. The Load methods each open their own
 * connection and turn query rows into small structs, and the Build methods group those rows into
 * tables. Key must be set before Run, since every query and path is built from it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Holds no state but the key, so each Process call re-reads everything from the database and
/// template files.
/// </summary>
internal sealed class DocumentGenerator
{
    // Instance Variables
    private string cv_subDir;


    /// <summary>
    /// Constructor
    /// </summary>
    public DocumentGenerator()
    {
    }

    #region Properties

    /// <summary>
    /// Getter half of a property written as two overloads; it returns null until Key(string) is
    /// called, and concatenating null into a query or path adds nothing, while int.Parse(null)
    /// throws.
    /// </summary>
    public string Key()
    {
        return cv_subDir;
    }

    /// <summary>
    /// Stores the value as given, with no check; ParseFile_TOC_TOCPosts_TOC passes it to int.Parse,
    /// so it must hold a whole number for that page to be written.
    /// </summary>
    public void Key(string subDir)
    {
        cv_subDir = subDir;
    }

    #endregion

    /// <summary>
    /// With thread true, Process starts on a new foreground thread and Run returns at once, so
    /// errors show up only in the log. With false, the caller blocks until the compile step ends.
    /// </summary>
    public void Run(bool thread)
    {
        if (thread)
        {
            Thread t = new Thread(Process);
            t.Start();
        }
        else
        {
            Process();
        }
    }

    #region Process Options

    /// <summary>
    /// Each of these three helpers builds a fresh worker, passes it the same key and runs it; they
    /// share nothing else with this instance.
    /// </summary>
    private void ExportTemplates()
    {
        TemplateExporter templateExporter = new TemplateExporter();
        templateExporter.SetOutputName(Key());
        templateExporter.ExportTemplates();
    }

    private void BuildReport()
    {
        ReportBuilder reportBuilder = new ReportBuilder();
        reportBuilder.OutputFolder(Key());
        reportBuilder.GenerateFiles();
    }

    /// <summary>
    /// Runs last in Process, because ProjectRunner reads the files the earlier steps wrote into the
    /// key's folder.
    /// </summary>
    private void ProcessCompileCHM()
    {
        ProjectRunner createCHM = new ProjectRunner();
        createCHM.Tag(Key());
        createCHM.Execute();
    }

    //=====================================================
    #endregion

    private void ParseFile_TOC_TOCPosts_TOC(string templateFolder, string outputFolder)
    {
        try
        {
            // The false flag picks the first of the two queries in LoadEntries; the sibling method
            // below passes true and writes a second page from another template.
            string entriesTable = BuildEntriesTable(false);
            // templateFolder is the executable's directory as passed by Process, and the entries
            // table fills the same placeholder that Process fills with the records table.
            string readFile = File.ReadAllText(templateFolder + ResourceStrings.LookupString(-811620306));
            readFile = readFile.Replace(ResourceStrings.LookupString(-811620148), entriesTable);

            ConfigBuilder configBuilder = new ConfigBuilder();
            // int.Parse throws on a non-numeric key; the catch below logs it, this page is not
            // written, and Process still goes on to the next step.
            configBuilder.BlogId(int.Parse(Key()));
            string configText = configBuilder.BuildHtml();
            readFile = readFile.Replace(ResourceStrings.LookupString(-811620131), configText);

            // Every page writer in both classes uses the encoding named by this same resource
            // string.
            File.WriteAllText(outputFolder + ResourceStrings.LookupString(-811620127), FileUtil.TrimWhitespace(readFile), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
            Thread.Sleep(1);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    private void ParseFile_TOC_TOCPosts_TOCPosts(string templateFolder, string outputFolder)
    {
        try
        {
            // Same flow as the page above but with the secondary query and no config block; an
            // empty result replaces the placeholder with an empty string.
            string entriesTable = BuildEntriesTable(true);
            string readFile = File.ReadAllText(templateFolder + ResourceStrings.LookupString(-811620215));
            readFile = readFile.Replace(ResourceStrings.LookupString(-811620148), entriesTable);

            File.WriteAllText(outputFolder + ResourceStrings.LookupString(-811620184), FileUtil.TrimWhitespace(readFile), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
            Thread.Sleep(1);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    private static void ParseFile_TOC_MainPage_Common(string outputFolder)
    {
        try
        {
            // Static because it needs no key: the whole content comes from
            // ProjectRunner.BuildHeader, so each run rewrites the file with the current timestamp.
            File.WriteAllText(outputFolder + ResourceStrings.LookupString(-811620175), FileUtil.TrimWhitespace(ProjectRunner.BuildHeader()), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
            Thread.Sleep(1);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    private void ParseFile_TOC_MainPage_CommonIcon(string outputFolder)
    {
        try
        {
            // A null result means no icon for this key; then no file is written and nothing
            // already in the folder is removed.
            byte[] pngIconBytes = ImportQueue.GetIconBytes(Key());

            if (pngIconBytes != null)
            {
                File.WriteAllBytes(outputFolder + ResourceStrings.LookupString(-811619520), pngIconBytes);
                Thread.Sleep(1);
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    //=====================================================

    private void Process()
    {

        try
        {
            // Both row queries must return something; a null or empty result ends the run quietly,
            // with nothing logged or written.
            List<string> strLines1 = SqliteStore.QueryRow(ResourceStrings.LookupString(-811619504) + Key());

            if (strLines1 == null || strLines1.Count == 0)
                return;

            List<string> strLines2 = SqliteStore.QueryRow(ResourceStrings.LookupString(-811619555) + Key());

            if (strLines2 == null || strLines2.Count == 0)
                return;

            // strLines1 and strLines2 each need at least two values; a shorter row throws
            // IndexOutOfRangeException, which the catch at the end logs before any file is
            // written.
            string curl = strLines1[1];
            string outPath = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811619370) + Key() + ResourceStrings.LookupString(-811619439));
            // SplitSubDirectory takes outPath by reference, so it may change it here; the later
            // replacement inserts that possibly changed value, not the raw query result.
            string outDir = FileUtil.SplitSubDirectory(ref outPath);

            string thisTOC = strLines2[0];
            string charset = strLines2[1];
            string title = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811619396) + Key());
            string firstLine = strLines1[0];
            string linksTable = BuildLinksTable();
            string recordsTable = BuildRecordsTable();
            string templateHTML = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811619739) + Key() + ResourceStrings.LookupString(-811619603));

            // Templates and the output folder are both found under the executable's directory, not
            // the current working directory.
            string currentLocation = Path.GetDirectoryName(Application.ExecutablePath);
            string html = File.ReadAllText(currentLocation + ResourceStrings.LookupString(-811619589));
            // Replacements run in chain order, so text inserted early, such as templateHTML, is
            // searched by every later placeholder; reordering the chain can change the output when
            // a value holds a placeholder token.
            html = html.Replace(ResourceStrings.LookupString(-811616994), outDir)
                       .Replace(ResourceStrings.LookupString(-811619706), templateHTML)
                       .Replace(ResourceStrings.LookupString(-811603243), ResourceStrings.LookupString(-811619690))
                       .Replace(ResourceStrings.LookupString(-811603227), curl);

            string urlPlaceholder = ResourceStrings.LookupString(-811619675);
            // curl is rewritten only for the later urlPlaceholder; the earlier replacement above
            // already inserted it unwrapped. When IsQualified is false the value is wrapped
            // between two resource strings, so the two placeholders can receive different text.
            curl = !FileUtil.IsQualified(curl) ? ResourceStrings.LookupString(-811619659) + curl + ResourceStrings.LookupString(-811621026) : curl;

            html = html.Replace(urlPlaceholder, curl)
                       .Replace(ResourceStrings.LookupString(-811616983), outPath)
                       .Replace(ResourceStrings.LookupString(-811621016), thisTOC)
                       .Replace(ResourceStrings.LookupString(-811621020), charset)
                       .Replace(ResourceStrings.LookupString(-811621006), title)
                       .Replace(ResourceStrings.LookupString(-811616831), firstLine)
                       .Replace(ResourceStrings.LookupString(-811621117), linksTable)
                       .Replace(ResourceStrings.LookupString(-811620148), recordsTable);

            // Creates the folder and writes the main page first, because every later step writes
            // into the returned folder.
            string outputFolder = CreatePostTOCPage(currentLocation, html);

            Logger.Write(ResourceStrings.LookupString(-811621089), Logger.LogLevel.Information);
            Thread.Sleep(1);
            // The ParseFile steps catch and log their own errors, so one failing does not stop the
            // next; an exception that escapes the exporter, report builder or compile step reaches
            // the catch below and skips whatever follows it.
            ExportTemplates();

            Logger.Write(ResourceStrings.LookupString(-811621081), Logger.LogLevel.Information);
            Thread.Sleep(1);
            BuildReport();

            Logger.Write(ResourceStrings.LookupString(-811620920), Logger.LogLevel.Information);
            Thread.Sleep(1);
            // Templates are read from the application folder; pages are written to the blog folder.
            ParseFile_TOC_TOCPosts_TOC(currentLocation, outputFolder);
            ParseFile_TOC_TOCPosts_TOCPosts(currentLocation, outputFolder);

            Logger.Write(ResourceStrings.LookupString(-811620888), Logger.LogLevel.Information);
            Thread.Sleep(1);
            ParseFile_TOC_MainPage_Common(outputFolder);

            Logger.Write(ResourceStrings.LookupString(-811620981), Logger.LogLevel.Information);
            Thread.Sleep(1);
            ParseFile_TOC_MainPage_CommonIcon(outputFolder);

            Logger.Write(ResourceStrings.LookupString(-811620974), Logger.LogLevel.Information);
            Thread.Sleep(1);
            ProcessCompileCHM();
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    /// <summary>
    /// Maps columns 0, 1 and 2 to Url, Stamp and Title; a NULL column leaves that field null. It
    /// never returns null: on error it logs and returns the rows read so far, possibly none.
    /// </summary>
    public List<RecordEntry> LoadRecords()
    {
        List<RecordEntry> allRecords = new List<RecordEntry>();
        SQLiteDataReader reader = null;
        SQLiteCommand cmd = null;
        try
        {
            SQLiteConnection newDbConnection = new SQLiteConnection();
            newDbConnection.ConnectionString = AppPaths.GetConnectionString();
            newDbConnection.Open();
            string sql = ResourceStrings.LookupString(-811620956) + Key() + ResourceStrings.LookupString(-811619439);

            cmd = new SQLiteCommand(sql, newDbConnection);
            reader = cmd.ExecuteReader();
            if (reader != null)
            {
                while (reader.Read())
                {
                    RecordEntry lRow = new RecordEntry();
                    if (reader.GetValue(0) != System.DBNull.Value)
                        lRow.Url = reader.GetString(0);

                    if (reader.GetValue(1) != System.DBNull.Value)
                        lRow.Stamp = reader.GetString(1);

                    if (reader.GetValue(2) != System.DBNull.Value)
                        lRow.Title = reader.GetString(2);

                    allRecords.Add(lRow);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        finally
        {
            if (reader != null)
                reader.Close();

            // Closing through cmd.Connection closes the connection opened above, which has no
            // other reference once the method returns.
            if (cmd != null)
                cmd.Connection.Close();
        }

        return allRecords;
    }

    /// <summary>
    /// secondary picks one of two queries built around Key; both must yield url, stamp, title and
    /// an integer rank in that order, and a NULL rank leaves 0.
    /// </summary>
    public List<TitledEntry> LoadEntries(bool secondary)
    {
        List<TitledEntry> allEntries = new List<TitledEntry>();
        string sql;
        if (!secondary)
        {
            sql = ResourceStrings.LookupString(-811621275) + Key() + ResourceStrings.LookupString(-811620606);
        }
        else
        {
            sql = ResourceStrings.LookupString(-811620450) + Key() + ResourceStrings.LookupString(-811622075);
        }

        SQLiteDataReader reader = null;
        SQLiteCommand cmd = null;
        try
        {
            SQLiteConnection newDbConnection = new SQLiteConnection();
            newDbConnection.ConnectionString = AppPaths.GetConnectionString();
            newDbConnection.Open();

            cmd = new SQLiteCommand(sql, newDbConnection);
            reader = cmd.ExecuteReader();
            if (reader != null)
            {
                while (reader.Read())
                {
                    TitledEntry lRow = new TitledEntry();
                    if (reader.GetValue(0) != System.DBNull.Value)
                        lRow.Url = reader.GetString(0);

                    if (reader.GetValue(1) != System.DBNull.Value)
                        lRow.Stamp = reader.GetString(1);

                    if (reader.GetValue(2) != System.DBNull.Value)
                        lRow.Title = reader.GetString(2);

                    if (reader.GetValue(3) != System.DBNull.Value)
                        lRow.Rank = reader.GetInt32(3);

                    allEntries.Add(lRow);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        finally
        {
            if (reader != null)
                reader.Close();

            if (cmd != null)
                cmd.Connection.Close();
        }

        return allEntries;
    }

    /// <summary>
    /// Column 0 becomes Name and column 1 the integer Position, with a NULL Position left at 0;
    /// like the other loaders it returns an empty list rather than null on failure.
    /// </summary>
    public List<LinkEntry> LoadLinks()
    {
        List<LinkEntry> allLinks = new List<LinkEntry>();
        SQLiteDataReader reader = null;
        SQLiteCommand cmd = null;
        try
        {
            SQLiteConnection newDbConnection = new SQLiteConnection();
            newDbConnection.ConnectionString = AppPaths.GetConnectionString();
            newDbConnection.Open();
            string sql = ResourceStrings.LookupString(-811621924) + Key() + ResourceStrings.LookupString(-811622000);

            cmd = new SQLiteCommand(sql, newDbConnection);
            reader = cmd.ExecuteReader();
            if (reader != null)
            {
                while (reader.Read())
                {
                    LinkEntry lRow = new LinkEntry();
                    if (reader.GetValue(0) != System.DBNull.Value)
                        lRow.Name = reader.GetString(0);

                    if (reader.GetValue(1) != System.DBNull.Value)
                        lRow.Position = reader.GetInt32(1);

                    allLinks.Add(lRow);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        finally
        {
            if (reader != null)
                reader.Close();

            if (cmd != null)
                cmd.Connection.Close();
        }

        return allLinks;
    }

    /// <summary>
    /// Every row uses one three-slot format, filled with the year, the month name or the link in
    /// the first, second or third argument and empty strings elsewhere.
    /// </summary>
    private string BuildRecordsTable()
    {
        try
        {
            List<RecordEntry> records = LoadRecords();
            if (records == null || records.Count == 0)
                return string.Empty;

            string tableStart = ResourceStrings.LookupString(-811622329);
            string tableRows = string.Empty;
            string lastMonth = string.Empty;

            foreach (RecordEntry record in records)
            {
                // Stamp needs at least seven characters, with the year at positions 0 to 3 and a
                // two-digit month at 5 and 6; 2023-07-15 gives year 2023 and month 07, which
                // int.Parse turns into 7 for the month name. A null or shorter stamp throws, and
                // the whole table becomes empty.
                string year = record.Stamp.Substring(0, 4);
                string month = record.Stamp.Substring(5, 2);
                string link = string.Format(ResourceStrings.LookupString(-811622297), record.Title, record.Url);

                // A group is one month of one year.
                if (lastMonth != year + month)
                {
                    lastMonth = year + month;
                    // A year row is written at every month change, not only when the year changes:
                    // stamps 2023-07-01, 2023-07-09, 2023-08-02 give year, month, link, link,
                    // year, month, link. Only consecutive rows are grouped, so out-of-order rows
                    // repeat headings.
                    tableRows += string.Format(ResourceStrings.LookupString(-811622393), year, string.Empty, string.Empty);
                    tableRows += string.Format(ResourceStrings.LookupString(-811622393), string.Empty, PersianDates.GetPersianMonthName(int.Parse(month)), string.Empty);
                }

                tableRows += string.Format(ResourceStrings.LookupString(-811622393), string.Empty, string.Empty, link);
            }

            string tableEnd = ResourceStrings.LookupString(-811617487);
            string table = tableStart + tableRows + tableEnd;
            records.Clear();
            return table;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            // Any failure, including a bad stamp, yields an empty table, so the page is still
            // built with the placeholder removed.
            return string.Empty;
        }
    }

    private string BuildEntriesTable(bool secondary)
    {
        try
        {
            List<TitledEntry> entries = LoadEntries(secondary);
            if (entries == null || entries.Count == 0)
                return string.Empty;

            string tableStart = ResourceStrings.LookupString(-811622329);
            // Unlike the records table, rows start from a resource header and use two four-slot
            // formats: one for the year row and one shared by month and link rows, where link rows
            // put Rank in the fourth slot and heading rows leave it empty.
            string tableRows = ResourceStrings.LookupString(-811622146);
            string lastMonth = string.Empty;

            foreach (TitledEntry entry in entries)
            {
                string year = entry.Stamp.Substring(0, 4);
                string month = entry.Stamp.Substring(5, 2);
                string link = string.Format(ResourceStrings.LookupString(-811622297), entry.Title, entry.Url);

                if (lastMonth != year + month)
                {
                    lastMonth = year + month;
                    tableRows += string.Format(ResourceStrings.LookupString(-811621538), year, string.Empty, string.Empty, string.Empty);
                    tableRows += string.Format(ResourceStrings.LookupString(-811621425), string.Empty, PersianDates.GetPersianMonthName(int.Parse(month)), string.Empty, string.Empty);
                }

                tableRows += string.Format(ResourceStrings.LookupString(-811621425), string.Empty, string.Empty, link, entry.Rank);
            }

            string tableEnd = ResourceStrings.LookupString(-811617487);
            string table = tableStart + tableRows + tableEnd;
            entries.Clear();
            return table;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return string.Empty;
        }
    }

    private string BuildLinksTable()
    {
        try
        {
            List<LinkEntry> links = LoadLinks();
            if (links == null || links.Count == 0)
                return string.Empty;

            string tableStart = ResourceStrings.LookupString(-811621446);
            string tableRows = string.Empty;

            foreach (LinkEntry link in links)
            {
                // The hash of a fixed prefix plus the link name goes into the format string
                // itself, so its braces are doubled to stay literal, and link.Name then fills the
                // {0} slot wherever the surrounding resource strings place it. FormatHTMLToHHK
                // hashes the same prefix and name, so both files name the same page.
                string formattedTitle = FileUtil.ComputeHash(ResourceStrings.LookupString(-811603389) + link.Name).Replace("{", "{{").Replace("}", "}}");
                string title = string.Format(ResourceStrings.LookupString(-811616941) + formattedTitle + ResourceStrings.LookupString(-811616928), link.Name);
                // Position fills the second slot; rows keep the order LoadLinks returned them in.
                tableRows += string.Format(ResourceStrings.LookupString(-811621645), title, link.Position);
            }

            string tableEnd = ResourceStrings.LookupString(-811617487);
            string table = tableStart + tableRows + tableEnd;
            links.Clear();
            return table;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return string.Empty;
        }
    }

    private string CreatePostTOCPage(string currentLocation, string html)
    {
        // The executable's directory plus a resource segment plus Key, the same path ProjectRunner
        // rebuilds as blogLocation; CreateDirectory does nothing if it already exists, so older
        // files there stay unless overwritten.
        string outputFolder = currentLocation + ResourceStrings.LookupString(-811603015) + Key();
        Directory.CreateDirectory(outputFolder);
        File.WriteAllText(outputFolder + ResourceStrings.LookupString(-811623087), FileUtil.TrimWhitespace(html), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
        Thread.Sleep(1);
        // Runs after the main page is written and before any other step writes into the folder.
        FileUtil.PrepareFolder(outputFolder);
        return outputFolder;
    }

    /// <summary>
    /// Plain row holders filled by the loaders; a field skipped because of a NULL column keeps its
    /// default, null or 0.
    /// </summary>
    public struct LinkEntry
    {
        public int Position;
        public string Name;
    }

    public struct RecordEntry
    {
        public string Stamp;
        public string Title;
        public string Url;
    }

    /// <summary>
    /// RecordEntry's fields plus Rank, which only the entries table prints.
    /// </summary>
    public struct TitledEntry
    {
        public string Stamp;
        public string Title;
        public string Url;
        public int Rank;
    }
}
