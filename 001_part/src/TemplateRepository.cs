/*
 * Reads one Template row by id over a new SQLite connection to the database from AppPaths, and
 * returns it as a small value record. Any database failure is logged, and the caller gets the
 * default record instead of an exception.
 */
using System;
using System.Data.SQLite;

/// <summary>
/// the stored templates a post page can carry
/// </summary>
sealed class TemplateRepository
{
    /// <summary>
    /// The template with this id; an empty record when there is none.
    /// </summary>
    public static TemplateRecord GetTemplate(int templateId)
    {
        // Content starts as an empty string, so a missing id, a failure or a NULL column gives ""
        // rather than null. Index stays 0 in those cases.
        TemplateRecord record = new TemplateRecord { Content = string.Empty };
        try
        {
            using (SQLiteConnection conn = new SQLiteConnection())
            {
                conn.ConnectionString = AppPaths.GetConnectionString();
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(@"SELECT [Content], [Index] FROM [Template] WHERE [TemplateId] = @id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", templateId);
                    using (SQLiteDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            // Each column is checked for DBNull before its typed getter is called,
                            // because the getter would throw on NULL.
                            if (dr.GetValue(0) != DBNull.Value)
                            { record.Content = dr.GetString(0); }
                            if (dr.GetValue(1) != DBNull.Value)
                            { record.Index = dr.GetInt32(1); }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.WriteLog(ex.ToString(), Logger.LogLevel.ErorrCore);
        }
        return record;
    }

    public struct TemplateRecord
    {
        public string Content;
        public int Index;
    }
}
