/*
 * Writes input files into the key's folder under the executable's directory and then runs an
 * external compiler there. Execute checks a database value first, then runs FormatHTMLToHHC,
 * CreateTOC and FormatHTMLToHHK, which read rows through DocumentGenerator and write into that
 * folder, and last CompileAndMakeCHM, which starts the process in it. The process and two
 * output-draining threads share cv_Process and its stdout reader. Settings then decide whether
 * files are deleted and whether the folder and result are opened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

internal sealed class ProjectRunner
{
    // Instance Variables
    private Process cv_Process;

    /// <summary>
    /// Fixed at construction to the executable's directory; every path in this class starts here,
    /// matching DocumentGenerator's output folder.
    /// </summary>
    private readonly string cv_ApplicationLocation = Path.GetDirectoryName(Application.ExecutablePath);
    private string cv_CurrentBlogSubDir;

    public ProjectRunner()
    {
    }

    /// <summary>
    /// Same getter and setter pair as DocumentGenerator.Key; the value names the folder and goes
    /// into every query, so it must be set before Execute.
    /// </summary>
    public string Tag()
    {
        return this.cv_CurrentBlogSubDir;
    }

    public void Tag(string subDir)
    {
        this.cv_CurrentBlogSubDir = subDir;
    }

    public void Execute()
    {

        // int.Parse is not guarded here, so a null or non-numeric result throws out of Execute to
        // the caller. A value of 0 skips everything and any other number proceeds.
        int hasVerified = int.Parse(SqliteStore.QueryScalar(ResourceStrings.LookupString(-811606175) + Tag()));

        if (hasVerified == 0)
            return;

        // The three writers each log and swallow their own errors, so the compiler still runs when
        // one of them fails or writes nothing.
        FormatHTMLToHHC();
        CreateTOC();
        FormatHTMLToHHK();
        CompileAndMakeCHM();
    }

    public static string FindHelpCompilerFolder()
    {
        try
        {
            // Registry.GetValue returns the null default both when the key is missing and when the
            // value is; a stored value that is not a string makes the cast throw, and the catch
            // turns that into an empty result.
            string htmlHelpDir = (string)Microsoft.Win32.Registry.GetValue(ResourceStrings.LookupString(-811606232), ResourceStrings.LookupString(-811606038), null);

            if (htmlHelpDir == null)
            {
                Logger.Write(ResourceStrings.LookupString(-811606023), Logger.LogLevel.Error);
                htmlHelpDir = String.Empty;
            }

            // An empty directory from the step above is checked too, so a missing registry value
            // logs two errors before the fallback.
            string expectedHHCFile = htmlHelpDir + ResourceStrings.LookupString(-811606097);
            if (!File.Exists(expectedHHCFile))
            {
                Logger.Write(ResourceStrings.LookupString(-811606088) + expectedHHCFile + ResourceStrings.LookupString(-811606461), Logger.LogLevel.Error);
                htmlHelpDir = String.Empty;
            }

            // The fallback checks for one file under the working folder but returns a folder built
            // from a different resource string; an empty result makes CompileAndMakeCHM return
            // without compiling.
            if (htmlHelpDir == String.Empty)
            {
                if (File.Exists(FileUtil.GetWorkingFolder() + ResourceStrings.LookupString(-811606438)))
                {
                    htmlHelpDir = FileUtil.GetWorkingFolder() + ResourceStrings.LookupString(-811606408);
                }
            }

            return htmlHelpDir;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }

        return string.Empty;
    }

    private void CompileAndMakeCHM()
    {
        try
        {
            Logger.Write(ResourceStrings.LookupString(-811606522), Logger.LogLevel.Status);

            // The folder DocumentGenerator.CreatePostTOCPage created; it goes into the compiler's
            // arguments and is also its working directory.
            string blogLocation = cv_ApplicationLocation + ResourceStrings.LookupString(-811603015) + Tag();
            string htmlHelpDir = FindHelpCompilerFolder();

            if (htmlHelpDir == string.Empty)
                return;

            string outLine;
            cv_Process = new System.Diagnostics.Process();
            cv_Process.StartInfo.FileName = System.IO.Path.Combine(htmlHelpDir, ResourceStrings.LookupString(-811606495));
            cv_Process.StartInfo.Arguments = ResourceStrings.LookupString(-811605537) + blogLocation + ResourceStrings.LookupString(-811606477);
            cv_Process.StartInfo.CreateNoWindow = true;
            cv_Process.StartInfo.WorkingDirectory = blogLocation;
            // UseShellExecute must be false for the standard streams to be redirected.
            cv_Process.StartInfo.UseShellExecute = false;
            cv_Process.StartInfo.RedirectStandardOutput = true;
            cv_Process.StartInfo.RedirectStandardError = true;

            bool started = cv_Process.Start();

            if (started)
            {
                // Separate threads drain stdout and stderr so that neither pipe fills and blocks
                // the compiler while WaitForExit is pending. This method's own loop reads stdout
                // as well; both lock the reader, so each stdout line reaches whichever locks it first.
                Thread t = new Thread(PrintStandardOutputStreamToDebugMessage);
                t.Start();
                t = new Thread(PrintStandardErrorStreamToDebugMessage);
                t.Start();

                System.IO.StreamReader myOutput = cv_Process.StandardOutput;
                try
                {
                    while (true)
                    {
                        lock (myOutput) { if (myOutput.EndOfStream) break; outLine = myOutput.ReadLine(); }
                        if (!string.IsNullOrEmpty(outLine))
                        {
                            Logger.Write(outLine, Logger.LogLevel.Trace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(ex + ResourceStrings.LookupString(-811606334) + Tag(), Logger.LogLevel.Error);
                }
            }
            // Blocks this thread until the compiler process ends, then releases it.
            cv_Process.WaitForExit();
            cv_Process.Close();

            // The setting is lower-cased before comparing, so its stored letter case does not
            // matter.
            if (SettingsStore.GetSetting(ResourceStrings.LookupString(-811606319)).ToLower() == ResourceStrings.LookupString(-811600201))
            {
                // Only top-level files are listed, so subfolders survive; each file whose name
                // lacks the resource suffix is deleted, which can include the pages both classes
                // wrote.
                string[] fileItems = Directory.GetFiles(blogLocation);

                foreach (string fileName in fileItems)
                {
                    if (!fileName.EndsWith(ResourceStrings.LookupString(-811606277)))
                        File.Delete(fileName);
                }
            }
            
            if (SettingsStore.GetSetting(ResourceStrings.LookupString(-811606288)).ToLower() == ResourceStrings.LookupString(-811600201))
            {
                if (Directory.Exists(blogLocation))
                {
                    // Process.Start on a folder path opens it through the shell; the result file
                    // is opened the same way, but only if it exists.
                    Process.Start(blogLocation);
                }

                // Tag() is put into a {0} placeholder in the resource string; blogLocation is
                // added after formatting, so a brace in it is kept as it is.
                string chmFile = blogLocation + string.Format(ResourceStrings.LookupString(-811606375), Tag());

                if (File.Exists(chmFile))
                {
                    Process.Start(chmFile);
                }
            }

            Logger.Write(ResourceStrings.LookupString(-811606354), Logger.LogLevel.Success);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    private void PrintStandardErrorStreamToDebugMessage()
    {
        try
        {
            if (cv_Process == null)
                return;

            // stderr is read only by this thread, so no lock is taken; each non-empty line is
            // logged at Error level until the stream ends.
            System.IO.StreamReader myError = cv_Process.StandardError;
            while (!myError.EndOfStream)
            {
                string errLine = myError.ReadLine();
                if (!string.IsNullOrEmpty(errLine))
                {
                    Logger.Write(errLine, Logger.LogLevel.Error);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    /// <summary>
    /// Thread body for draining stdout, which logs each non-empty line at trace level. It shares
    /// the reader with the loop in CompileAndMakeCHM, one read at a time under the reader's lock.
    /// </summary>
    private void PrintStandardOutputStreamToDebugMessage()
    {
        try
        {
            if (cv_Process == null)
                return;

            System.IO.StreamReader myOutput = cv_Process.StandardOutput;
            while (true)
            {
                string outLine;
                lock (myOutput) { if (myOutput.EndOfStream) break; outLine = myOutput.ReadLine(); }
                if (!string.IsNullOrEmpty(outLine))
                {
                    Logger.Write(outLine, Logger.LogLevel.Trace);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    private void FormatHTMLToHHC()
    {
        try
        {
            
            string strHHCText;
            // The template comes from the executable's directory, and two placeholders are filled:
            // one from a key-scoped query, one with Tag itself.
            strHHCText = File.ReadAllText(cv_ApplicationLocation + ResourceStrings.LookupString(-811606337));

            string requestTimeTaken = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811603265) + Tag());
            string hhcTag = strHHCText.Replace(ResourceStrings.LookupString(-811607739), requestTimeTaken).Replace(ResourceStrings.LookupString(-811607728), Tag());

            string blogLocation = cv_ApplicationLocation + ResourceStrings.LookupString(-811603015) + Tag();
            // Needs the key's folder to exist; when Execute runs without DocumentGenerator.Process
            // having created it, WriteAllText throws and the catch only logs it.
            File.WriteAllText(blogLocation + ResourceStrings.LookupString(-811607698), FileUtil.TrimWhitespace(hhcTag), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
            System.Threading.Thread.Sleep(1);
            Logger.Write(ResourceStrings.LookupString(-811607682), Logger.LogLevel.Information);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    private void FormatHTMLToHHK()
    {
        try
        {
            string hhkFileContent1 = ResourceStrings.LookupString(-811607781);
            string hhkFileContent2 = ResourceStrings.LookupString(-811607938);
            string hhkFileData = string.Empty;

            DocumentGenerator blogDB = new DocumentGenerator();
            blogDB.Key(Tag());
            List<DocumentGenerator.LinkEntry> queryResultLinks = blogDB.LoadLinks();
            // With no links no file is written here at all, and anything already in the folder is
            // left as it is.
            if (queryResultLinks == null || queryResultLinks.Count == 0)
                return;

            foreach (DocumentGenerator.LinkEntry linksData in queryResultLinks)
            {
                // The page name is a resource prefix, the hash of the same fixed prefix and name
                // BuildLinksTable uses, and a resource suffix, so entries here point at the pages
                // that table names.
                string pageName = ResourceStrings.LookupString(-811603019) + FileUtil.ComputeHash(ResourceStrings.LookupString(-811603389) + linksData.Name) + ResourceStrings.LookupString(-811603573);
                hhkFileData += String.Format(ResourceStrings.LookupString(-811607862), FileUtil.ToFileName(linksData.Name), pageName);
            }

            string tablehtml = hhkFileContent1 + hhkFileData + hhkFileContent2;

            queryResultLinks.Clear();

            string blogLocation = cv_ApplicationLocation + ResourceStrings.LookupString(-811603015) + Tag();
            File.WriteAllText(blogLocation + ResourceStrings.LookupString(-811607186), FileUtil.TrimWhitespace(tablehtml), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
            System.Threading.Thread.Sleep(1);
            Logger.Write(ResourceStrings.LookupString(-811607171), Logger.LogLevel.Information);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    public static string BuildHeader()
    {
        // Joins fixed resource text with the current timestamp and today's date from PersianDates,
        // so each call returns a fresh value.
        return ResourceStrings.LookupString(-811607271) + FileUtil.GetTimestamp() + ResourceStrings.LookupString(-811608847) + PersianDates.GetPersianToday() + ResourceStrings.LookupString(-811608944);
    }

    private void CreateTOC()
    {
        try
        {
            string tocHTML1 = ResourceStrings.LookupString(-811608311);
            string tocHTML2 = string.Empty;

            // The setting picks which closing text follows the body when records exist.
            if (SettingsStore.GetSetting(ResourceStrings.LookupString(-811608346)).ToLower() == ResourceStrings.LookupString(-811600201))
            {
                tocHTML2 = ResourceStrings.LookupString(-811608437);
            }
            else
            {
                tocHTML2 = ResourceStrings.LookupString(-811609662);
            }

            DocumentGenerator blogDB = new DocumentGenerator();
            blogDB.Key(Tag());
            List<DocumentGenerator.RecordEntry> queryResultLinks = blogDB.LoadRecords();

            // No records means no file is written, but Execute still goes on to compile.
            if (queryResultLinks == null || queryResultLinks.Count == 0)
                return;

            string tocBody = string.Empty;
            string lastGeneratedMonth = string.Empty;
            string lastGeneratedYear = string.Empty;

            bool first = true;
            // first keeps the year-closing text from appearing before the very first year;
            // toc_Heading_LoopOnlyOnce marks the first month of each year so it gets a different
            // opener from the months after it.
            bool toc_Heading_LoopOnlyOnce = true;

            foreach (DocumentGenerator.RecordEntry monthlyPostsData in queryResultLinks)
            {
                string tmpYearGenerated = monthlyPostsData.Stamp.Substring(0, 4);
                string tmpMonthGenerated = monthlyPostsData.Stamp.Substring(5, 2);

                // A new group starts when the month or the year changes.
                if (lastGeneratedMonth != tmpMonthGenerated || lastGeneratedYear != tmpYearGenerated)
                {
                    lastGeneratedMonth = tmpMonthGenerated;

                    if (lastGeneratedYear != tmpYearGenerated)
                    {
                        if (!first)
                        {
                            tocBody += ResourceStrings.LookupString(-811609724);
                        }
                        tocBody += String.Format(ResourceStrings.LookupString(-811609686), tmpYearGenerated);

                        lastGeneratedYear = tmpYearGenerated;
                        first = false;
                        toc_Heading_LoopOnlyOnce = true;
                    }

                    if (toc_Heading_LoopOnlyOnce)
                    {
                        tocBody += ResourceStrings.LookupString(-811610060);
                        toc_Heading_LoopOnlyOnce = false;
                    }
                    else
                    {
                        tocBody += ResourceStrings.LookupString(-811609920);
                    }

                    tocBody += string.Format(ResourceStrings.LookupString(-811609901), PersianDates.GetPersianMonthName(int.Parse(tmpMonthGenerated)));
                }

                // Each record adds one line from its Url, passed through DateUtil.Format and
                // FileUtil.ToFileName, and its title.
                tocBody += string.Format(ResourceStrings.LookupString(-811609316), FileUtil.ToFileName(DateUtil.Format(monthlyPostsData.Url)), monthlyPostsData.Title);
            }

            // Stamps 2023-07, 2023-08, 2024-01 give year 2023, first-month opener, month 7 label,
            // post; month separator, month 8 label, post; year closing, year 2024, first-month
            // opener, month 1 label, post; then this closing text.
            if (tocBody != string.Empty)
            {
                tocBody += ResourceStrings.LookupString(-811609166);
            }

            string tocPostGenerated = tocHTML1 + tocBody + tocHTML2;
            queryResultLinks.Clear();

            string blogLocation = cv_ApplicationLocation + ResourceStrings.LookupString(-811603015) + Tag();
            File.WriteAllText(blogLocation + ResourceStrings.LookupString(-811609522), FileUtil.TrimWhitespace(tocPostGenerated), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
            System.Threading.Thread.Sleep(1);
            Logger.Write(ResourceStrings.LookupString(-811609505), Logger.LogLevel.Information);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }
}
