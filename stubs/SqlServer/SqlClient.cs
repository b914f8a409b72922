// Stand-in for System.Data.SqlClient (no SQL Server runs here): the members 004 calls, handing on to the host's SQLite database.
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
	/// <summary>
	/// SQLite gets this string unchanged, so it must be a SQLite one, not the SQL Server string the
	/// real class takes.
	/// </summary>
	public class SqlConnection : IDisposable
	{
		private readonly List<SqlDataReader> mReaders = new List<SqlDataReader>();

		public SqlConnection(string connectionString)
		{
			Connection = new SqliteConnection(connectionString);
		}

		internal SqliteConnection Connection { get; }

		internal List<SqlDataReader> Readers
		{
			get { return mReaders; }
		}

		public void Open()
		{
			Connection.Open();
		}

		public void Close()
		{
			mReaders.ForEach(r => r.Close());
			mReaders.Clear();
			Connection.Close();
		}

		public void Dispose()
		{
			Close();
			Connection.Dispose();
		}
	}

	public class SqlParameter
	{
		public SqlParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			Value = value;
		}

		public string ParameterName { get; set; }

		public object Value { get; set; }
	}

	public class SqlCommand
	{
		public SqlCommand()
		{
		}

		public SqlCommand(string commandText, SqlConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
		}

		public SqlConnection Connection { get; set; }

		public string CommandText { get; set; }

		public List<SqlParameter> Parameters { get; } = new List<SqlParameter>();

		public SqlDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public SqlDataReader ExecuteReader(CommandBehavior behavior)
		{
			var command = new SqliteCommand(CommandText, Connection.Connection);
			Parameters.ForEach(p => command.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value));
			var reader = new SqlDataReader(command.ExecuteReader(behavior));
			Connection.Readers.Add(reader);
			return reader;
		}
	}

	/// <summary>Reads the SQLite rows; numbers and blobs are converted as SQL Server's typed columns would give them.</summary>
	public class SqlDataReader : IDataRecord
	{
		private readonly SqliteDataReader mReader;

		internal SqlDataReader(SqliteDataReader reader)
		{
			mReader = reader;
		}

		public object this[string name] => mReader[name];

		public object this[int i] => mReader[i];

		public int FieldCount => mReader.FieldCount;

		public bool Read() => mReader.Read();

		public void Close() => mReader.Close();

		public bool IsDBNull(int i) => mReader.IsDBNull(i);

		/// <summary>
		/// A null column throws InvalidCastException from this cast; the real reader throws
		/// SqlNullValueException.
		/// </summary>
		public string GetString(int i) => (string)mReader.GetValue(i);

		/// <summary>
		/// Converts any convertible value, where the real reader throws InvalidCastException unless
		/// the column holds an int.
		/// </summary>
		public int GetInt32(int i) => Convert.ToInt32(mReader.GetValue(i));

		public long GetInt64(int i) => Convert.ToInt64(mReader.GetValue(i));

		/// <summary>
		/// A null buffer fails in Array.Copy here; the real reader returns the field's length in
		/// bytes instead.
		/// </summary>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			var data = (byte[])mReader.GetValue(i);
			var count = Math.Max(0, Math.Min(length, data.Length - fieldOffset));
			Array.Copy(data, fieldOffset, buffer, bufferoffset, count);
			return count;
		}

		public object GetValue(int i) => mReader.GetValue(i);

		public string GetName(int i) => mReader.GetName(i);

		public int GetOrdinal(string name) => mReader.GetOrdinal(name);

		string IDataRecord.GetDataTypeName(int i) => mReader.GetDataTypeName(i);

		Type IDataRecord.GetFieldType(int i) => mReader.GetFieldType(i);

		int IDataRecord.GetValues(object[] values) => mReader.GetValues(values);

		bool IDataRecord.GetBoolean(int i) => Convert.ToBoolean(mReader.GetValue(i));

		byte IDataRecord.GetByte(int i) => Convert.ToByte(mReader.GetValue(i));

		char IDataRecord.GetChar(int i) => Convert.ToChar(mReader.GetValue(i));

		long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => mReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);

		Guid IDataRecord.GetGuid(int i) => mReader.GetGuid(i);

		short IDataRecord.GetInt16(int i) => Convert.ToInt16(mReader.GetValue(i));

		float IDataRecord.GetFloat(int i) => Convert.ToSingle(mReader.GetValue(i));

		double IDataRecord.GetDouble(int i) => Convert.ToDouble(mReader.GetValue(i));

		decimal IDataRecord.GetDecimal(int i) => Convert.ToDecimal(mReader.GetValue(i));

		DateTime IDataRecord.GetDateTime(int i) => Convert.ToDateTime(mReader.GetValue(i));

		IDataReader IDataRecord.GetData(int i) => mReader.GetData(i);
	}
}
