/*
 * Static access to the SQLite database. Every call opens its own connection from
 * AppPaths.GetConnectionString, runs SQL that is either looked up or passed in, and closes the
 * connection again. Failures are logged and reported through the return value (false, an empty
 * string, an empty list or null) rather than thrown. Writes run in a transaction that is committed
 * only after the command succeeds. Group names are cached in cachedNames. AddName clears that
 * cache after inserting, and InsertEntry and UpdateEntry call AddName first, so an entry's name
 * exists before the entry is written.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;

internal sealed class SqliteStore
{
    /// <summary>
    /// Cached name list. Null or empty means it must be read again, so a database with no names is
    /// queried on every call.
    /// </summary>
    private static List<string> cachedNames;

    public static List<string> LoadAllNames()
    {
        // The cached list itself is returned. A caller holding it sees it emptied when AddName
        // clears the cache.
        if (cachedNames != null && cachedNames.Count > 0)
        {
            return cachedNames;
        }
        // The new list is published before the query. After an error, the names read so far are
        // returned and kept as the cache.
        cachedNames = new List<string>();
        SQLiteDataReader reader = null;
        SQLiteCommand command = null;
        try
        {
            SQLiteConnection connection = new SQLiteConnection();
            connection.ConnectionString = AppPaths.GetConnectionString();
            connection.Open();
            command = new SQLiteCommand(ResourceStrings.LookupString(-811601823), connection);
            reader = command.ExecuteReader();
            if (reader != null)
            {
                while (reader.Read())
                {
                    // NULL values are skipped and the others are trimmed, so the list can hold
                    // fewer entries than there are rows.
                    if (reader.GetValue(0) != DBNull.Value)
                    {
                        cachedNames.Add(reader.GetValue(0).ToString().Trim());
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        finally
        {
            // The connection is not in a using block. It is closed here through the command, and
            // only if the command was created.
            if (reader != null)
            {
                reader.Close();
            }
            if (command != null)
            {
                command.Connection.Close();
            }
        }
        return cachedNames;
    }

    /// <summary>
    /// Runs one looked-up statement and logs the database file size before and after it. The host
    /// is notified only when no exception occurred.
    /// </summary>
    private static void InitializeDatabase()
    {
        try
        {
            Logger.Write(ResourceStrings.LookupString(-811601886), Logger.LogLevel.Debug);
            Logger.Write(ResourceStrings.LookupString(-811601698) + AppPaths.GetAppFileSizeText(), Logger.LogLevel.Info);
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    command.CommandText = ResourceStrings.LookupString(-811601668);
                    command.ExecuteNonQuery();
                }
            }
            Logger.Write(ResourceStrings.LookupString(-811601778) + AppPaths.GetAppFileSizeText(), Logger.LogLevel.Info);
            if (ApplicationHost.Instance != null)
            {
                ApplicationHost.Instance.OnDatabaseReady();
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
    }

    /// <summary>
    /// The thread is a foreground thread, and the call returns at once. OnDatabaseReady is
    /// therefore called on this new thread, not on the caller's.
    /// </summary>
    public static void InitializeDatabaseAsync()
    {
        new Thread(new ThreadStart(InitializeDatabase)).Start();
    }

    /// <summary>
    /// Runs the given text unchanged in its own transaction. It returns true only when the command
    /// and the commit both succeeded.
    /// </summary>
    public static bool ExecuteSql(string sql)
    {
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = sql;
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            // Errors whose message contains the looked-up text are silenced in the log but still
            // return false.
            if (!ex.Message.Contains(ResourceStrings.LookupString(-811601747)))
            {
                Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the first column of the first row as text. No row, NULL and an error all give an
    /// empty string, so callers cannot tell them apart.
    /// </summary>
    public static string QueryScalar(string sql)
    {
        SQLiteDataReader reader = null;
        SQLiteCommand command = null;
        string result = string.Empty;
        try
        {
            SQLiteConnection connection = new SQLiteConnection();
            connection.ConnectionString = AppPaths.GetConnectionString();
            command = new SQLiteCommand(sql, connection);
            command.Connection.Open();
            reader = command.ExecuteReader();
            if (reader != null && reader.Read())
            {
                result = reader.GetValue(0) == DBNull.Value ? string.Empty : reader.GetValue(0).ToString();
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            result = string.Empty;
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (command != null)
            {
                command.Connection.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first column of every row as text. NULL becomes an empty string, so the list has
    /// one entry per row; on error, the rows read so far are returned.
    /// </summary>
    public static List<string> QueryList(string sql)
    {
        SQLiteDataReader reader = null;
        SQLiteCommand command = null;
        List<string> result = new List<string>();
        try
        {
            SQLiteConnection connection = new SQLiteConnection();
            connection.ConnectionString = AppPaths.GetConnectionString();
            command = new SQLiteCommand(sql, connection);
            command.Connection.Open();
            reader = command.ExecuteReader();
            if (reader != null)
            {
                while (reader.Read())
                {
                    result.Add(reader.GetValue(0) == DBNull.Value ? string.Empty : reader.GetValue(0).ToString());
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (command != null)
            {
                command.Connection.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns every column of the first row as text. No row gives an empty list, while an error
    /// gives null, unlike QueryScalar and QueryList.
    /// </summary>
    public static List<string> QueryRow(string sql)
    {
        SQLiteDataReader reader = null;
        SQLiteCommand command = null;
        List<string> result = new List<string>();
        try
        {
            SQLiteConnection connection = new SQLiteConnection();
            connection.ConnectionString = AppPaths.GetConnectionString();
            command = new SQLiteCommand(sql, connection);
            command.Connection.Open();
            reader = command.ExecuteReader();
            if (reader != null && reader.Read())
            {
                for (int index = 0; index < reader.FieldCount; index++)
                {
                    if (reader.GetValue(index) == DBNull.Value)
                    {
                        result.Add(string.Empty);
                    }
                    else
                    {
                        result.Add(reader.GetValue(index).ToString());
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            // Null marks a failure, as distinct from the empty list returned for no row.
            result = null;
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (command != null)
            {
                command.Connection.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true without writing when the name is already cached. List.Contains compares exactly
    /// and case-sensitively against trimmed values, so "News " does not match a cached "News" and
    /// is inserted.
    /// </summary>
    public static bool AddName(string name)
    {
        if (LoadAllNames().Contains(name))
        {
            return true;
        }
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = ResourceStrings.LookupString(-811601083);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601142), name);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            // Clearing the cache makes the next LoadAllNames read the table again, now including
            // the new name.
            if (cachedNames != null)
            {
                cachedNames.Clear();
            }
            return true;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return false;
        }
    }

    /// <summary>
    /// When AddName fails, no entry is inserted and false is returned.
    /// </summary>
    public static bool InsertEntry(string title, string name, string label, int count)
    {
        if (!AddName(name))
        {
            return false;
        }
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = ResourceStrings.LookupString(-811601146);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811600909), title);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601016), name);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601142), label);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811598795), count);
                        // The same count is bound to two parameters here. UpdateCounts sets them
                        // separately, and UpdateEntry sets only the first.
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811600993), count);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return false;
        }
    }

    /// <summary>
    /// An empty or whitespace name returns true with no change. Otherwise three statements run in
    /// sequence, each through ExecuteSql in its own transaction. The first failure returns false,
    /// and the statements already run stay committed.
    /// </summary>
    public static bool ReplaceEntries(int id, string name, string previousName)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return true;
        }
        // Both names get the same looked-up substitution before they are spliced into the SQL
        // text.
        name = name.Replace(ResourceStrings.LookupString(-811600794), ResourceStrings.LookupString(-811600770));
        previousName = previousName.Replace(ResourceStrings.LookupString(-811600794), ResourceStrings.LookupString(-811600770));

        Logger.Write(ResourceStrings.LookupString(-811600977), Logger.LogLevel.Info);
        string renameSql = ResourceStrings.LookupString(-811600973) + name + ResourceStrings.LookupString(-811601327) + id;
        if (ExecuteSql(renameSql))
        {
            Logger.Write(ResourceStrings.LookupString(-811601305), Logger.LogLevel.Info);
            string separator = ResourceStrings.LookupString(-811601163);
            // The pair of previous name, separator and new name is spliced into six places of one
            // statement.
            string itemsSql =
                ResourceStrings.LookupString(-811601395) + previousName + separator + name +
                ResourceStrings.LookupString(-811601277) + previousName + separator + name +
                ResourceStrings.LookupString(-811602618) + previousName + separator + name +
                ResourceStrings.LookupString(-811602684) + previousName + separator + name +
                ResourceStrings.LookupString(-811602489) + previousName + separator + name +
                ResourceStrings.LookupString(-811602560) + previousName + separator + name +
                ResourceStrings.LookupString(-811602879);
            if (ExecuteSql(itemsSql))
            {
                Logger.Write(ResourceStrings.LookupString(-811602856), Logger.LogLevel.Info);
                string entriesSql =
                    ResourceStrings.LookupString(-811602841) + previousName + separator + name +
                    ResourceStrings.LookupString(-811602746) + previousName + separator + name +
                    ResourceStrings.LookupString(-811602879);
                // The result of the last statement decides the return value.
                return ExecuteSql(entriesSql);
            }
        }
        return false;
    }

    /// <summary>
    /// Works like InsertEntry, but the id is appended to the SQL text and a single count parameter
    /// is bound.
    /// </summary>
    public static bool UpdateEntry(int id, string title, string name, string label, int count)
    {
        if (!AddName(name))
        {
            return false;
        }
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = ResourceStrings.LookupString(-811602801) + id;
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811600909), title);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601016), name);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601142), label);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811598795), count);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return false;
        }
    }

    /// <summary>
    /// Unlike the entry methods, this does not call AddName. It sets only label, count and total
    /// for the given id.
    /// </summary>
    public static bool UpdateCounts(int id, string label, int count, int total)
    {
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = ResourceStrings.LookupString(-811602075) + id;
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601142), label);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811598795), count);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811600993), total);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return false;
        }
    }

    /// <summary>
    /// The code is appended to the SQL text. The value and its hash are bound as parameters.
    /// </summary>
    public static bool InsertWithCode(string value, int code)
    {
        string sql = ResourceStrings.LookupString(-811601978) + code;
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811601992), value);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811602356), FileUtil.ComputeHash(value));
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return false;
        }
    }

    public static bool InsertItem(int position, string content, string hash, string title, string link, string description, string author, string published, string category, string fileName)
    {
        try
        {
            using (SQLiteConnection connection = new SQLiteConnection())
            {
                connection.ConnectionString = AppPaths.GetConnectionString();
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = ResourceStrings.LookupString(-811602348);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811602261), position);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811602267), description);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603638), content);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603642), hash);
                        // A missing title gets a looked-up default. If the description, with tags
                        // stripped, is longer than 45 characters, its first 40 characters plus a
                        // suffix are used instead. A stripped length of 100 gives 40 characters
                        // plus the suffix; a length of 45 keeps the default. The description
                        // parameter was bound before this step, so the stored description keeps
                        // its tags.
                        if (string.IsNullOrEmpty(title))
                        {
                            title = ResourceStrings.LookupString(-811603629);
                            if (!string.IsNullOrEmpty(description))
                            {
                                description = FileUtil.StripTags(description);
                                if (description.Length > 45)
                                {
                                    title = description.Substring(0, 40) + ResourceStrings.LookupString(-811603613);
                                }
                            }
                        }
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603591), title);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603596), link);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603712), author);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603694), published);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603677), category);
                        command.Parameters.AddWithValue(ResourceStrings.LookupString(-811603656), fileName);
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            // Any failure, including the open or the commit, is logged and gives false; a
            // transaction that was not committed is not kept.
            Logger.Write(ex.ToString(), Logger.LogLevel.Error);
            return false;
        }
    }
}
