/*
 * Downloads SourceForge files into the folder named by the "SaveToFolder" config entry, writing
 * each file's progress into its item's DownloadPercent through the download callback. Failures are
 * reported in an alert box instead of being thrown. DownloadSelectedItems disables the file list,
 * starts one DownloadFile task per selected item on a ParallelTasksQueue scheduler, blocks until
 * all tasks end, and re-enables the list in its finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SFDown.Infrastructure.AlertConfirmBox;
using SFDown.Infrastructure.Models;
using SFDown.Common.Net;
using Downloader = SFDown.Common.Net.Downloader;
using SFDown.Common.Threading;
using System.Threading.Tasks;
using System.Threading;

namespace SFDown.Infrastructure.Core
{
    public class SfDownloader
    {
        public static void DownloadFile(SfProjectFile sfItem)
        {
            try
            {
                // The working directory is moved to the executable's folder before the config is
                // read, so any relative path used afterwards resolves there rather than against
                // wherever the process was started.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                var saveToFolder = Common.Config.ConfigSetGet.GetConfigData("SaveToFolder");

                Downloader.DownloadFile(sfItem.DirectLink, saveToFolder, (val) =>
                    {
                        sfItem.DownloadPercent = val;
                    });
            }
            catch (Exception ex)
            {
                // Each download catches its own errors, so one failing file shows its own message
                // and does not fault its task or stop the other downloads.
                SendMsg.ShowMsg(
                    new AlertConfirmBoxModel()
                        {
                            ErrorTitle = "Error",
                            Errors = new List<string> { ex.Message },
                            ShowCancel = System.Windows.Visibility.Hidden,
                            ShowConfirm = System.Windows.Visibility.Visible
                        },
                    null, null, null
                    );
            }
        }

        public static void DownloadSelectedItems(FilesListGui FilesListGuiData)
        {
            try
            {
                var selectedItems =
                    FilesListGuiData.SfProjectFilesList.Where((x) => x.IsSelected).ToList();
                // Nothing selected returns early; the finally block still runs and sets IsEnabled
                // to true.
                if (!selectedItems.Any())
                    return;
                FilesListGuiData.IsEnabled = false;

                // This scheduler, created with Environment.ProcessorCount, is passed to every
                // download task below.
                var scheduler = new ParallelTasksQueue(Environment.ProcessorCount);

                var tasks = new List<Task>();
                foreach (SfProjectFile item in selectedItems)
                {
                    // Copying to a local gives each lambda its own item to capture.
                    var localItem = item;

                    tasks.Add(Task.Factory.StartNew(() => DownloadFile(localItem), CancellationToken.None, TaskCreationOptions.None, scheduler));
                }

                // Blocks the calling thread until every download ends; an AggregateException from
                // WaitAll lands in the catch below.
                Task.WaitAll(tasks.ToArray());
            }
            catch (Exception ex)
            {
                SendMsg.ShowMsg(
                    new AlertConfirmBoxModel()
                    {
                        ErrorTitle = "Error",
                        Errors = new List<string> { ex.Message },
                        ShowCancel = System.Windows.Visibility.Hidden,
                        ShowConfirm = System.Windows.Visibility.Visible
                    },
                    null, null, null
                    );

            }
            finally
            {
                // Runs on success, on error and on the early return, so the list never stays
                // disabled.
                FilesListGuiData.IsEnabled = true;
            }
        }
    }
}
