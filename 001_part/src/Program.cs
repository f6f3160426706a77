/*
 * Starts the Windows Forms application, writes one HTML page per label, and records log messages.
 * Main hooks the exception events to Logger before ApplicationHost runs, so later failures end up
 * in the log. ReportBuilder reads a template from the executable folder and creates an output
 * folder named by its stored value. For each label from DocumentGenerator it fills the template
 * with links read from usrPageCat. Logger.WriteLog shows each message in the on-screen log list
 * through UiLogger and appends it to a text file beside the executable. It swallows its own
 * failures, so catch blocks can call it freely.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using DotBits.Configuration;

static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        //catch all for show form
        Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
        // This mode has to be set before any window is created; it sends UI-thread exceptions to
        // the ThreadException handler above instead of the default error dialog.
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        // Catches exceptions from other threads too; the handler only logs, and the process still
        // ends afterward.
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        //other run
        Application.EnableVisualStyles();
        // Like the exception mode, this must run before the first window is created in the
        // process.
        Application.SetCompatibleTextRenderingDefault(false);
        
        //
        Application.Run(new ApplicationHost());
        
    }

    static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        Logger.WriteLog(e.ExceptionObject.ToString(), Logger.LogLevel.ErorrCore);
    }

    static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        Logger.WriteLog(e.Exception.ToString(), Logger.LogLevel.ErorrCore);
    }
}

/// <summary>
/// The field named blogId holds the value set through OutputFolder. That one value names the output
/// folder, keys the DocumentGenerator and is bound as the blog id in each label query.
/// </summary>
sealed class ReportBuilder
{
    string blogId;
    /// <summary>
    /// get output folder
    /// </summary>
    /// <returns></returns>
    public string OutputFolder()
    {
        return blogId;
    }

    /// <summary>
    /// set output folder
    /// </summary>
    /// <param name="value"></param>
    public void OutputFolder(string value)
    {
        blogId = value;
    }

    /// <summary>
    /// read the template and prepare the output folder
    /// </summary>
    void CreateFiles(out string template, out string outputDir)
    {
        //
        //build templ
        string strRootPath = Path.GetDirectoryName(Application.ExecutablePath);
        // The template must exist beside the executable; if reading fails, GenerateFiles logs the
        // error and writes no pages.
        template = File.ReadAllText(strRootPath + @"\POST AND COMMENT TEMPLATE.xml");
        outputDir = strRootPath + @"\" + OutputFolder();
        Directory.CreateDirectory(outputDir);
        FileUtil.CreateCssJs(outputDir);

    }

    /// <summary>
    /// create one page for each link entry
    /// </summary>
    public void GenerateFiles()
    {
        try
        {
            //
            string strTemplate, outputDir;
            CreateFiles(out strTemplate, out outputDir);

            //
            //
            DocumentGenerator generator = new DocumentGenerator();
            generator.Key(OutputFolder());
            List<DocumentGenerator.LinkEntry> lst = generator.LoadLinks();

            //foreach
            foreach (DocumentGenerator.LinkEntry item in lst)
            {
                //
                string fileName = "label" + FileUtil.ComputeHash("_" + item.Name) + ".htm";
                // Parameters carry the blog id and label, so label text needs no quoting; the page
                // file name comes from a hash of the label, so the same label always maps to the
                // same file.
                string query = @"SELECT [PostUrl], [Title] FROM [usrPageCat] where [BlogId] = @blogId and [Label] = @label";
                string strLinks = string.Empty;

                SQLiteDataReader dr = null;
                SQLiteCommand cmd = null;
                try
                {
                    using (SQLiteConnection conn = new SQLiteConnection())
                    {
                        conn.ConnectionString = AppPaths.GetConnectionString();
                        conn.Open();
                        cmd = new SQLiteCommand(query, conn);
                        cmd.Parameters.AddWithValue("@blogId", OutputFolder());
                        cmd.Parameters.AddWithValue("@label", item.Name);
                        dr = cmd.ExecuteReader();
                        if (dr != null)
                        {
                            while (dr.Read())
                            {
                                string url = string.Empty;
                                if (dr.GetValue(0) != DBNull.Value)
                                { url = dr.GetString(0); }

                                string title = string.Empty;
                                if (dr.GetValue(1) != DBNull.Value)
                                { title = dr.GetString(1); }

                                // Each row becomes one list item with address and title
                                // HTML-encoded; the address is used as stored, and null columns
                                // give empty text.
                                strLinks += string.Format(@"<li><a href=""{0}"">{1}</a></li>", WebUtility.HtmlEncode(url), WebUtility.HtmlEncode(title));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed query for one label is logged, and the page is still written with
                    // whatever links were read before the failure, possibly none.
                    Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
                }
                finally
                {
                    if (dr != null) dr.Dispose();
                    if (cmd != null) cmd.Dispose();
                }

                //
                string tempContent = strTemplate.Replace(@"#title#", WebUtility.HtmlEncode(item.Name))
                    .Replace(@"#header#", WebUtility.HtmlEncode(item.Name))
                    .Replace(@"#content#", strLinks);

                //create file
                File.WriteAllText(outputDir + @"\" + fileName,
                    FileUtil.ReplaceWrongPersianArabChar(tempContent),
                    System.Text.Encoding.GetEncoding("UTF-8"));

                //wait a little
                System.Threading.Thread.Sleep(1);

                //
                Logger.WriteLog(@"Save :" + item.Name + @" Done!", Logger.LogLevel.SchedulerForDbBackUp);
            }

        }
        catch (Exception ex)
        {
            // Failures outside the per-label query, such as the template read or a file write,
            // stop the pages for all remaining labels.
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
     
    }

}//end class

sealed partial class Logger
{
    /// <summary>
    /// write to log
    /// </summary>
    /// <param name="content">item</param>
    /// <param name="level">log level</param>
    public static void WriteLog(object content, Logger.LogLevel level)
    {
        // Any failure inside, including in the file write, is swallowed so logging never throws
        // back into the caller.
        try
        {

            //
            //
            //
            switch (level)
            {
                // Each level picks a UiLogger method whose number becomes the image index of the
                // row in the log list; e.g. ErorrCore shows image 1 and Infomartion image 2. A
                // level without a case here reaches only the file.
                case Logger.LogLevel.Normal:
                    UiLogger.LogLevel0(content.ToString());
                    break;
                case Logger.LogLevel.Infomartion:
                    UiLogger.LogLevel2(content.ToString());
                    break;
                case Logger.LogLevel.ErorrCore:
                    UiLogger.LogLevel1(content.ToString());
                    break;
                case Logger.LogLevel.Tracker:
                    UiLogger.LogLevel3(content.ToString());
                    break;
                case Logger.LogLevel.Scheduler:
                    UiLogger.LogLevel4(content.ToString());
                    break;
                case Logger.LogLevel.SchedulerForPostComment:
                    UiLogger.LogLevel5(content.ToString());
                    break;
                case Logger.LogLevel.SchedulerForDbBackUp:
                    UiLogger.LogLevel6(content.ToString());
                    break;
                case Logger.LogLevel.PostComment:
                    UiLogger.LogLevel7(content.ToString());
                    break;
                case Logger.LogLevel.Comment:
                    UiLogger.LogLevel8(content.ToString());
                    break;
                case Logger.LogLevel.HeaderSettings:
                    UiLogger.LogLevel9(content.ToString());
                    break;
            }


            //
            //
            //
            String item = "";
            try
            {
                // The line reads "[", the date text, "-", the hour and minute, "]-[", the content
                // and "]", e.g. "[<date>-14:05]-[Save :x Done!]".
                object[] line = new object[7];
                line[0] = "[";
                line[1] = PersianDates.GetPersianToday();
                line[2] = "-";
                line[3] = DateTime.Now.ToString("HH:mm");
                line[4] = "]-[";
                line[5] = content;
                line[6] = "]";
                item = String.Concat(line);
            }
            catch (Exception ex)
            {
                // If composing the line throws, this variant appends the exception after " -- ". A
                // second failure here falls through to the outer catch, and the file line is lost.
                object[] line = new object[8];
                line[0] = "[";
                line[1] = PersianDates.GetPersianToday();
                line[2] = "-";
                line[3] = DateTime.Now.ToString("HH:mm");
                line[4] = "]";
                line[5] = content;
                line[6] = " -- ";
                line[7] = ex;
                item = String.Concat(line);
            }

            //
            string strFile;
            // Errors go to their own file; every other level shares a second file.
            if (level == Logger.LogLevel.ErorrCore)
            {
                strFile = Application.StartupPath + @"\BloggerToCHM_ERORR.txt";
            }
            else
            {
                strFile = Application.StartupPath + @"\BloggerToCHM_USER_INFO.txt";
            }
            //
            //
            FileInfo fi = new FileInfo(strFile);
            if (fi.Exists)
            {
                // Once a file reaches 100,000,000 bytes it is deleted, so this write starts a new
                // file and the older lines are gone.
                if (fi.Length >= 100000000)
                { File.Delete(strFile); }
            }


            
            
            // Append mode creates the file when missing and writes at its end; Close also closes
            // the underlying FileStream.
            FileStream file = new FileStream(strFile, FileMode.Append, FileAccess.Write);
            StreamWriter writer = new StreamWriter(file);
            writer.BaseStream.Seek(0, SeekOrigin.End);
            writer.Write(item);
            writer.Write(Environment.NewLine);
            writer.Flush();
            writer.Close();


        }
        catch (Exception)
        {
        }
    }
}
