/*
 * Wraps SQL Server access through ADO.NET; each query or command method opens its own connection
 * from one stored connection string and disposes it afterwards. Insert, Update and Delete build
 * SQL text from Hashtable keys, where a key such as "@Name" is both the column name (with "@"
 * removed) and the parameter name, and ParametreEkle binds the values. The transaction variants
 * run a list of statements on one connection and roll back on SqlException. InsertTransaction
 * records each new identity value per table in lastInsertRowIds, which later InsertTransaction or
 * UpdateTransaction calls on the same instance can copy into chosen parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
internal class MsSQLDatabase
{
    /// <summary>
    /// Connection string used by every method; set once by a constructor.
    /// </summary>
    string dbConnection;

    /// <summary>
    /// Reads the "SqlConn" configuration entry; if it is missing the indexer returns null and the
    /// constructor throws NullReferenceException.
    /// </summary>
    public MsSQLDatabase()
    {
        dbConnection = ConfigurationManager.ConnectionStrings["SqlConn"].ConnectionString;
    }

    /// <summary>
    /// Builds a connection string using SQL Server authentication instead of the configuration
    /// file.
    /// </summary>
    public MsSQLDatabase(string serverName, string dbName, string userName, string password)
    {
        dbConnection = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}", serverName, dbName, userName, password);
    }

    /// <summary>
    /// Only BaglantiTest and InsertTransaction assign these public fields; the other methods
    /// declare locals of the same names that hide them.
    /// </summary>
    public SqlConnection cnn = null;
    public SqlCommand command = null;
    public SqlTransaction tr = null;

    /// <summary>
    /// Identity values collected by InsertTransaction with their table names; never cleared, so
    /// lookups also see ids from earlier calls on this instance.
    /// </summary>
    List<LastInsertRowIdDTO> lastInsertRowIds = new List<LastInsertRowIdDTO>();

    /// <summary>
    /// Reports through the out parameters whether a connection opens: true with a fixed message, or
    /// false with the exception's message; the connection is closed and disposed either way and no
    /// exception escapes.
    /// </summary>
    public void BaglantiTest(out bool sonuc, out string mesaj)
    {
        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            sonuc = true;
            mesaj = "Bağlantı başarılı";
        }
        catch (Exception ex)
        {
            sonuc = false;
            mesaj = ex.Message;
        }
        finally
        {
            if (cnn != null)
            {
                try
                {
                    // Close errors are swallowed so that Dispose in the inner finally still runs.
                    cnn.Close();
                }
                catch
                {

                }
                finally
                {
                    cnn.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Loads the whole result into a new DataTable; any failure is rethrown as a plain Exception
    /// carrying only the message, without the original type or stack trace.
    /// </summary>
    public DataTable GetDataTable(string sql)
    {
        DataTable dt = new DataTable();
        SqlConnection cnn = null;
        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            SqlCommand command = new SqlCommand(sql, cnn);
            SqlDataReader reader = command.ExecuteReader();
            dt.Load(reader);
            reader.Close();
            cnn.Close();
        }
        catch(Exception hata)
        {
            throw new Exception(hata.Message);
        }
        finally
        {
            if (cnn != null)
            {
                cnn.Dispose();
            }
        }

        return dt;
    }

    /// <summary>
    /// Like GetDataTable(sql), a failure is rethrown as a plain Exception carrying only the
    /// message, so a failed query is not taken for one with no rows.
    /// </summary>
    public DataTable GetDataTable(string sql, Hashtable param)//Hashtable asla addwithvalue ile yazma arkadaşlar ====> HASHTABLE[KEY] = DEĞER <= Böyle yaz
    {
        DataTable dt = new DataTable();
        SqlConnection cnn = null;
        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            SqlCommand command = new SqlCommand(sql, cnn);
            // Binds each entry by its key, so keys must carry the "@" prefix used in the SQL text;
            // null or empty values become NULL.
            ParametreEkle(command, param);
            SqlDataReader reader = command.ExecuteReader();
            dt.Load(reader);
            reader.Close();
            cnn.Close();
        }
        catch (Exception hata)
        {
            throw new Exception(hata.Message);
        }
        finally
        {
            if (cnn != null)
            {
                cnn.Dispose();
            }
        }
        
        return dt;
    }

    /// <summary>
    /// Returns the affected-row count; exceptions are not caught here, which ClearTable relies on
    /// to return false.
    /// </summary>
    public int ExecuteNonQuery(string sql)
    {
        using (SqlConnection cnn = new SqlConnection(dbConnection))
        {
            cnn.Open();
            SqlCommand command = new SqlCommand(sql, cnn);
            int row = command.ExecuteNonQuery();
            cnn.Close();
            return row;
        }
    }

    /// <summary>
    /// Returns the first column of the first row as text; both no row (null) and a SQL NULL
    /// (DBNull, whose ToString is empty) give "".
    /// </summary>
    public string ExecuteScalar(string sql)
    {
        object row;
        using (SqlConnection cnn = new SqlConnection(dbConnection))
        {
            cnn.Open();
            SqlCommand command = new SqlCommand(sql, cnn);
            row = command.ExecuteScalar();
            cnn.Close();
        }
        if(row != null)
        {
            return row.ToString();
        }
        return "";
    }

    public int Update(string tableName, Hashtable data, Hashtable param)
    {
        string columns = "";
        string wheres = "";
        int result = 0;
        if (data.Count >= 1)
        {
            foreach (DictionaryEntry dr in data)
            {
                columns += string.Format(" {0} = {1},", dr.Key.ToString().Replace("@", ""), dr.Key.ToString());
            }
            // Drops the trailing comma; the Count check keeps Substring from getting -1 when data
            // is empty.
            columns = columns.Substring(0, columns.Length - 1);
        }

        // With an empty param the WHERE clause stays empty, giving "where ;", which throws, so
        // Update returns 0 instead of touching every row.
        if (param.Count >= 1)
        {
            foreach (DictionaryEntry dr in param)
            {
                wheres += string.Format(" {0} = {1} AND", dr.Key.ToString().Replace("@", ""), dr.Key.ToString());
            }
            wheres = wheres.Substring(0, wheres.Length - 3);
        }

        SqlConnection cnn = null;
        try
        {
            // When a key is in both tables the param value wins: data {@Id: 1} with param {@Id: 5}
            // binds @Id = 5 in both SET and WHERE.
            Hashtable parameters = UpdateWith(data, param);

            string sql = string.Format("update {0} set {1} where {2};", tableName, columns, wheres);

            cnn = new SqlConnection(dbConnection);
            SqlCommand command = new SqlCommand();
            command.CommandTimeout = 0;
            command.Connection = cnn;
            command.CommandText = sql;
            ParametreEkle(command, parameters);
            cnn.Open();
            result = command.ExecuteNonQuery();
            cnn.Close();
            ParametreTemizle(command);
        }
        catch
        {
            result = 0;
        }
        finally
        {
            if (cnn != null)
            {
                cnn.Dispose();
            }
        }

        return result;
    }
    /// <summary>
    /// Runs every update in one transaction and commits after the last; the result is the row count
    /// of the last statement only, not a total.
    /// </summary>
    public int UpdateTransaction(List<UpdateList> updateList)//Transaction olarak gitmesi gerekenler için
    {
        int result = 0;
        SqlConnection cnn = null;
        SqlCommand command = null;
        SqlTransaction tr = null;

        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            tr = cnn.BeginTransaction();
            command = cnn.CreateCommand();
            command.Transaction = tr;
            command.CommandTimeout = 0;
            foreach (UpdateList update in updateList)
            {
                string columns = "";
                string wheres = "";
                if (update.Data.Count >= 1)
                {
                    foreach (DictionaryEntry dr in update.Data)
                    {
                        columns += string.Format(" {0} = {1},", dr.Key.ToString().Replace("@", ""), dr.Key.ToString());
                    }
                    columns = columns.Substring(0, columns.Length - 1);
                }

                if (update.Param.Count >= 1)
                {
                    foreach (DictionaryEntry dr in update.Param)
                    {
                        wheres += string.Format(" {0} = {1} AND", dr.Key.ToString().Replace("@", ""), dr.Key.ToString());
                    }
                    wheres = wheres.Substring(0, wheres.Length - 3);
                }

                // For each key of LastRows, the Data entry of that name gets the highest id
                // recorded for LastRowTable; the SET clause is already built, so only keys already
                // in Data reach the SQL text.
                if (update.LastRows != null)
                {
                    if (update.LastRows.Count > 0)
                    {
                        // Picks the largest id, not the newest: ids 7 then 4 recorded for "Orders"
                        // give 7. Null means no insert for that table was recorded, and Data stays
                        // unchanged.
                        LastInsertRowIdDTO lastInsertRow = lastInsertRowIds.OrderByDescending(q => q.LastRowId).FirstOrDefault(q => q.LastTableName == update.LastRowTable);
                        if (lastInsertRow != null)
                        {
                            foreach (DictionaryEntry drr in update.LastRows)
                            {
                                update.Data[drr.Key.ToString()] = lastInsertRow.LastRowId;
                            }
                        }
                    }

                }

                Hashtable parameters = UpdateWith(update.Data, update.Param);

                string sql = string.Format("update {0} set {1} where {2};", update.TableName, columns, wheres);
                command.CommandText = sql;
                ParametreEkle(command, parameters);
                result = command.ExecuteNonQuery();
                // The command is reused for the next item, so its parameters must be emptied or
                // the next item's would be added alongside them.
                ParametreTemizle(command);
            }
            tr.Commit();
        }
        catch (SqlException)
        {
            // Only SqlException is handled; any other exception passes through the outer finally
            // to the caller without an explicit Rollback.
            result = 0;
            if (tr != null)
            {
                try
                {
                    // Attempt to roll back the transaction. 
                    tr.Rollback();
                }
                catch (SqlException ex2)
                {
                    // This catch block will handle any errors that may have occurred 
                    // on the server that would cause the rollback to fail, such as 
                    // a closed connection.
                    Console.WriteLine("Transaction rollback failed.");
                    Console.WriteLine("Error: {0}", ex2.ToString());
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }
        finally
        {
            if (command != null)
            {
                command.Dispose();
            }
            if (tr != null)
            {
                tr.Dispose();
            }
            if (cnn != null)
            {
                try
                {
                    cnn.Close();
                }
                catch (SqlException conEx2)
                {
                    // This catch block will handle any errors that might occur 
                    // when the connection is closed.
                    Console.WriteLine("Closing connection failed.");
                    Console.WriteLine("Error: {0}", conEx2.ToString());
                }
                finally
                {
                    cnn.Dispose();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Deletes rows matching every param entry joined with AND and returns the count, or 0 on any
    /// exception; an empty param gives "where ;", which throws, so nothing is deleted.
    /// </summary>
    public int Delete(string tableName, Hashtable param)
    {
        string wheres = "";
        int result = 0;
        SqlConnection cnn = null;

        try
        {
            if (param.Count >= 1)
            {
                foreach (DictionaryEntry dr in param)
                {
                    wheres += string.Format(" {0} = {1} AND", dr.Key.ToString().Replace("@", ""), dr.Key.ToString());
                }
                wheres = wheres.Substring(0, wheres.Length - 3);
            }

            string sql = string.Format("delete from {0} where {1};", tableName, wheres);

            cnn = new SqlConnection(dbConnection);
            SqlCommand command = new SqlCommand();
            command.CommandTimeout = 0;
            command.Connection = cnn;
            command.CommandText = sql;
            ParametreEkle(command, param);
            cnn.Open();
            result = command.ExecuteNonQuery();
            cnn.Close();
        }
        catch (Exception)
        {
            result = 0;
        }
        finally
        {
            if (cnn != null)
            {
                cnn.Dispose();
            }
        }

        return result;
    }

    /// <summary>
    /// Runs each delete in one shared transaction and, unlike UpdateTransaction, returns the total
    /// of affected rows; Data supplies WHERE conditions, not column values. On SqlException all
    /// deletes are rolled back and 0 is returned.
    /// </summary>
    public int DeleteTransaction(List<DeleteList> deleteList)//Transaction olarak gitmesi gerekenler için
    {
        int result = 0;
        SqlConnection cnn = null;
        SqlCommand command = null;
        SqlTransaction tr = null;
        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            tr = cnn.BeginTransaction();
            command = cnn.CreateCommand();
            command.Transaction = tr;
            command.CommandTimeout = 0;
            foreach (DeleteList delete in deleteList)
            {
                string wheres = "";
                if (delete.Data.Count >= 1)
                {
                    foreach (DictionaryEntry dr in delete.Data)
                    {
                        wheres += string.Format(" {0} = {1} AND", dr.Key.ToString().Replace("@", ""), dr.Key.ToString());
                    }
                    wheres = wheres.Substring(0, wheres.Length - 3);
                }

                string sql = string.Format("delete from {0} where {1};", delete.TableName, wheres);
                command.CommandText = sql;
                ParametreEkle(command, delete.Data);
                result += command.ExecuteNonQuery();
                ParametreTemizle(command);
            }
            tr.Commit();
        }
        catch (SqlException)
        {
            result = 0;
            if (tr != null)
            {
                try
                {
                    // Attempt to roll back the transaction. 
                    tr.Rollback();
                }
                catch (SqlException ex2)
                {
                    // This catch block will handle any errors that may have occurred 
                    // on the server that would cause the rollback to fail, such as 
                    // a closed connection.
                    Console.WriteLine("Transaction rollback failed.");
                    Console.WriteLine("Error: {0}", ex2.ToString());
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }
        finally
        {
            if (command != null)
            {
                command.Dispose();
            }
            if (tr != null)
            {
                tr.Dispose();
            }
            if (cnn != null)
            {
                try
                {
                    cnn.Close();
                }
                catch (SqlException conEx2)
                {
                    // This catch block will handle any errors that might occur 
                    // when the connection is closed.
                    Console.WriteLine("Closing connection failed.");
                    Console.WriteLine("Error: {0}", conEx2.ToString());
                }
                finally
                {
                    cnn.Dispose();
                }
            }
        }
        return result;
    }

    public int Insert(string tableName, Hashtable data)
    {
        string columns = "";
        string values = "";
        int result = 0;

        foreach (DictionaryEntry dr in data)
        {
            columns += string.Format(" {0},", dr.Key.ToString().Replace("@", ""));
            values += string.Format(" {0},", dr.Key.ToString());
        }
        columns = columns.Substring(0, columns.Length - 1);
        values = values.Substring(0, values.Length - 1);

        SqlConnection cnn = null;
        try
        {
            string sql = string.Format("insert into {0}({1}) values({2});", tableName, columns, values);

            cnn = new SqlConnection(dbConnection);
            SqlCommand command = new SqlCommand();
            command.CommandTimeout = 0;
            command.Connection = cnn;
            command.CommandText = sql;
            ParametreEkle(command, data);
            cnn.Open();
            result = command.ExecuteNonQuery();
            cnn.Close();
        }
        catch
        {
            result = 0;
        }
        finally
        {
            if (cnn != null)
            {
                cnn.Dispose();
            }
        }

        return result;
    }

    /// <summary>
    /// Inserts the items in order on one transaction held in the public fields, reading
    /// SCOPE_IDENTITY after each so later items can refer to earlier ones. With otoTransaction
    /// false nothing is committed or disposed; the transaction and open connection stay in tr and
    /// cnn. Returns the row count of the last insert, or 0 after a rollback.
    /// </summary>
    public int InsertTransaction(List<InsertList> insertList, bool otoTransaction = true)//Transaction olarak gitmesi gerekenler için
    {
        int result = 0;
        // Start a local transaction.
        try
        {
            cnn = new SqlConnection(dbConnection);
            cnn.Open();
            tr = cnn.BeginTransaction();
            command = cnn.CreateCommand();
            command.Transaction = tr;
            command.CommandTimeout = 0;
            foreach (var insert in insertList)
            {
                ParametreTemizle(command);
                string columns = "";
                string values = "";
                foreach (DictionaryEntry dr in insert.Data)
                {
                    columns += string.Format(" {0},", dr.Key.ToString().Replace("@", ""));
                    values += string.Format(" {0},", dr.Key.ToString());
                }
                columns = columns.Substring(0, columns.Length - 1);
                values = values.Substring(0, values.Length - 1);
                // The second statement returns the identity made by this insert in the same scope;
                // a table without an identity column yields NULL.
                string sql = string.Format("insert into {0}({1}) values({2}); SELECT SCOPE_IDENTITY() AS LastId;", insert.TableName, columns, values);
                command.CommandText = sql;

                // Applied after the column list is built, so a LastRows key not already in Data is
                // bound but never reaches the column list.
                if (insert.LastRows != null)
                {
                    if (insert.LastRows.Count > 0)
                    {
                        LastInsertRowIdDTO lastInsertRow = lastInsertRowIds.OrderByDescending(q => q.LastRowId).FirstOrDefault(q => q.LastTableName == insert.LastRowTable);
                        if (lastInsertRow != null)
                        {
                            foreach (DictionaryEntry dr in insert.LastRows)
                            {
                                insert.Data[dr.Key.ToString()] = lastInsertRow.LastRowId;
                            }
                        }
                    }

                }

                ParametreEkle(command, insert.Data);
                DataTable dt = new DataTable();
                SqlDataReader reader = command.ExecuteReader();
                dt.Load(reader);
                reader.Close();
                // RecordsAffected is read after Close and counts rows changed by the INSERT; the
                // SELECT does not add to it.
                result = reader.RecordsAffected;
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // An empty value means SCOPE_IDENTITY was NULL, so nothing is recorded;
                    // Convert.ToInt32 limits recorded ids to the int range although LastRowId is a
                    // long.
                    if (!string.IsNullOrEmpty(Convert.ToString(dr["LastId"])))
                    {
                        lastInsertRowIds.Add(new LastInsertRowIdDTO()
                        {
                            LastTableName = insert.TableName,
                            LastRowId = Convert.ToInt32(dr["LastId"])
                        });
                    }
                }
            }
            if (otoTransaction)
            {
                tr.Commit();
            }
        }
        catch (SqlException)
        {
            result = 0;
            if (tr != null)
            {
                try
                {
                    // Attempt to roll back the transaction. 
                    tr.Rollback();
                }
                catch (SqlException ex2)
                {
                    // This catch block will handle any errors that may have occurred 
                    // on the server that would cause the rollback to fail, such as 
                    // a closed connection.
                    Console.WriteLine("Transaction rollback failed.");
                    Console.WriteLine("Error: {0}", ex2.ToString());
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }
        finally
        {
            // Cleanup is skipped with otoTransaction false, even after a rollback, so the
            // connection stays open in cnn.
            if (otoTransaction)
            {
                if (command != null)
                {
                    command.Dispose();
                }
                if (tr != null)
                {
                    tr.Dispose();
                }
                if (cnn != null)
                {
                    try
                    {
                        cnn.Close();
                    }
                    catch (SqlException conEx2)
                    {
                        // This catch block will handle any errors that might occur 
                        // when the connection is closed.
                        Console.WriteLine("Closing connection failed.");
                        Console.WriteLine("Error: {0}", conEx2.ToString());
                    }
                    finally
                    {
                        cnn.Dispose();
                    }
                }
            }
        }

        return result;
    }
    public bool ClearDB()
    {
        try
        {
            // The query reads SQL Server's catalog of user tables; ClearDB returns false if that
            // query throws, because GetDataTable rethrows it, so a failure lands in this catch.
            DataTable dt = GetDataTable("select name AS NAME from sys.tables order by name;");
            foreach (DataRow dr in dt.Rows)
            {
                // Each table is cleared by its own DELETE, in name order and outside any
                // transaction; ClearTable's result is ignored, so a table that cannot be emptied
                // still leaves ClearDB returning true.
                ClearTable(dr["NAME"].ToString());
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Deletes every row of the named table, placing the name into the SQL text as given; returns
    /// false when ExecuteNonQuery throws.
    /// </summary>
    public bool ClearTable(string table)
    {
        try
        {
            ExecuteNonQuery(string.Format("delete from {0};", table));
            return true;
        }
        catch
        {
            return false;
        }
    }

    void ParametreEkle(SqlCommand cmd, Hashtable parameters)
    {
        foreach (DictionaryEntry dr in parameters)
        {
            if (string.IsNullOrEmpty(Convert.ToString(dr.Value)))
                cmd.Parameters.AddWithValue(dr.Key.ToString(), DBNull.Value);
            else
                cmd.Parameters.AddWithValue(dr.Key.ToString(), dr.Value);
        }
    }

    void ParametreTemizle(SqlCommand cmd)
    {
        cmd.Parameters.Clear();
    }

    /// <summary>
    /// Copies first, then second, into a new Hashtable; on a duplicate key the value from second
    /// replaces the one from first, and neither input is changed.
    /// </summary>
    public Hashtable UpdateWith(Hashtable first, Hashtable second)
    {
        Hashtable mrg = new Hashtable();
        foreach (DictionaryEntry dr in first)
        {
            mrg[dr.Key] = dr.Value;
        }
        foreach (DictionaryEntry dr in second)
        {
            mrg[dr.Key] = dr.Value;
        }
        return mrg;
    }
}

public class InsertList
{
    public string TableName { get; set; }
    public Hashtable Data { get; set; }
    public Hashtable LastRows { get; set; }
    public string LastRowTable { get; set; }
}

public class DeleteList
{
    public string TableName { get; set; }
    public Hashtable Data { get; set; }
}

/// <summary>
/// One update for UpdateTransaction: Data gives SET values, Param the WHERE conditions, and
/// LastRows with LastRowTable work as in InsertList.
/// </summary>
public class UpdateList
{
    public string TableName { get; set; }
    public Hashtable Data { get; set; }
    public Hashtable Param { get; set; }
    public Hashtable LastRows { get; set; }
    public string LastRowTable { get; set; }
}

/// <summary>
/// An identity value read after an insert, paired with the table it came from.
/// </summary>
public class LastInsertRowIdDTO
{
    public string LastTableName { get; set; }
    public long LastRowId { get; set; }
}
