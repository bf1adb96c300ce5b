/*
 * Wraps one SQLite connection that runs raw SQL text. Connect opens it once, and Insert, Delete,
 * Select and Update run commands on it. Close releases the reader, command and connection. Connect
 * must come first, since the other methods throw NullReferenceException while the connection is
 * null. Close nulls the connection so that a later Connect opens a new one.
 */
using System.Data.SQLite;

namespace CortexUtility
{
    public class Dbcalls : IDbInteract
    {
        readonly string _cgvConnectionStr;
        SQLiteConnection _cygvSqlite;
        SQLiteCommand _cygvCmd;
        SQLiteDataReader _cygvReader;
        SQLiteTransaction _cygvSqltrans;

        public Dbcalls(string connectionStr)
        {
            _cgvConnectionStr = connectionStr;
        }

        public void Connect()
        {
            if (_cygvSqlite != null) return;
            _cygvSqlite = new SQLiteConnection(_cgvConnectionStr);
            _cygvSqlite.Open();
        }

        public bool Insert(string cyfpQuery)
        {
            _cygvCmd = _cygvSqlite.CreateCommand();
            _cygvCmd.CommandText = cyfpQuery;
            var totalEffect = _cygvCmd.ExecuteNonQuery();

            // Succeeds only when at least one row changed; an insert that affects nothing reports
            // false.
            return totalEffect >= 1;
        }

        /// <summary>
        /// Delete then insert inside one transaction; either failing or throwing rolls back both, so
        /// the row is never left missing.
        /// </summary>
        public bool Update(string cfvQueryDelete, string cyfpQueryInsert)
        {
            // Disposing the transaction rolls it back unless it was committed.
            using (_cygvSqltrans = _cygvSqlite.BeginTransaction())
            {
                // Because Delete succeeds on zero rows, Update still inserts when no row existed
                // yet, acting as replace-or-add.
                var succeeded = Delete(cfvQueryDelete);
                if (!succeeded)
                {
                    _cygvSqltrans.Rollback();
                    return false;
                }

                succeeded = Insert(cyfpQueryInsert);
                if (!succeeded)
                {
                    _cygvSqltrans.Rollback();
                    return false;
                }

                _cygvSqltrans.Commit();
                return true;
            }
        }

        /// <summary>
        /// Only one transaction field is kept, and Rollback or EndTransaction before this throws
        /// NullReferenceException. Commands on this connection run inside it, since SQLite
        /// transactions are per connection.
        /// </summary>
        public void BeginTransaction()
        {
            _cygvSqltrans = _cygvSqlite.BeginTransaction();
        }

        public void Rollback()
        {
            _cygvSqltrans.Rollback();
        }
        public void EndTransaction()
        {
            _cygvSqltrans.Commit();
        }

        public bool Delete(string cfvQuery)
        {
            _cygvCmd = _cygvSqlite.CreateCommand();
            _cygvCmd.CommandText = cfvQuery;
            var totalEffect = _cygvCmd.ExecuteNonQuery();

            // Zero affected rows still counts as success, so deleting a row that does not exist
            // returns true.
            return totalEffect >= 0;
        }

        public SQLiteDataReader Select(string cyfpQuery)
        {
            _cygvCmd = null;
            _cygvReader = null;
            _cygvCmd = _cygvSqlite.CreateCommand();
            _cygvCmd.CommandText = cyfpQuery;
            _cygvReader = _cygvCmd.ExecuteReader();

            // The reader is also kept in a field, so Close closes it; finish reading before
            // calling Close.
            return _cygvReader;
        }

        public void Close()
        {
            if (_cygvCmd != null)
            {
                _cygvCmd.Dispose();
            }

            if (_cygvReader != null)
            {
                _cygvReader.Close();
                _cygvReader.Dispose();
                _cygvReader = null;
            }
            if (_cygvSqlite != null)
            {
                _cygvSqlite.Close();
                _cygvSqlite.Dispose();
                _cygvSqlite = null;
            }
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
    }
}
