/*
 * Restores a grid's saved column visibility for a user and component from the local SQLite
 * database. It reads the comma-separated COLUMNLIST and closes the database, even on error. It
 * then shows each column whose flag is "1" and hides the others, in column order.
 */
using System.Windows.Forms;
using System.Data.SQLite;

namespace CortexUtility
{
    public static class WindowUtility
    {
        public static void InitializeColumns(DataGridView dataGridView, string userId, string componentName)
        {
            Dbcalls db = new Dbcalls(@"data source=cortexplus.dbf;Password=DB_PASSWORD_PLACEHOLDER");
            db.Connect();

            string[] columnFlags = null;
            try
            {
                // Single quotes are doubled so the values stay inside the SQL string literals.
                string query = "SELECT COLUMNLIST FROM SHOWHIDECOLUMNS WHERE USERID = '" + (userId ?? "").Replace("'", "''") + "' AND COMPONENTNAME = '" + (componentName ?? "").Replace("'", "''") + "'";
                SQLiteDataReader rdr = db.Select(query);

                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        var colrow = rdr["COLUMNLIST"] as string;
                        // If several rows match, the last one read wins; blanks are dropped, so
                        // "1,,0" gives two flags.
                        if (colrow != null) columnFlags = colrow.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }
            finally
            {
                db.Close();
            }

            // With no saved row, or a NULL list, the columns are left untouched.
            if (columnFlags == null) return;

            var i = 0;
            //loop through dataGridView column collection
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Columns past the end of the saved list, e.g. added after it was saved, stay as they are.
                if (i == columnFlags.Length) break;
                column.Visible = columnFlags[i++] == "1";
            }
        }
    }
}
