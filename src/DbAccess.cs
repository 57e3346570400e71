using System;
using Mono.Data.Sqlite;

/// <summary>
/// A SQLite helper over Mono.Data.Sqlite: one connection per instance, opened at construction
/// and closed by CloseSqlConnection.
/// </summary>
public class DbAccess
{
	private SqliteConnection dbConnection;
	private SqliteCommand dbCommand;

	public DbAccess(string connectionString)
	{
		dbConnection = new SqliteConnection(connectionString);
		dbConnection.Open();
	}

	/// <summary>
	/// Runs the statement as written and returns its reader.
	/// </summary>
	public SqliteDataReader ExecuteQuery(string sqlQuery)
	{
		dbCommand = dbConnection.CreateCommand();
		dbCommand.CommandText = sqlQuery;
		return dbCommand.ExecuteReader();
	}

	public SqliteDataReader ReadFullTable(string tableName)
	{
		return ExecuteQuery("SELECT * FROM " + tableName);
	}

	/// <summary>
	/// Sets cols to values in the rows where whereCol equals whereValue; the values are parameters.
	/// </summary>
	public int UpdateInto(string tableName, string[] cols, string[] values, string whereCol, string whereValue)
	{
		dbCommand = dbConnection.CreateCommand();
		string sets = string.Empty;
		for (int i = 0; i < cols.Length; i++)
		{
			sets += (i > 0 ? ", " : string.Empty) + cols[i] + " = @v" + i;
			dbCommand.Parameters.Add(new SqliteParameter("@v" + i, values[i]));
		}
		dbCommand.CommandText = "UPDATE " + tableName + " SET " + sets + " WHERE " + whereCol + " = @w";
		dbCommand.Parameters.Add(new SqliteParameter("@w", whereValue));
		return dbCommand.ExecuteNonQuery();
	}

	/// <summary>
	/// Inserts one row; the values are parameters.
	/// </summary>
	public int InsertInto(string tableName, string[] cols, string[] values)
	{
		dbCommand = dbConnection.CreateCommand();
		string names = string.Join(", ", cols);
		string marks = string.Empty;
		for (int i = 0; i < values.Length; i++)
		{
			marks += (i > 0 ? ", " : string.Empty) + "@v" + i;
			dbCommand.Parameters.Add(new SqliteParameter("@v" + i, values[i]));
		}
		dbCommand.CommandText = "INSERT INTO " + tableName + " (" + names + ") VALUES (" + marks + ")";
		return dbCommand.ExecuteNonQuery();
	}

	public void CloseSqlConnection()
	{
		if (dbCommand != null)
		{
			dbCommand.Dispose();
			dbCommand = null;
		}
		if (dbConnection != null)
		{
			dbConnection.Close();
			dbConnection = null;
		}
	}
}
