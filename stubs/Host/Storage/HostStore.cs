// Stand-in for the host's database: one SQLite file per host connection, with a plain reflection mapping.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Mono.Data.Sqlite;
using OblaVo.Bacchus.BusinessObjects.Common;

namespace OblaVo.Bacchus.HostStandIn
{
	public static class HostStore
	{
		private static readonly object mCreateLock = new object();
		private static int mTempID = -1;

		/// <summary>Names of the host connections configured in the running program.</summary>
		public static IEnumerable<string> ConnectionNames
		{
			get
			{
				return ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>()
					.Where(c => !string.IsNullOrEmpty(c.Name) && c.Name != "LocalSqlServer" && c.Name != "LocalSqliteServer")
					.Select(c => c.Name);
			}
		}

		public static SqliteConnection Open()
		{
			var identity = Thread.CurrentPrincipal?.Identity as BacchusIdentity;
			return Open(identity?.ConnectionName ?? ConnectionNames.First());
		}

		public static SqliteConnection Open(string connectionID)
		{
			var connectionString = ConnectionStringFor(connectionID);
			var file = connectionString.Substring("Data Source=".Length);
			lock (mCreateLock)
			{
				if (!File.Exists(file))
				{
					Create(connectionString, file);
				}
			}
			var connection = new SqliteConnection(connectionString);
			connection.Open();
			return connection;
		}

		public static string ConnectionStringFor(string connectionID)
		{
			var settings = ConfigurationManager.ConnectionStrings[connectionID];
			if (settings == null || !ConnectionNames.Contains(connectionID))
			{
				throw new ArgumentException("Unknown connection " + connectionID);
			}
			var file = new SqliteConnectionStringBuilder(settings.ConnectionString).DataSource;
			return "Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
		}

		private static void Create(string connectionString, string file)
		{
			try
			{
				using (var connection = new SqliteConnection(connectionString))
				{
					connection.Open();
					var assembly = typeof(HostStore).Assembly;
					foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".sql")).OrderBy(n => n, StringComparer.Ordinal))
					{
						using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
						using (var command = new SqliteCommand(reader.ReadToEnd(), connection))
						{
							command.ExecuteNonQuery();
						}
					}
				}
			}
			catch
			{
				SqliteConnection.ClearAllPools();
				File.Delete(file);
				throw;
			}
		}

		public static List<T> Load<T>(string table = null, string where = null, params object[] args) where T : new()
		{
			table = table ?? typeof(T).Name;
			var result = new List<T>();
			using (var connection = Open())
			using (var command = Command(connection, "SELECT * FROM " + table + (where == null ? "" : " WHERE " + where), args))
			using (var reader = command.ExecuteReader())
			{
				var properties = Enumerable.Range(0, reader.FieldCount)
					.Select(i => Property(typeof(T), reader.GetName(i)))
					.Select(p => p?.GetSetMethod() == null ? null : p).ToArray();
				while (reader.Read())
				{
					var item = new T();
					for (int i = 0; i < properties.Length; i++)
					{
						if (properties[i] != null)
						{
							properties[i].SetValue(item, ToType(reader.GetValue(i), properties[i].PropertyType));
						}
					}
					result.Add(item);
				}
			}
			return result;
		}

		public static T LoadOne<T>(int id, string table = null) where T : class, new()
		{
			return Load<T>(table, "ID = @p0", id).FirstOrDefault();
		}

		public static void Save(object item, string table = null, params (string Column, object Value)[] keys)
		{
			table = table ?? item.GetType().Name;
			var idProperty = item.GetType().GetProperty("ID");
			var id = (int)idProperty.GetValue(item);
			using (var connection = Open())
			{
				var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				foreach (var column in Columns(connection, table).Where(c => !c.Equals("ID", StringComparison.OrdinalIgnoreCase)))
				{
					var property = Property(item.GetType(), column);
					if (property?.GetGetMethod() != null)
					{
						values[column] = property.GetValue(item);
					}
				}
				foreach (var key in keys)
				{
					values[key.Column] = key.Value;
				}
				var names = values.Keys.ToList();
				var args = names.Select(n => values[n]).ToList();
				if (id > 0)
				{
					args.Add(id);
					var set = string.Join(", ", names.Select((n, i) => n + " = @p" + i));
					using (var update = Command(connection, "UPDATE " + table + " SET " + set + " WHERE ID = @p" + names.Count, args.ToArray()))
					{
						if (update.ExecuteNonQuery() > 0)
						{
							return;
						}
					}
					names.Add("ID");
				}
				var insert = "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES ("
					+ string.Join(", ", names.Select((n, i) => "@p" + i)) + ")";
				using (var command = Command(connection, insert, args.ToArray()))
				{
					command.ExecuteNonQuery();
				}
				if (id <= 0)
				{
					using (var command = Command(connection, "SELECT last_insert_rowid()"))
					{
						idProperty.SetValue(item, Convert.ToInt32(command.ExecuteScalar()));
					}
				}
			}
		}

		public static void Delete(object item, string table = null)
		{
			using (var connection = Open())
			using (var command = Command(connection, "DELETE FROM " + (table ?? item.GetType().Name) + " WHERE ID = @p0", item.GetType().GetProperty("ID").GetValue(item)))
			{
				command.ExecuteNonQuery();
			}
		}

		public static int NextTempID()
		{
			return Interlocked.Decrement(ref mTempID);
		}

		/// <summary>A command on the connection with @p0, @p1, ... bound to args.</summary>
		public static SqliteCommand Command(SqliteConnection connection, string sql, params object[] args)
		{
			var command = new SqliteCommand(sql, connection);
			for (int i = 0; i < args.Length; i++)
			{
				command.Parameters.AddWithValue("@p" + i, ToDatabase(args[i]));
			}
			return command;
		}

		/// <summary>The public instance property of the type named like the column, any case.</summary>
		public static PropertyInfo Property(Type type, string name)
		{
			return type.GetProperties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
		}

		private static List<string> Columns(SqliteConnection connection, string table)
		{
			var columns = new List<string>();
			using (var command = Command(connection, "PRAGMA table_info(" + table + ")"))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					columns.Add(reader["name"].ToString());
				}
			}
			return columns;
		}

		private static object ToDatabase(object value)
		{
			if (value == null)
			{
				return DBNull.Value;
			}
			if (value is Enum || value is bool)
			{
				return Convert.ToInt32(value);
			}
			if (value is DateTime date)
			{
				return date.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
			}
			return value;
		}

		/// <summary>Converts a database or condition value to the given property type.</summary>
		public static object ToType(object value, Type type)
		{
			var target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null || value is DBNull)
			{
				return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
			}
			if (target.IsInstanceOfType(value))
			{
				return value;
			}
			if (target.IsEnum)
			{
				return value is string name ? Enum.Parse(target, name) : Enum.ToObject(target, Convert.ToInt64(value));
			}
			if (target == typeof(DateTime) && value is string text)
			{
				return DateTime.Parse(text, CultureInfo.InvariantCulture);
			}
			if (target == typeof(bool) && value is string flag)
			{
				return flag == "1" || flag.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
	}
}
