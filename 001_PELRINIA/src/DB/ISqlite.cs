/*
 * Declares one way to obtain a SQLiteConnection, hiding where the connection comes from.
 */
using SQLite;


namespace PELRINIA.DB
{
    public interface ISQLite
    {
        SQLiteConnection getConnection();
    }
}
