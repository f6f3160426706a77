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
            opmlOutline obj = new opmlOutline();
            opml.body = new List<opmlOutline>();


            //foreach
            foreach (OpmlRow item in lst)
            {
                // The query orders rows by Label, so each category arrives as one block. A change
                // of category closes the previous outline.
                if (strCatName != item.Category)
                {


                    //
                    if (!string.IsNullOrEmpty(obj.text))
                    {
                        // obj starts with null text, so the first category change adds no blank
                        // outline.
                        opml.body.Add(obj);
                    }

                    //new one
                    opmlOutline obj1 = new opmlOutline();
                    obj1.text = item.Category;
                    obj1.outline = new List<opmlOutlineOutline>();
                    obj = obj1;
                    strCatName = item.Category;
                }

                //
                //
                opmlOutlineOutline obj2 = new opmlOutlineOutline();
                obj2.text = item.Title;
                obj2.title = item.Title;
                obj2.htmlUrl = item.Url;
                obj2.xmlUrl = string.Format(@"http://{0}", item.Url);
                obj2.type = "link";
                obj2.description = item.Title;

                //
                if (obj.outline != null)
                {
                    obj.outline.Add(obj2);
                }
            }


            //the last category
            if (obj.outline != null
                && obj.outline.Count > 0
                )
            {
                opml.body.Add(obj);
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
