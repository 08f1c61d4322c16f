// Stand-in for Media Center's guide database: a SQLite file read through Mono.Data.Sqlite.
using System.Data;
using Mono.Data.Sqlite;

namespace Microsoft.Ehome.Epg.Database
{
    public class SqlLiteConnection
    {
        readonly SqliteConnection connection = new SqliteConnection();

        public void Init(string database, bool readOnly)
        {
            connection.ConnectionString = "Data Source=" + database + ";Read Only=" + readOnly;
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public object CreateCommand()
        {
            return new SqlLiteCommand { Command = connection.CreateCommand() };
        }
    }

    public class SqlLiteCommand
    {
        internal SqliteCommand Command;

        public string CommandText { set { Command.CommandText = value; } }

        public CommandType CommandType { set { Command.CommandType = value; } }
    }

    public class SqlLiteDataAdapter
    {
        public SqlLiteCommand SelectCommand;

        public int Fill(DataSet dataSet)
        {
            return new SqliteDataAdapter(SelectCommand.Command).Fill(dataSet);
        }
    }
}
