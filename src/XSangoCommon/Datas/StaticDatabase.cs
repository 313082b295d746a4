using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace XSangoCommon.Datas
{
    /// <summary>
    /// The static game data: an SQLite file that PreloadSqlitData builds. One connection is opened on
    /// the first query and kept until ReleaseAllConnections; the next query opens a new one.
    /// </summary>
    public class StaticDatabase
    {
        public static readonly StaticDatabase Instance = new StaticDatabase();

        public volatile bool isReady;
        string file;
        SqliteConnection connection;

        public static void registerLua()
        {
            XSanguoLuaEngine.Lua["StaticDatabase"] = Instance;
        }

        /// <summary>Called by PreloadSqlitData once the file is built.</summary>
        internal void SetReady(string file)
        {
            lock (this) this.file = file;
            isReady = true;
        }

        /// <summary>Every row of the query, each as its column values (TEXT as string, INTEGER as long).</summary>
        public List<object[]> Query(string sql)
        {
            lock (this)
            {
                if (!isReady) throw new InvalidOperationException("static data is not ready");
                if (connection == null)
                {
                    connection = new SqliteConnection("Data Source=" + file + ";Pooling=False");
                    connection.Open();
                }
                List<object[]> rows = new List<object[]>();
                using (SqliteCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                    }
                }
                return rows;
            }
        }

        public void ReleaseAllConnections()
        {
            lock (this)
            {
                if (connection != null) connection.Dispose();
                connection = null;
            }
        }
    }
}
