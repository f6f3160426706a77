/*
 * Imports one post of a blog's feed. The setters must give the position, blog address, feed
 * address and output folder before Import runs. Import downloads the feed, parses it and reads its
 * single item. It stores the item through SqliteStore unless an item with the same description
 * hash already exists. Import returns a boxed bool: true when the post was stored or already
 * present, false when the download, parse, a required field or the insert failed, or an exception
 * occurred. WorkQueue runs it as a pool work item and stops at the first false.
 */
using System;
using DotBits.Configuration;

internal sealed class FeedImporter
{
    private int position;
    private string url;
    private string feedUrl;
    private string outputFolder;

    public int GetPosition()
    {
        return position;
    }

    public void SetPosition(int position)
    {
        this.position = position;
    }

    public string GetUrl()
    {
        return url;
    }

    public void SetUrl(string url)
    {
        this.url = url;
    }

    public string GetFeedUrl()
    {
        return feedUrl;
    }

    public void SetFeedUrl(string feedUrl)
    {
        this.feedUrl = feedUrl;
    }

    public string GetOutputFolder()
    {
        return outputFolder;
    }

    public void SetOutputFolder(string outputFolder)
    {
        this.outputFolder = outputFolder;
    }

    /// <summary>
    /// state is ignored. It exists only so the method fits a work-item callback.
    /// </summary>
    public object Import(object state)
    {
        try
        {
            Logger.Write(ResourceStrings.LookupString(-811616119) + GetUrl(), Logger.LogLevel.Info);

            RequestContext request = new RequestContext();
            request.SetAddress(GetFeedUrl());
            // An empty response counts as a failed download, and nothing is parsed.
            string content = request.Fetch(string.Empty).ToString();
            if (content == string.Empty)
            {
                Logger.Write(ResourceStrings.LookupString(-811600448) + GetFeedUrl() + ResourceStrings.LookupString(-811600502), Logger.LogLevel.Error);
                return false;
            }

            RssFeed feed = FeedParser.Parse(content);
            // A null parse is rejected, and so is a channel that names a generator other than the
            // expected one. A channel with no generator passes, which is why the null-channel
            // check follows separately.
            if (feed == null || (feed.channel != null && feed.channel.generator != null && feed.channel.generator != ResourceStrings.LookupString(-811600511)))
            {
                Logger.Write(ResourceStrings.LookupString(-811600493), Logger.LogLevel.Error);
                return false;
            }
            if (feed.channel == null)
            {
                Logger.Write(ResourceStrings.LookupString(-811616097) + GetFeedUrl() + ResourceStrings.LookupString(-811600502), Logger.LogLevel.Error);
                return false;
            }
            if (feed.channel.item == null)
            {
                Logger.Write(ResourceStrings.LookupString(-811615437) + content, Logger.LogLevel.Error);
                return false;
            }

            // Only one item is read. The feed address built by WorkQueue asks for max-results=1
            // starting at this position.
            var item = feed.channel.item;
            string title = item.title;
            string link = item.link;
            string description = item.description;
            string author = item.author;
            // A missing guid becomes an empty string. Splitting it gives one part, so the else
            // branch logs and fileName stays empty, but the post is still stored.
            string guid = item.guid != null ? item.guid.Value : string.Empty;

            // A guid with exactly two hyphens, e.g. "a-b-c", gives three parts. The third part,
            // "c", goes into the file name between the output folder and two looked-up strings.
            // Any other count leaves fileName empty.
            string[] guidParts = guid.Split('-');
            string fileName = string.Empty;
            if (guidParts.Length == 3)
            {
                fileName = GetOutputFolder() + ResourceStrings.LookupString(-811615424) + guidParts[2] + ResourceStrings.LookupString(-811615405);
            }
            else
            {
                Logger.Write(ResourceStrings.LookupString(-811615479) + GetFeedUrl() + ResourceStrings.LookupString(-811600502), Logger.LogLevel.Error);
            }

            string published = PersianDates.ToPersianDateText(item.pubDate);

            string category = ResourceStrings.LookupString(-811615455);
            // Only the first category counts. Without one, the looked-up default stays.
            if (item.category != null && item.category[0].Value != null)
            {
                category = item.category[0].Value;
            }

            // The summary stands in for a missing description. With neither, the item cannot be
            // hashed and the import fails.
            if (description == null && item.summary != null && item.summary.Value != null)
            {
                description = item.summary.Value;
            }
            if (description == null)
            {
                Logger.Write(ResourceStrings.LookupString(-811615437) + content, Logger.LogLevel.Error);
                return false;
            }

            // The description's hash is the duplicate key. A post whose description hashes the
            // same as a stored one is not inserted again, yet true is returned, so the caller goes
            // on to the next position.
            string hash = FileUtil.ComputeHash(description);
            string existingId = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811615265) + hash + ResourceStrings.LookupString(-811600794));
            if (!string.IsNullOrEmpty(existingId))
            {
                string existingTitle = SqliteStore.QueryScalar(ResourceStrings.LookupString(-811615351) + existingId);
                if (link != null)
                {
                    Logger.Write(ResourceStrings.LookupString(-811615671) + existingTitle + ResourceStrings.LookupString(-811606548), Logger.LogLevel.Error);
                }
                // The lower-cased setting is compared with a looked-up value. Only on a match is
                // the host told about this already-stored position.
                if (SettingsStore.GetSetting(ResourceStrings.LookupString(-811615049)).ToLower() == ResourceStrings.LookupString(-811600201) && ApplicationHost.Instance != null)
                {
                    ApplicationHost.Instance.ReportExisting(GetPosition());
                }
                return true;
            }

            // A failed insert falls through to return false.
            if (SqliteStore.InsertItem(GetPosition(), content, hash, title, link, description, author, published, category, fileName))
            {
                Logger.Write(ResourceStrings.LookupString(-811616119) + GetUrl() + ResourceStrings.LookupString(-811600251) + title + ResourceStrings.LookupString(-811615641), Logger.LogLevel.Success);
                // After each stored post, a new ImportJob refresh is started with its status
                // column shown.
                ImportJob job = new ImportJob();
                job.ShowStatusColumn(true);
                job.StartRefresh();
                return true;
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and turns into false, which ends the caller's loop for this
            // blog.
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        return false;
    }
}
