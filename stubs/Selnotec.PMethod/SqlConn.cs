// Stand-in for the maker's data library Selnotec.PMethod.Sql, which is not available, and for its
// SQL Server: runs the T-SQL that DbHelper sends on the SQLite file named by the connection string
// "ActivityDb" of the calling program's config, through Mono.Data.Sqlite (see TSqlBatch.cs).
using System.Data;
using System.Data.SqlClient;

namespace Selnotec.PMethod.Sql
{
    /// <summary>Read connection: runs a command and returns its first result set.</summary>
    public class SqlConn
    {
        public DataTable sqlExecute(SqlCommand cmd)
        {
            DataSet ds = TSqlBatch.Run(cmd);
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }

        public void sqlUpdate(SqlCommand cmd)
        {
            TSqlBatch.Run(cmd);
        }
    }

    /// <summary>Read-write connection: the first item of the answer is a DataSet with one table per result set.</summary>
    public class SqlConns
    {
        public int isReadOnly = 1;

        public object[] ExecProcedures(SqlCommand cmd)
        {
            return new object[] { TSqlBatch.Run(cmd) };
        }
    }
}
