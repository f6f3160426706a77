using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

/// <summary>
/// the class responsible for export to opml
/// </summary>
sealed class OpmlExporter
{
    private string fileName;

    /// <summary>
    /// get output path
    /// </summary>
    /// <returns></returns>
    public string OutputPath()
    {
        return fileName;
    }

    /// <summary>
    /// set output path
    /// </summary>
    public void OutputPath(string value)
    {
        fileName = value;
    }

    /// <summary>
    /// export category list from database to opml file
    /// </summary>
    public void ExportOpml()
    {
        //resolve name
        try
        {
            //add .opml
            if (!OutputPath().ToLower().EndsWith(@".opml"))
            {
                // The check ignores case, so "list.OPML" keeps its name. A null path throws here
                // and is only logged.
                OutputPath(OutputPath() + @".opml");
            }

            //
            opml opml = new opml();
            // "r" gives the RFC 1123 date form used by OPML dateCreated; it labels the time GMT.
            opml.head = new opmlHead() { title = "Bloggertocxm file", dateCreated = DateTime.UtcNow.ToString("r") };
            opml.version = "1.0";

            //
            //
            List<OpmlRow> lst = LoadOpmlRows();
            // A failed load writes nothing, so the file keeps what it held.
            if (lst == null) { return; }

            //category
            string strCatName = string.Empty;



            //
            opmlOutline categoryOutline = new opmlOutline();
            opml.body = new List<opmlOutline>();


            //foreach
            foreach (OpmlRow item in lst)
            {
                // The query orders rows by Label, so each category arrives as one block. A change
                // of category closes the previous outline.
                if (strCatName != item.Category)
                {


                    //
                    if (!string.IsNullOrEmpty(categoryOutline.text))
                    {
                        // categoryOutline starts with null text, so the first category change adds
                        // no blank outline.
                        opml.body.Add(categoryOutline);
                    }

                    //new one
                    categoryOutline = new opmlOutline();
                    categoryOutline.text = item.Category;
                    categoryOutline.outline = new List<opmlOutlineOutline>();
                    strCatName = item.Category;
                }

                //
                //
                opmlOutlineOutline linkOutline = new opmlOutlineOutline();
                linkOutline.text = item.Title;
                linkOutline.title = item.Title;
                linkOutline.htmlUrl = item.Url;
                linkOutline.xmlUrl = string.Format(@"http://{0}", item.Url);
                linkOutline.type = "link";
                linkOutline.description = item.Title;

                //
                if (categoryOutline.outline != null)
                {
                    categoryOutline.outline.Add(linkOutline);
                }
            }


            //the last category
            if (categoryOutline.outline != null
                && categoryOutline.outline.Count > 0
                )
            {
                opml.body.Add(categoryOutline);
            }

            //
            // create an instance of the XmlSerializer class

            XmlSerializer serializer = new XmlSerializer(typeof(opml));
            // StreamWriter replaces any existing file at this path.
            using (TextWriter textWriter = new StreamWriter(OutputPath()))
            {
                serializer.Serialize(textWriter, opml);
            }

            Logger.WriteLog(OutputPath() + @" Exported!", Logger.LogLevel.Normal);

        }//end try
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
    }

    /// <summary>
    /// load the rows for the opml file
    /// </summary>
    /// <returns></returns>
    public static List<OpmlRow> LoadOpmlRows()
    {
        SQLiteDataReader dr = null;
        SQLiteCommand cmd = null;
        //declare
        string query = @"select 
                    [Label]
                    ,[PostUrl]
                     ,[Title]
                    from usrPageCat 
                    order by [Label] ,[PostUrl]
                    ";
        // Null columns become empty strings, so no field of a row is ever null. A failed load gives null.
        List<OpmlRow> list = new List<OpmlRow>();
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
                        OpmlRow obj = new OpmlRow();
                        if (dr.GetValue(0) != DBNull.Value)
                        { obj.Category = dr.GetValue(0).ToString(); }
                        else
                        { obj.Category = string.Empty; }

                        if (dr.GetValue(1) != DBNull.Value)
                        { obj.Url = dr.GetValue(1).ToString(); }
                        else
                        { obj.Url = string.Empty; }

                        //add .htm
                        if (obj.Url != string.Empty && !obj.Url.EndsWith(@".htm"))
                        {
                            obj.Url = obj.Url + @".htm";
                        }

                        if (dr.GetValue(2) != DBNull.Value)
                        { obj.Title = dr.GetValue(2).ToString(); }
                        else
                        { obj.Title = string.Empty; }

                        //
                        //
                        list.Add(obj);
                    }

                }
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
            list = null;
        }
        finally
        {
            if (dr != null) dr.Dispose();
            if (cmd != null) cmd.Dispose();
        }

        //
        return list;
    }

   
    #region OpmlRow
    /// <summary>
    /// One usrPageCat row: Category from Label, Url from PostUrl, Title from Title.
    /// </summary>
    public struct OpmlRow
    {
        public string Category;
        public string Title;
        public string Url;
    }
    #endregion OpmlRow

}
