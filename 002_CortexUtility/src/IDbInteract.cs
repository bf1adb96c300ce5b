/*
 * Lists the SQLite operations an implementer provides: connecting, and running update, delete and
 * select query text.
 */
using System.Data.SQLite;
namespace CortexUtility
{
    interface IDbInteract
    {
        void Connect();
        bool Update(string cfvQueryDelete, string cyfpQueryInsert);
        bool Delete(string cfvQuery);
        SQLiteDataReader Select(string cyfpQuery);
    }
}
