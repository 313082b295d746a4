/*
 * Builds the static SQLite database once, in the background: it runs all of
 * StreamingAssets/static.sql against a new static.db under persistentDataPath and only then passes
 * the path to StaticDatabase, whose Query throws until that call. A failure is only logged, which
 * leaves StaticDatabase not ready.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace XSangoCommon.Datas
{
    /// <summary>
    /// Made once (Singleton): builds the static database from StreamingAssets/static.sql into a file
    /// under persistentDataPath, off the main thread, then marks StaticDatabase ready.
    /// </summary>
    public class PreloadSqlitData
    {
        public PreloadSqlitData()
        {
            string script = Path.Combine(Application.streamingAssetsPath, "static.sql");
            string file = Path.Combine(Application.persistentDataPath, "static.db");
            Task.Run(() =>
            {
                try
                {
                    // Deleting first makes the script run on a new, empty file; File.Delete does
                    // nothing when the file does not exist.
                    File.Delete(file);
                    using (SqliteConnection connection = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
                    using (SqliteCommand cmd = connection.CreateCommand())
                    {
                        connection.Open();
                        cmd.CommandText = File.ReadAllText(script);
                        cmd.ExecuteNonQuery();
                    }
                    // This runs only after the using block has disposed the connection, so the
                    // first Query opens a finished file.
                    StaticDatabase.Instance.SetReady(file);
                }
                catch (Exception e)
                {
                    SafeLogger.LogError("static data: " + e);
                }
            });
        }
    }
}
