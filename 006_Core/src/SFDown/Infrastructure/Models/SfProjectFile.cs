namespace SFDown.Infrastructure.Models
{
    /// <summary>
    /// A file of a SourceForge project in the files list.
    /// </summary>
    public class SfProjectFile
    {
        public string DirectLink { get; set; }

        public int DownloadPercent { get; set; }

        public bool IsSelected { get; set; }
    }
}
