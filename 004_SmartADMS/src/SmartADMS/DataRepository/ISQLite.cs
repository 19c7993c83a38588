/*
 * Contract for getting an SQLite connection and for copying or loading the database together with
 * its settings.
 */
using Plugin.QuameRia.Abstractions;

using SQLite;

namespace com.alvitra.SmartADMS
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
        string CopySQLDatabaseAndCreateIni(string inicontents);
        string LoadSQLDatabaseAndSettings();

    }
}
