// Stand-in for Android's SQLite API (Mono.Android: Android.Database, Android.Database.Sqlite), handed on to
// Microsoft.Data.Sqlite; the database file lives in the app's data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
	public interface ICursor : IJavaObject
	{
		int Count { get; }
		bool MoveToFirst();
		bool MoveToNext();
		int GetColumnIndex(string columnName);
		string GetString(int columnIndex);
		void Close();
	}
}

namespace Android.Database.Sqlite
{
	using Android.Database;

	public abstract class SQLiteClosable : Java.Lang.Object { }

	public sealed class SQLiteDatabase : SQLiteClosable
	{
		public interface ICursorFactory : IJavaObject { }

		readonly SqliteConnection connection;

		internal SQLiteDatabase(string path)
		{
			connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
			connection.Open();
		}

		internal int Version
		{
			get { return Convert.ToInt32(Command("PRAGMA user_version").ExecuteScalar()); }
			set { Command("PRAGMA user_version = " + value).ExecuteNonQuery(); }
		}

		SqliteCommand Command(string sql, IEnumerable<object> args = null)
		{
			var cmd = connection.CreateCommand();
			cmd.CommandText = sql;
			int i = 0;
			foreach (var a in args ?? Enumerable.Empty<object>())
				cmd.Parameters.AddWithValue("$p" + i++, a ?? DBNull.Value);
			return cmd;
		}

		// Android binds "?" placeholders by position; they become $p0, $p1, ...
		static string Bind(string sql, int first = 0)
		{
			if (sql == null)
				return null;
			int i = first;
			var sb = new System.Text.StringBuilder();
			bool quoted = false;
			foreach (var c in sql)
			{
				if (c == '\'')
					quoted = !quoted;
				if (c == '?' && !quoted)
					sb.Append("$p").Append(i++);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		static string Where(string whereClause, int first = 0) => string.IsNullOrEmpty(whereClause) ? "" : " WHERE " + Bind(whereClause, first);

		public void ExecSQL(string sql) => Command(sql).ExecuteNonQuery();

		public long Insert(string table, string nullColumnHack, ContentValues values)
		{
			try
			{
				var keys = values.Values.Keys.ToList();
				var sql = keys.Count == 0
					? "INSERT INTO " + table + " (" + nullColumnHack + ") VALUES (NULL)"
					: "INSERT INTO " + table + " (" + string.Join(", ", keys) + ") VALUES (" + string.Join(", ", keys.Select((k, i) => "$p" + i)) + ")";
				Command(sql, keys.Select(k => (object)values.Values[k])).ExecuteNonQuery();
				return Convert.ToInt64(Command("SELECT last_insert_rowid()").ExecuteScalar());
			}
			catch (SqliteException)
			{
				return -1;
			}
		}

		public int Update(string table, ContentValues values, string whereClause, string[] whereArgs)
		{
			var keys = values.Values.Keys.ToList();
			var args = keys.Select(k => (object)values.Values[k]).Concat(whereArgs ?? new string[0]).ToList();
			// the SET values take the first parameters, the WHERE arguments follow them
			var where = Where(whereClause, keys.Count);
			var sql = "UPDATE " + table + " SET " + string.Join(", ", keys.Select((k, i) => k + " = $p" + i)) + where;
			return Command(sql, args).ExecuteNonQuery();
		}

		public int Delete(string table, string whereClause, string[] whereArgs) => Command("DELETE FROM " + table + Where(whereClause), whereArgs).ExecuteNonQuery();

		public ICursor Query(string table, string[] columns, string selection, string[] selectionArgs, string groupBy, string having, string orderBy)
		{
			var sql = "SELECT " + (columns == null ? "*" : string.Join(", ", columns)) + " FROM " + table + Where(selection)
				+ (string.IsNullOrEmpty(groupBy) ? "" : " GROUP BY " + groupBy)
				+ (string.IsNullOrEmpty(having) ? "" : " HAVING " + having)
				+ (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
			using (var reader = Command(sql, selectionArgs).ExecuteReader())
			{
				var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
				var rows = new List<object[]>();
				while (reader.Read())
				{
					var row = new object[reader.FieldCount];
					reader.GetValues(row);
					rows.Add(row);
				}
				return new Cursor(names, rows);
			}
		}

		public void Close() => connection.Close();

		sealed class Cursor : Java.Lang.Object, ICursor
		{
			readonly string[] names;
			readonly List<object[]> rows;
			int position = -1;

			public Cursor(string[] names, List<object[]> rows) { this.names = names; this.rows = rows; }

			public int Count => rows.Count;
			public bool MoveToFirst() => Move(0);
			public bool MoveToNext() => Move(position + 1);
			public int GetColumnIndex(string columnName) => Array.IndexOf(names, columnName);
			public void Close() { }

			public string GetString(int columnIndex)
			{
				if (position < 0 || position >= rows.Count)
					throw new Java.Lang.IndexOutOfBoundsException("Index " + position + " requested, with a size of " + rows.Count);
				var value = rows[position][columnIndex];
				return value is DBNull ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}

			bool Move(int to)
			{
				position = Math.Max(-1, Math.Min(to, rows.Count));
				return position >= 0 && position < rows.Count;
			}
		}
	}

	public abstract class SQLiteOpenHelper : Java.Lang.Object
	{
		readonly Context context;
		readonly string name;
		readonly int version;
		SQLiteDatabase database;

		/// <summary>
		/// Android rejects a version below 1 with IllegalArgumentException, but this stub accepts
		/// any version and ignores the factory.
		/// </summary>
		protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
		{
			this.context = context;
			this.name = name;
			this.version = version;
		}

		public abstract void OnCreate(SQLiteDatabase db);
		public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);

		public SQLiteDatabase ReadableDatabase => WritableDatabase;

		/// <summary>Opens the database in the app's databases folder, creating or upgrading it on first use.</summary>
		public SQLiteDatabase WritableDatabase
		{
			get
			{
				lock (this)
				{
					if (database != null)
						return database;
					string path;
					if (name == null)
						path = ":memory:";
					else
					{
						var folder = System.IO.Path.Combine(context.DataDir, "databases");
						System.IO.Directory.CreateDirectory(folder);
						path = System.IO.Path.Combine(folder, name);
					}
					var db = new SQLiteDatabase(path);
					int old = db.Version;
					if (old != version)
					{
						// A stored version higher than the requested one still goes to OnUpgrade
						// here. Android instead calls onDowngrade, which throws by default.
						// Android also runs onCreate and onUpgrade inside a transaction, which
						// this stub does not.
						if (old == 0)
							OnCreate(db);
						else
							OnUpgrade(db, old, version);
						db.Version = version;
					}
					return database = db;
				}
			}
		}

		public void Close()
		{
			lock (this)
			{
				database?.Close();
				database = null;
			}
		}
	}
}
