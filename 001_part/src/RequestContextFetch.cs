using System;
using System.Net;
using System.Text;

/// <summary>
/// the request half: address and fetch
/// </summary>
public sealed partial class RequestContext
{
	public void SetAddress(string address)
	{
		this.address = address;
	}

	/// <summary>
	/// Fetches the address with the query appended, as UTF-8 text. The result's ToString() is the
	/// text, or an empty string when the fetch fails.
	/// </summary>
	public object Fetch(string query)
	{
		try
		{
			using (WebClient client = new WebClient())
			{
				client.Encoding = Encoding.UTF8;
				return client.DownloadString(this.address + query);
			}
		}
		catch (Exception ex)
		{
			Logger.WriteLog(ex + " " + this.address + query, Logger.LogLevel.ErorrCore);
			return string.Empty;
		}
	}
}
