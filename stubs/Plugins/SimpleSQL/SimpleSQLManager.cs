// Replacement for the SimpleSQL plug-in: SimpleSQLManager, which runs the game's SQL through sqlite-net on a SQLite file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleSQLManager : MonoBehaviour
    {
        // The database file under Application.persistentDataPath (Unity's databaseFile asset name), e.g. "user.bytes".
        // It is made on first open from data/<name without extension>.sql, or empty when there is no such file.
        public string databaseName;

        SQLiteConnection connection;

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            return Open().Query<T>(sql, args);
        }

        public T QueryFirstRecord<T>(out bool recordExists, string sql, params object[] args) where T : new()
        {
            List<T> rows = Query<T>(sql, args);
            recordExists = rows.Count > 0;
            return recordExists ? rows[0] : default(T);
        }

        public int Execute(string sql, params object[] args)
        {
            return Open().Execute(sql, args);
        }

        SQLiteConnection Open()
        {
            if (connection != null) return connection;
            if (string.IsNullOrEmpty(databaseName))
                throw new InvalidOperationException("SimpleSQLManager '" + name + "' has no databaseName");
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, databaseName);
            bool fresh = !File.Exists(path);
            SQLiteConnection conn = new SQLiteConnection(path, storeDateTimeAsTicks: false);
            if (fresh)
            {
                string sqlFile = FindSql(Path.GetFileNameWithoutExtension(databaseName) + ".sql");
                if (sqlFile != null)
                {
                    string script = File.ReadAllText(sqlFile);
                    if (!Regex.IsMatch(script, @"^\s*BEGIN\b", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        script = "BEGIN;\n" + script + "\nCOMMIT;";
                    int rc = SQLitePCL.raw.sqlite3_exec(conn.Handle, script, out string error);
                    if (rc != SQLitePCL.raw.SQLITE_OK)
                    {
                        conn.Close();
                        File.Delete(path);
                        throw new InvalidOperationException("SimpleSQL: " + sqlFile + ": " + error);
                    }
                }
            }
            connection = conn;
            return connection;
        }

        // The repository's data/ folder, found as the engine's stand-in finds it: GAME_DATA_ROOT (the folder holding
        // data/, or data/ itself), else the first folder holding data/ up from the working folder or the program's folder.
        static string FindSql(string fileName)
        {
            string setting = Environment.GetEnvironmentVariable("GAME_DATA_ROOT");
            string folder = null;
            if (!string.IsNullOrEmpty(setting))
            {
                string full = Path.GetFullPath(setting);
                folder = Directory.Exists(Path.Combine(full, "data")) ? Path.Combine(full, "data") : full;
            }
            else
            {
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo dir = new DirectoryInfo(start); dir != null && folder == null; dir = dir.Parent)
                        if (Directory.Exists(Path.Combine(dir.FullName, "data"))) folder = Path.Combine(dir.FullName, "data");
                    if (folder != null) break;
                }
            }
            if (folder == null) return null;
            string file = Path.Combine(folder, fileName);
            return File.Exists(file) ? file : null;
        }

        void OnDestroy()
        {
            if (connection == null) return;
            connection.Close();
            connection = null;
        }
    }
}
