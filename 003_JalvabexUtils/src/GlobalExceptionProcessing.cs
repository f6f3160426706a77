/*
 * Handles a thread exception event by showing only the exception's message in an error box titled
 * "Application Error".
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Jalvabex.Utils
{
	public class GlobalExceptionProcessing
	{
		public void AppThreadException(object source, ThreadExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.Message, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
