/*
 * Writes one HTML page per row of a looked-up query for the output name, into a directory named
 * after it. ExportTemplates first calls PrepareOutput, which empties the directory and reads the
 * page template. It then counts the rows for progress reporting and reads them. For each row, it
 * builds the body, excerpt, link and optional per-row template text, fills the template's
 * placeholders and writes the file. SetOutputName must be called first, with a value that parses
 * as an int.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

internal sealed class TemplateExporter
{
    /// <summary>
    /// Used as a directory suffix, appended to SQL text, and passed to int.Parse.
    /// </summary>
    private string outputName;

    public string GetOutputName()
    {
        return outputName;
    }

    public void SetOutputName(string outputName)
    {
        this.outputName = outputName;
    }

    public void ExportTemplates()
    {
        string outputDirectory, template;
        // PrepareOutput runs outside the try block, so its exceptions reach the caller. If the
        // template read fails, the old directory has already been deleted and no new one is
        // created.
        PrepareOutput(out outputDirectory, out template);

        // Also outside the try block: QueryScalar returns an empty string on error, and int.Parse
        // then throws FormatException.
        int total = int.Parse(SqliteStore.QueryScalar(ResourceStrings.LookupString(-811615630) + GetOutputName()));
        int done = 0;
        int lastReported = 0;
        SQLiteDataReader reader = null;
        SQLiteCommand command = null;
        try
        {
            SQLiteConnection connection = new SQLiteConnection();
            connection.ConnectionString = AppPaths.GetConnectionString();
            connection.Open();
            command = new SQLiteCommand(ResourceStrings.LookupString(-811615685) + GetOutputName(), connection);
            reader = command.ExecuteReader();
            if (reader != null)
            {
                while (reader.Read())
                {
                    // Columns are read by position 0..7: file name, title, date, body, summary,
                    // category, link, template id. NULL becomes an empty string, or 0 for the id.
                    string fileName = reader.GetValue(0) != DBNull.Value ? reader.GetString(0) : string.Empty;
                    string title = reader.GetValue(1) != DBNull.Value ? reader.GetString(1) : string.Empty;
                    string dateText = reader.GetValue(2) != DBNull.Value ? reader.GetString(2) : string.Empty;

                    string body = string.Empty;
                    if (reader.GetValue(3) != DBNull.Value)
                    {
                        body = reader.GetString(3);
                        // The same format string wraps the body, with one of two looked-up values
                        // chosen by whether the text is right-to-left.
                        body = FileUtil.IsRightToLeft(body)
                            ? string.Format(ResourceStrings.LookupString(-811615586), ResourceStrings.LookupString(-811616952), body)
                            : string.Format(ResourceStrings.LookupString(-811615586), ResourceStrings.LookupString(-811615579), body);
                    }

                    string summary = reader.GetValue(4) != DBNull.Value ? reader.GetString(4) : string.Empty;
                    // The summary is passed by ref, so what later fills the summary placeholder is
                    // the summary as TakeExcerpt left it.
                    string excerpt = FileUtil.TakeExcerpt(ref summary);

                    string category = reader.GetValue(5) != DBNull.Value ? reader.GetString(5) : string.Empty;

                    string link = string.Empty;
                    if (reader.GetValue(6) != DBNull.Value)
                    {
                        link = reader.GetString(6);
                        // The link fills {0} of the format, and a hash of a fixed prefix joined
                        // with the link is built into it.
                        link = string.Format(ResourceStrings.LookupString(-811616941) + FileUtil.ComputeHash(ResourceStrings.LookupString(-811603389) + link) + ResourceStrings.LookupString(-811616928), link);
                    }

                    // Terms are replaced before rendering, so the render step sees the replaced
                    // text.
                    body = TextFormatter.ReplaceTerms(body, int.Parse(GetOutputName()));
                    body = TextRenderer.Render(body, GetOutputName());

                    int templateId = reader.GetValue(7) != DBNull.Value ? reader.GetInt32(7) : 0;

                    string templateText = string.Empty;
                    int templateIndex = 0;
                    // Only when the setting matches is the row's template loaded. Otherwise its
                    // text stays empty and its index stays 0.
                    if (SettingsStore.GetSetting(ResourceStrings.LookupString(-811614278)).ToLower() == ResourceStrings.LookupString(-811600201))
                    {
                        TemplateRepository.TemplateRecord record = TemplateRepository.GetTemplate(templateId);
                        templateText = TextFormatter.ReplaceTerms(record.Content, int.Parse(GetOutputName()));
                        templateIndex = record.Index;
                    }

                    // The replacements run in this order on the growing text. Text inserted
                    // earlier, for example a title that contains a later placeholder, is itself
                    // replaced by the later steps.
                    string page = template
                        .Replace(ResourceStrings.LookupString(-811616908), templateIndex.ToString())
                        .Replace(ResourceStrings.LookupString(-811616994), excerpt)
                        .Replace(ResourceStrings.LookupString(-811603243), link)
                        .Replace(ResourceStrings.LookupString(-811603227), title)
                        .Replace(ResourceStrings.LookupString(-811616983), summary)
                        .Replace(ResourceStrings.LookupString(-811616965), category)
                        .Replace(ResourceStrings.LookupString(-811616972), link)
                        .Replace(ResourceStrings.LookupString(-811616831), dateText)
                        .Replace(ResourceStrings.LookupString(-811616802), body)
                        .Replace(ResourceStrings.LookupString(-811616797), templateText);

                    // Rows with the same file name overwrite each other's file.
                    File.WriteAllText(outputDirectory + ResourceStrings.LookupString(-811603327) + fileName + ResourceStrings.LookupString(-811603573), FileUtil.PrepareHtml(page), Encoding.GetEncoding(ResourceStrings.LookupString(-811603303)));
                    Thread.Sleep(1);

                    done++;
                    // Integer percent, e.g. for total 250: done 50 gives 20 and is logged; done 51
                    // also gives 20 but matches lastReported and is skipped; done 100 gives 40.
                    // Only multiples of 20 are reported.
                    int percent = done * 100 / total;
                    if (percent > 0 && percent % 20 == 0 && lastReported != percent)
                    {
                        Logger.Write(percent + ResourceStrings.LookupString(-811616779), Logger.LogLevel.Progress);
                        Thread.Sleep(1);
                        lastReported = percent;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // An error ends the export at that row, and the files already written stay.
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (command != null)
            {
                command.Connection.Close();
            }
        }
    }

    private void PrepareOutput(out string outputDirectory, out string template)
    {
        string appDirectory = Path.GetDirectoryName(Application.ExecutablePath);
        // The old directory is deleted before the template is read, and created again only after
        // the read succeeds.
        outputDirectory = appDirectory + ResourceStrings.LookupString(-811603015) + GetOutputName();
        FileUtil.DeleteDirectory(outputDirectory);
        template = File.ReadAllText(appDirectory + ResourceStrings.LookupString(-811616896));
        Directory.CreateDirectory(outputDirectory);
    }
}
