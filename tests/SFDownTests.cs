/*
 * Tests the SourceForge helpers: direct mirror links built from a download URL, probing mirrors
 * for the first one that answers, a project's canonical URL and numeric id, the downloader, and a
 * task scheduler with a concurrency limit. A LocalServer on the loopback address serves fixed
 * bytes per path, so the network calls stay on this machine. WithMirrors swaps the shared
 * SfMirrors.Mirrors list for the length of one test and then puts the old list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SFDown.Common.Net;
using SFDown.Common.Threading;
using SFDown.Infrastructure.Core;
using Xunit;

public class SFDownTests
{
    const string DownloadUrl = "http://sourceforge.net/projects/foo/files/a/b.zip/download";

    // A server on 127.0.0.1 that answers GET and HEAD with the bytes kept for a path, else 404.
    sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Keyed by the request's absolute path, still percent-encoded as in the URL; fill it
        /// before making requests, since the serving thread reads it without locking.
        /// </summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>
        /// Field initializers run before the constructor body, so Port is set when the prefix is
        /// added.
        /// </summary>
        public readonly int Port = FreePort();

        public LocalServer()
        {
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            // Requests are served one at a time on a background thread, which does not keep the
            // test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body;
                    if (!Files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                        context.Response.StatusCode = 404;
                    else
                    {
                        context.Response.ContentLength64 = body.Length;
                        // HEAD gets the Content-Length header but no body, which lets a size probe
                        // see 1234 or 100000 without transferring the bytes.
                        if (context.Request.HttpMethod != "HEAD")
                            context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // the listener was closed
            }
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + Port + path;
        }

        public void Dispose()
        {
            // Closing the listener makes the blocked GetContext throw, which ends Serve through
            // its catch.
            listener.Close();
        }
    }

    // A port nothing listens on.
    static int FreePort()
    {
        // Binding to port 0 makes the system choose an unused port, which is read back from
        // LocalEndpoint and then released by Stop.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static void WithMirrors(Action run, params string[] mirrors)
    {
        // The previous list is restored in finally even if an assertion inside run throws, so
        // later tests see the original mirrors.
        IList<string> saved = SfMirrors.Mirrors;
        SfMirrors.Mirrors = mirrors;
        try
        {
            run();
        }
        finally
        {
            SfMirrors.Mirrors = saved;
        }
    }

    [Fact]
    public void DirectLinksAreOnePerMirrorFromTheSameAddress()
    {
        WithMirrors(() =>
            Assert.Equal(new[]
                {
                    "http://127.0.0.1:8006/project/foo/files/download%201.zip",
                    "http://heanet.dl.sourceforge.net/project/foo/files/download%201.zip"
                },
                SfDirectLinkGen.GetDirectLinks("http://sourceforge.net/projects/foo/files/files/download%201.zip/download")),
            "127.0.0.1:8006", "heanet.dl.sourceforge.net");
        // With no mirrors passed, no links are built, and the first-working search throws
        // NotSupportedException instead of returning null.
        WithMirrors(() =>
        {
            Assert.Empty(SfDirectLinkGen.GetDirectLinks(DownloadUrl));
            Assert.Throws<NotSupportedException>(() => SfDirectLinkGen.GetFirstWorkingDirectLink(DownloadUrl));
        });
    }

    [Fact]
    public void FirstWorkingMirrorGivesLinkAndSizeElseNull()
    {
        using (LocalServer server = new LocalServer())
        {
            server.Files["/project/foo/a/b.zip"] = new byte[1234];
            // dead names a port with nothing listening, so that mirror fails and the search must
            // move on to the live server listed after it.
            string dead = "127.0.0.1:" + FreePort();
            WithMirrors(() =>
            {
                Tuple<string, long> working = SfDirectLinkGen.GetFirstWorkingDirectLink(DownloadUrl);
                Assert.Equal(server.Url("/project/foo/a/b.zip"), working.Item1);
                Assert.Equal(1234, working.Item2);
            }, dead, "127.0.0.1:" + server.Port);
            // When every listed mirror fails, the result is null rather than an exception, unlike
            // the case with no mirrors.
            WithMirrors(() => Assert.Null(SfDirectLinkGen.GetFirstWorkingDirectLink(DownloadUrl)), dead);
        }
    }

    [Fact]
    public void ProjectUrlFromPathOrSubdomainAndOnlyForSourceForge()
    {
        Assert.Equal("http://sourceforge.net/projects/foo/", SfProjectInfo.GetCorrectProjectUrl(DownloadUrl));
        Assert.Equal("http://sourceforge.net/projects/foo/", SfProjectInfo.GetCorrectProjectUrl("https://www.sourceforge.net/projects/foo"));
        Assert.Equal("http://sourceforge.net/projects/foo/", SfProjectInfo.GetCorrectProjectUrl("http://foo.sourceforge.net/"));
        // Without a /projects/ path the subdomain names the project, but a path project wins over
        // it, giving bar rather than foo.
        Assert.Equal("http://sourceforge.net/projects/bar/", SfProjectInfo.GetCorrectProjectUrl("http://foo.sourceforge.net/projects/bar/files/"));
        Assert.Throws<NotSupportedException>(() => SfProjectInfo.GetCorrectProjectUrl("http://example.com/projects/foo/"));
    }

    [Fact]
    public void ProjectIdFromPageElseError()
    {
        // The id is the group_id query value of the stats link, and the line break inside the tag
        // must not stop the match.
        Assert.Equal("235", SfProjectInfo.GetProjectId("<a\nhref=\"/project/stats/?group_id=235\">Stats</a>"));
        Assert.Throws<NotSupportedException>(() => SfProjectInfo.GetProjectId("<html>no id</html>"));
    }

    [Fact]
    public void RssUrlFromTheServedFilesPage()
    {
        using (LocalServer server = new LocalServer())
        {
            server.Files["/projects/foo/files/"] = Encoding.UTF8.GetBytes("<a href=\"/project/stats/?group_id=235\">Stats</a>");
            // The files page is fetched from the given project URL with /files/ appended, and its
            // id 235 is put into the fixed sourceforge.net RSS address.
            Assert.Equal("http://sourceforge.net/api/file/index/project-id/235/mtime/desc/limit/50/rss",
                SfProjectInfo.GetProjectRssUrl(server.Url("/projects/foo")));
        }
    }

    [Fact]
    public void DownloaderGivesSizePageAndFileWithProgress()
    {
        // A unique temporary folder keeps runs apart; it is deleted in finally whatever the
        // outcome.
        string folder = Path.Combine(Path.GetTempPath(), "sfdown-test-" + Guid.NewGuid().ToString("N"));
        using (LocalServer server = new LocalServer())
        {
            byte[] file = new byte[100000];
            // Seeded random bytes make the content reproducible and unlikely to match by accident.
            new Random(6).NextBytes(file);
            server.Files["/project/foo/b%20c.zip"] = file;
            server.Files["/page"] = Encoding.UTF8.GetBytes("<html>page</html>");

            Assert.Equal(100000, Downloader.GetUrlFileSize(server.Url("/project/foo/b%20c.zip")));
            // A 404 gives a size of -1 rather than an exception.
            Assert.Equal(-1, Downloader.GetUrlFileSize(server.Url("/missing.zip")));
            Assert.Equal("<html>page</html>", Downloader.FetchWebPage(server.Url("/page")));

            List<int> percents = new List<int>();
            try
            {
                Downloader.DownloadFile(server.Url("/project/foo/b%20c.zip"), folder, percents.Add);
                // The saved file name is the URL's last segment unescaped, b%20c.zip becoming b
                // c.zip, inside the folder given to DownloadFile.
                Assert.Equal(file, File.ReadAllBytes(Path.Combine(folder, "b c.zip")));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
            // Progress must be reported more than once, never decrease, and end at exactly 100.
            Assert.True(percents.Count > 1);
            Assert.Equal(percents.OrderBy(p => p), percents);
            Assert.Equal(100, percents.Last());
        }
    }

    [Fact]
    public async Task ParallelTasksQueueNeverRunsMoreThanItsLimit()
    {
        // The queue is passed to StartNew as the TaskScheduler with a limit of two, and each of
        // the eight tasks records the peak number running at once.
        ParallelTasksQueue queue = new ParallelTasksQueue(2);
        int running = 0, most = 0, done = 0;
        Task[] tasks = Enumerable.Range(0, 8).Select(i => Task.Factory.StartNew(() =>
        {
            int now = Interlocked.Increment(ref running);
            // The lock only serializes updates to most; running itself is changed with
            // Interlocked.
            lock (queue)
                most = Math.Max(most, now);
            // The 50 ms sleep keeps the tasks overlapping, so the limit of two is actually
            // reached, which the check against 2 relies on.
            Thread.Sleep(50);
            Interlocked.Decrement(ref running);
            Interlocked.Increment(ref done);
        }, CancellationToken.None, TaskCreationOptions.None, queue)).ToArray();
        await Task.WhenAll(tasks);
        Assert.Equal(2, most);
        Assert.Equal(8, done);
    }
}
