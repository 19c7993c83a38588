using System;
using System.IO;
using com.alvitra.SmartADMS.Droid;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(SQLiteAndroid))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>The app's SQLite database: SmartADMS.db3 in the data folder, in WAL mode. A backup is a copy of it
    /// (taken through SQLite's backup API, so it is whole while the app runs) with the settings as an .ini beside it.</summary>
    public class SQLiteAndroid : ISQLite
    {
        public const string FileName = "SmartADMS.db3";

        static readonly object gate = new object();
        static SQLiteConnection connection;
        static string connectionPath;

        public static string DatabasePath => Path.Combine(AppFolders.Data, FileName);

        static string BackupPath => Path.Combine(AppFolders.Sub("backup"), FileName);

        public SQLiteConnection GetConnection()
        {
            lock (gate)
            {
                if (connection == null || connectionPath != DatabasePath)   // the data folder can change (a new test session)
                {
                    connection?.Close();
                    var conn = new SQLiteConnection(DatabasePath);
                    conn.ExecuteScalar<string>("PRAGMA journal_mode=WAL");
                    connection = conn;
                    connectionPath = DatabasePath;
                }
                return connection;
            }
        }

        /// <summary>Copies the database to backup/SmartADMS.db3, writes the settings beside it as SmartADMS.ini and
        /// returns the copy's path.</summary>
        public string CopySQLDatabaseAndCreateIni(string inicontents)
        {
            string path = BackupPath;
            foreach (var old in new[] { path, path + "-wal", path + "-shm" })
                if (File.Exists(old)) File.Delete(old);
            GetConnection().Backup(path);
            File.WriteAllText(Path.ChangeExtension(path, ".ini"), inicontents ?? "");
            return path;
        }

        /// <summary>Reads the backup copy back into the database and returns the settings saved with it.</summary>
        public string LoadSQLDatabaseAndSettings()
        {
            string path = BackupPath;
            string ini = Path.ChangeExtension(path, ".ini");
            if (!File.Exists(path) || !File.Exists(ini))
                throw new FileNotFoundException("There is no backup to load", path);
            GetConnection();
            using (var backup = new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly))
                backup.Backup(DatabasePath);
            return File.ReadAllText(ini);
        }
    }
}
