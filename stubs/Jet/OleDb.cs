// Stand-in for the Jet OLE DB provider (System.Data.OleDb), which Mono does not have ("OleDb is
// not implemented"). Only the members that XMLAccess.cs calls. They hand on to Mono.Data.Sqlite:
// the connection string's "data source" is a SQLite file made from stubs/Jet/schema.sql, and the
// SQL runs as XMLAccess writes it. Values come back typed as Jet gives them: a DATETIME column as
// DateTime whatever text was written into it, Yes/No as Boolean, Long Integer as Int32. Dates
// compare as the text stored, so the desktop software's own rows hold them as yyyy-MM-dd.
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            string dataSource = connectionString.Split(';').Select(part => part.Split(new[] { '=' }, 2))
                .First(pair => pair[0].Trim().Equals("data source", StringComparison.OrdinalIgnoreCase))[1];
            Sqlite = new SqliteConnection("Data Source=" + dataSource.Trim() + ";FailIfMissing=True");
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }

        public void Dispose()
        {
            Sqlite.Dispose();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        // The user tables, in a TABLE_NAME column.
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            using (OleDbCommand cmd = new OleDbCommand("SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'", this))
            using (OleDbDataAdapter adapter = new OleDbDataAdapter(cmd))
            {
                DataTable tables = new DataTable();
                adapter.Fill(tables);
                return tables;
            }
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        internal readonly SqliteCommand Sqlite;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            Sqlite = connection.Sqlite.CreateCommand();
            Sqlite.CommandText = commandText;
            Parameters = new OleDbParameterCollection(Sqlite);
        }

        public string CommandText
        {
            get { return Sqlite.CommandText; }
            set { Sqlite.CommandText = value; }
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Sqlite.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return Sqlite.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public void Dispose()
        {
            Sqlite.Dispose();
        }
    }

    // The parameters are bound in order to the ? of the SQL, as Jet does; their names are unused.
    public sealed class OleDbParameterCollection
    {
        private readonly SqliteCommand m_command;

        internal OleDbParameterCollection(SqliteCommand command)
        {
            m_command = command;
        }

        public void AddWithValue(string parameterName, object value)
        {
            m_command.Parameters.Add(new SqliteParameter { Value = value });
        }
    }

    public sealed class OleDbDataReader : IDisposable
    {
        private static readonly string[] DateFormats =
        {
            "dd/MM/yyyy", "yyyy-MM-dd", "HH:mm:ss", "HH:mm", "dd/MM/yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss"
        };
        // Jet's date of a time without a date.
        private static readonly DateTime TimeOnlyDate = new DateTime(1899, 12, 30);

        private readonly SqliteDataReader m_reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            m_reader = reader;
        }

        internal int FieldCount
        {
            get { return m_reader.FieldCount; }
        }

        public bool Read()
        {
            return m_reader.Read();
        }

        public object GetValue(int i)
        {
            if (m_reader.IsDBNull(i))
                return DBNull.Value;
            if (IsDate(i))
            {
                string text = m_reader.GetString(i);
                if (text == "")
                    return DBNull.Value;
                DateTime date = DateTime.ParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
                return date.Date == DateTime.MinValue ? TimeOnlyDate + date.TimeOfDay : date;
            }
            object value = m_reader.GetValue(i);
            return value is long ? (object)Convert.ToInt32(value) : value;
        }

        internal string GetName(int i)
        {
            return m_reader.GetName(i);
        }

        internal Type GetFieldType(int i)
        {
            if (IsDate(i))
                return typeof(DateTime);
            Type type = m_reader.GetFieldType(i);
            return type == typeof(long) ? typeof(int) : type;
        }

        private bool IsDate(int i)
        {
            return m_reader.GetDataTypeName(i).Equals("DATETIME", StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose()
        {
            m_reader.Dispose();
        }
    }

    public sealed class OleDbDataAdapter : IDisposable
    {
        private readonly OleDbCommand m_command;

        public OleDbDataAdapter(OleDbCommand command)
        {
            m_command = command;
        }

        public int Fill(DataTable dataTable)
        {
            using (OleDbDataReader reader = m_command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                int rows = 0;
                for (; reader.Read(); rows++)
                    dataTable.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                return rows;
            }
        }

        public void Dispose()
        {
        }
    }
}
