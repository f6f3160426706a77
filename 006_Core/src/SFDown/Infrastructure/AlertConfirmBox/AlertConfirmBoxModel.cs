using System.Collections.Generic;
using System.Windows;

namespace SFDown.Infrastructure.AlertConfirmBox
{
    /// <summary>
    /// What the alert/confirm box shows: a title, the error lines and which buttons are visible.
    /// </summary>
    public class AlertConfirmBoxModel
    {
        public string ErrorTitle { get; set; }

        public List<string> Errors { get; set; }

        public Visibility ShowCancel { get; set; }

        public Visibility ShowConfirm { get; set; }
    }
}
