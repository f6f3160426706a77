/*
 * Request state; each new instance starts with an empty address.
 */
using System.Windows.Forms;

public sealed partial class RequestContext
{
	private static bool initialized;

	private string address;

	public RequestContext()
	{
		this.SetAddress(string.Empty);
	}
}
