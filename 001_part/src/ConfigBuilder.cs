/*
 * Builds an HTML list of archive links for one blog from the BlogLinkMap table. The blog id is
 * stored through the BlogId(int) overload, and LoadLinks reads it when it builds its query. So it
 * has to be set before BuildHtml runs; until then it is 0. LoadLinks reads label and address pairs
 * ordered by label and normalizes each address, then BuildHtml encodes them into list items and
 * wraps them in nested lists. Both methods log exceptions and hand back an empty result instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// settings control
/// </summary>
sealed class ConfigBuilder
{
    private int blogId;
    /// <summary>
    /// get blog id
    /// </summary>
    public int BlogId()
    {
        return blogId;
    }

    /// <summary>
    /// set blog id
    /// </summary>
    public void BlogId(int value)
    {
        blogId = value;
    }

    /// <summary>
    /// create setting link raplacement
    /// </summary>
    /// <returns>return result</returns>
    public string BuildHtml()
    {
        try
        {
            List<LinkRecord> lst = LoadLinks();
            // With no rows the result is an empty string, not an empty list wrapper.
            if (lst == null || lst.Count == 0) { return string.Empty; }

            //
            //
            //<li><a href="./Post/2_1_Nov_10.htm">08/08/2009</a></li>

            string strContent = string.Empty;
            foreach (LinkRecord item in lst)
            {
                // An item is skipped when its address text already appears in the markup built so
                // far, so a second row with the same address adds no second entry.
                if (!strContent.Contains(item.Url)) //not any repeat
                {
                    // The .htm suffix is added after the repeat test, which compares the bare
                    // address.
                    string url = item.Url + ".htm";
                    strContent += string.Format(@"<li><a href=""{0}"">{1}</a></li>", WebUtility.HtmlEncode(url), WebUtility.HtmlEncode(item.Title));
                }
            }
            //
            //

            strContent = @"<ul id=""ArchiveList""><li id=""ArchiveListList""><ul id=""ArchiveListList"">" + strContent + @"</ul></li></ul>";
           
            
            //clear
            lst.Clear();

            //return content
            return strContent;
        }
        catch (Exception ex)
        {
            // A failure anywhere gives the same empty string as having no links.
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            return string.Empty;
        }
    }

    /// <summary>
    /// get settings
    /// </summary>
    /// <returns></returns>
    public List<LinkRecord> LoadLinks()
    {
        //declare
        string query = @"SELECT [DisplayLabel] 
                                    ,[Label]
                        FROM [BlogLinkMap] where BlogId = " + BlogId() + @" order by [DisplayLabel] asc";
        List<LinkRecord> list = new List<LinkRecord>();
        SQLiteDataReader dr = null;
        SQLiteCommand cmd = null;
        try
        {
            //
            //
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                conn.Open();
                cmd = new SQLiteCommand(query, conn);
                dr = cmd.ExecuteReader();
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        //
                        LinkRecord oLinkRecord = new LinkRecord();
                        
                        // A null label leaves Title null; HtmlEncode then returns null and the
                        // formatted item shows empty text for it.
                        if (dr.GetValue(0) != DBNull.Value)
                        { oLinkRecord.Title = dr.GetString(0); }

                        if (dr.GetValue(1) != DBNull.Value)
                        {
                            oLinkRecord.Url = dr.GetString(1).ToLower();
                            if (!oLinkRecord.Url.StartsWith("http://") && !oLinkRecord.Url.StartsWith("https://"))
                            {
                                oLinkRecord.Url = "http://" + oLinkRecord.Url;
                            }
                        }

                        //
                        //
                        list.Add(oLinkRecord);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            list.Clear();
        }
        finally
        {
            // Reader and command are disposed here even when Open or ExecuteReader fails; the
            // connection is closed by its using block.
            if (dr != null) dr.Dispose();
            if (cmd != null) cmd.Dispose();
        }
        // Empty after any failure, even when some rows were read.
        return list;
    }

    #region LinkRecord
    public struct LinkRecord
    {
        public string Title;
        public string Url;
    }
    #endregion LinkRecord

  }
