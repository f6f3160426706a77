using System.Collections.Generic;

namespace SFDown.Infrastructure.Models
{
    /// <summary>
    /// The files list shown by the window; IsEnabled is off while downloads run.
    /// </summary>
    public class FilesListGui
    {
        public List<SfProjectFile> SfProjectFilesList { get; set; }

        public bool IsEnabled { get; set; }
    }
}
