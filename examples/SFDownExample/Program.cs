using System;
using System.IO;
using SFDown.Common.Config;
using SFDown.Common.Net;
using SFDown.Infrastructure.Core;

// Runs the core's steps on a SourceForge download address:
//   SFDownExample.exe <download address> [mirror host, e.g. 127.0.0.1:8000]
// With a mirror it finds the first working direct link and its size and downloads the file
// into SaveToFolder (App.config).
class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: SFDownExample.exe <SourceForge download address> [mirror host]");
            return 1;
        }
        if (args.Length > 1)
            SfMirrors.Mirrors = new[] { args[1] };

        Console.WriteLine("Project: " + SfProjectInfo.GetCorrectProjectUrl(args[0]));
        foreach (var link in SfDirectLinkGen.GetDirectLinks(args[0]))
            Console.WriteLine("Direct link: " + link);
        if (args.Length == 1)
            return 0;

        var working = SfDirectLinkGen.GetFirstWorkingDirectLink(args[0]);
        if (working == null)
        {
            Console.WriteLine("No mirror answered.");
            return 2;
        }
        Console.WriteLine("Working: " + working.Item1 + " (" + working.Item2 + " bytes)");

        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        var folder = ConfigSetGet.GetConfigData("SaveToFolder");
        Downloader.DownloadFile(working.Item1, folder, percent => Console.Write("\r" + percent + "%"));
        Console.WriteLine(" saved to " + Path.GetFullPath(folder));
        return 0;
    }
}
