/*
 * Runs a console program loaded by assembly name against real registry data under the current
 * user's download-manager key. It seeds two entries, runs the program's entry point with console
 * input and output redirected, then checks the registry and the printed text. Only the entry whose
 * Url0 is on a hotfile.com host should get new Path and Host values; the other keeps its seeded
 * ones. The entries are deleted in a finally block, so a failed assertion does not leave them
 * behind.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

public class HotfileFixerTests
{
    const string Root = @"Software\DownloadManager\";

    /// <summary>
    /// Creates or opens the subkey and seeds Path and Host with values the program must either
    /// replace or keep.
    /// </summary>
    static void MakeEntry(string name, string url)
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Root + name))
        {
            key.SetValue("Url0", url);
            key.SetValue("Path", "/old/");
            key.SetValue("Host", "old.example");
        }
    }

    static string Value(string name, string value)
    {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Root + name))
            return (string)key.GetValue(value);
    }

    [Fact]
    public void MainRewritesHotfileEntriesAndLeavesOthers()
    {
        MakeEntry("test-hot", "http://s12.hotfile.com/dl/123/abcd/file.zip.html");
        MakeEntry("test-other", "http://files.example.org/dl/123/abcd/file.zip");
        TextWriter oldOut = Console.Out;
        TextReader oldIn = Console.In;
        StringWriter output = new StringWriter();
        try
        {
            Console.SetOut(output);
            // Supplies one empty line on standard input, so any line the program reads comes from
            // here instead of blocking on the real console.
            Console.SetIn(new StringReader("\n"));
            Assembly.Load("HotfileFixer").EntryPoint.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetIn(oldIn);
        }
        try
        {
            // The expected Path is the URL path up to its last slash, /dl/123/abcd/, and Host is
            // the bare hotfile.com without the s12 server prefix.
            Assert.Equal("/dl/123/abcd/", Value("test-hot", "Path"));
            Assert.Equal("hotfile.com", Value("test-hot", "Host"));
            Assert.Equal("/old/", Value("test-other", "Path"));
            Assert.Equal("old.example", Value("test-other", "Host"));
            Assert.Contains(@"Fixing http://s12.hotfile.com/dl/123/abcd/file.zip.html @ Software\DownloadManager\test-hot", output.ToString());
            // The untouched entry must not appear anywhere in the printed log.
            Assert.DoesNotContain("test-other", output.ToString());
        }
        finally
        {
            Registry.CurrentUser.DeleteSubKeyTree(Root + "test-hot");
            Registry.CurrentUser.DeleteSubKeyTree(Root + "test-other");
        }
    }
}
