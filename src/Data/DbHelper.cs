/*
 * Runs SQL through two connection classes and builds paged SQL text. The execution methods all
 * funnel into the private GetDatatable, which copies parameters into a SqlCommand and runs it on
 * SqlConn for DBType.ReadOnly or on SqlConns for DBType.CanWrite. Errors caught there go to
 * WriteLog, which rethrows them, so a failure reaches callers as an exception. SetPageInfo turns a
 * page number into a row range, and either GetPageSql overload turns that range into a SQL Server
 * top query.
 */
using System;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using Selnotec.PMethod.Sql;
using System.Data.SqlClient;
using Selnotec.PMethod;
namespace Selnotec.Activity.Data
{
    public class DbHelper
    {
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static bool Exists(string sql, SqlParameter[] cmdParms)
        {
            // Returns true when cell [0][0] parses as an integer above zero, as a count query
            // returns. No rows or a null table gives false, and a non-numeric value makes
            // int.Parse throw FormatException.
            object obj = GetSingle(DBType.ReadOnly, CommandType.Text, sql, cmdParms);
            return (obj != null && int.Parse(obj.ToString()) > 0);
        }
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static bool Exists(DBType dbType, string sql, SqlParameter[] cmdParms)
        {
            object obj = GetSingle(dbType, CommandType.Text, sql, cmdParms);
            return (obj != null && int.Parse(obj.ToString()) > 0);
        }
        /// <summary>
        /// 获取单行首列，返回Object
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="cmdParms"></param>
        /// <param name="sql"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static Object GetSingle(DBType dbType, CommandType commandType, string sql, SqlParameter[] cmdParms)
        {
            // The whole result is loaded as a table and only cell [0][0] is returned. The result
            // is null when the table is null or empty, while a database NULL comes back as
            // DBNull.Value.
            DataTable dt = GetDatatable(dbType, commandType, sql, cmdParms);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0][0];
            else
                return null;
        }
        /// <summary>
        /// 执行SQL返回首行首列（兼容代码）
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static object ExecuteScalar(string sql)
        {
            DataTable dt = GetDatatable(sql);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0][0];
            else
                return null;
        }
        /// <summary>
        /// 得到结果集
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="commandType"></param>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static DataTable GetDatatable(DBType dbType, CommandType commandType, string sql, SqlParameter[] cmdParms)
        {
            return GetDatatable(dbType, commandType, sql, cmdParms, true);
        }

        /// <summary>
        /// 获取结果集
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="cmdParms"></param>
        /// <param name="sql"></param>
        /// <param name="entity"></param>
        private static DataTable GetDatatable(DBType dbType, CommandType commandType, string sql, SqlParameter[] cmdParms, bool returnsTable)
        {
            DataTable dt = null;
            SqlCommand cmd = new SqlCommand(sql);
            if (cmdParms != null)
            {
                foreach (SqlParameter prm in cmdParms)
                {
                    // ADO.NET treats a null Value as not supplied, so input values are switched to
                    // DBNull.Value. This changes the caller's SqlParameter objects.
                    if ((prm.Direction == ParameterDirection.InputOutput || prm.Direction == ParameterDirection.Input) && (prm.Value == null))
                    {
                        prm.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(prm);
                }
            }
            cmd.CommandType = commandType;
            try
            {
                if (dbType == DBType.ReadOnly)
                {
                    if (returnsTable)
                        dt = new SqlConn().sqlExecute(cmd);
                    else
                        new SqlConn().sqlUpdate(cmd);

                }
                // For CanWrite with a table wanted, the result is the first table of the DataSet
                // at objs[0]; otherwise the returned array is ignored. ReadOnly without a table
                // goes through sqlUpdate, and any other DBType runs nothing and returns null.
                if (dbType == DBType.CanWrite)
                {
                    SqlConns sq = new SqlConns();
                    sq.isReadOnly = 0;//只读和可以读写数据库链接都有
                    Object[] objs = sq.ExecProcedures(cmd);
                    if (returnsTable)
                    {
                        var dsObj = (DataSet)objs[0];
                        dt = dsObj.Tables[0];
                    }
                }
            }
            catch (Exception _ex)
            {
                // WriteLog rethrows, so an execution error leaves here as the original exception
                // instead of a null table.
                WriteLog("出错了：" + sql, _ex);
            }
            return dt;
        }
        /// <summary>
        /// 得到结果集
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="cmdParms"></param>
        /// <param name="sql"></param>
        /// <param name="entity"></param>
        public static DataTable GetDatatable(string sql)
        {
            return GetDatatable(DBType.ReadOnly, CommandType.Text, sql, null);
        }
        /// <summary>
        /// 执行一次非结果返回的操作
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static bool ExecuteNonQuery(DBType dbType, System.Data.CommandType commandType, string sql, SqlParameter[] cmdParms)
        {
            try
            {
                // Runs the command without asking for a table, and true means no exception
                // occurred. A failure goes to WriteLog, which rethrows it to the caller.
                GetDatatable(dbType, commandType, sql, cmdParms, false);
                return true;
            }
            catch (Exception em)
            {
                WriteLog("出错了：" + sql, em);
                return false;
            }
        }
        /// <summary>
        /// 数据修改专用
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static bool SqlUpdate(string sql, SqlParameter[] cmdParms)
        {
            return ExecuteNonQuery(DBType.CanWrite, System.Data.CommandType.Text, sql, cmdParms);
        }
        /// <summary>
        /// 专用数据修改
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="sql"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public static bool SqlUpdate(CommandType commandType, string sql, SqlParameter[] cmdParms)
        {
            return ExecuteNonQuery(DBType.CanWrite, commandType, sql, cmdParms);
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="exObj"></param>
        public static void WriteLog(string msg, Exception exObj)
        {
            // Throws the passed exception again, which is how both catch blocks in this class let
            // failures propagate.
            throw exObj;
        }
        /// <summary>
        /// 分页统一调用函数 转换条件
        /// </summary>
        /// <param name="fileds"></param>
        /// <param name="table"></param>
        /// <param name="where"></param>
        /// <param name="pxstr"></param>
        /// <param name="StartIndex"></param>
        /// <param name="EndIndex"></param>
        /// <returns></returns>
        public static string GetPageSql(string fileds, string table, string where, string pxstr, int StartIndex, int EndIndex)
        {
            // Each sort term is reversed: a closing asc or desc swaps, and a term with neither gets desc.
            string[] terms = Regex.Split(pxstr, @",(?![^(]*\))");
            // Splitting only on commas outside parentheses keeps function arguments together. "a
            // desc, isnull(b,0)" yields "a asc" and " isnull(b,0) desc", rejoined with commas.
            for (int t = 0; t < terms.Length; t++)
            {
                Match m = Regex.Match(terms[t], @"^(.*?)\s+(asc|desc)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                terms[t] = m.Success ? m.Groups[1].Value + (m.Groups[2].Value.ToLower() == "asc" ? " desc" : " asc") : terms[t].TrimEnd() + " desc";
            }
            string pxstr2 = string.Join(",", terms);

            // The window width is clamped, so a negative width becomes 0. For example, StartIndex
            // 31 with EndIndex 30 gives 0.
            int rowc = EndIndex - StartIndex + 1;
            if (rowc < 1)
                rowc = 0;

            string sqlstr = "";
            if (StartIndex == 1)
            {
                // The first page needs only a top query, and with rowc 0 it returns no rows.
                sqlstr = "select top " + rowc + " " + fileds + " from " + table + " where " + where + " order by " + pxstr;
            }
            else
            {
                if (rowc > 0)
                {
                    // Later pages take the first EndIndex rows, keep the last rowc of them by
                    // reading in reversed order, then restore the requested order. For StartIndex
                    // 21 and EndIndex 30, that means top 30, then the last 10 by reversed order,
                    // giving rows 21 to 30 re-sorted.
                    sqlstr = "select top " + EndIndex + " " + fileds + " from " + table + " where " + where + " order by " + pxstr;
                    sqlstr = "select top " + rowc + " * from (" + sqlstr + ") temt order by " + pxstr2;
                    sqlstr = "select * from (" + sqlstr + ") temt2 order by " + pxstr;
                }
                else
                {
                    // An empty later page returns the column shape with no rows, and the where
                    // clause is left out.
                    sqlstr = "select top 0 " + fileds + " from " + table;
                }
            }
            return sqlstr;
        }
        /// <summary>
        /// 用来生成sql分页
        /// </summary>
        /// <param name="fileds"></param>
        /// <param name="table"></param>
        /// <param name="where"></param>
        /// <param name="pxstr"></param>
        /// <param name="StartIndex"></param>
        /// <param name="EndIndex"></param>
        /// <param name="pxtype"></param>
        /// <returns></returns>
        public static string GetPageSql(string fileds, string table, string where, string pxstr, int StartIndex, int EndIndex, string pxtype)
        {
            int rowc = EndIndex - StartIndex + 1;
            if (rowc < 1)
                rowc = 0;
            string func = "max";
            string orderx = " > ";

            // pxstr is a single key column here. For "desc" the boundary is the smallest key
            // already passed and the page continues below it; for any other pxtype it is the
            // largest key and the page continues above it.
            if (pxtype == "desc")
            {
                func = "min";
                orderx = " < ";
            }

            string sqlstr = "";
            if (StartIndex == 1)
            {
                sqlstr = "select top " + rowc + " " + fileds + " from " + table + " where " + where + " order by " + pxstr + " " + pxtype;
            }
            else
            {
                // The boundary is the key of the last row before StartIndex.
                sqlstr = "select top " + (StartIndex - 1).ToString() + " " + pxstr + " from " + table + " where " + where + " order by " + pxstr + " " + pxtype;
                sqlstr = "select " + func + "(" + pxstr + ") from (" + sqlstr + ") temt";
                // Example, ascending with StartIndex 21 and EndIndex 30: the first 20 keys are
                // read, their max is the boundary, and the 10 rows with a larger key form the
                // page. Rows are split by value, so positions match only when pxstr values are
                // unique.
                sqlstr = "select top " + rowc + " " + fileds + " from " + table + " where  " + where + " and " + pxstr + orderx + "(" + sqlstr + ") order by " + pxstr + " " + pxtype;
            }
            return sqlstr;
        }
        /// <summary>
        /// 设置分页组件信息
        /// </summary>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="TotalNum"></param>
        /// <param name="StartIndex"></param>
        /// <param name="EndIndex"></param>
        public static void SetPageInfo(int PageIndex, int PageSize, int TotalNum, out int StartIndex, out int EndIndex)
        {
            // Turns a 1-based page into an inclusive 1-based row range capped at TotalNum. Page 3
            // of size 10 with 25 rows gives 21 to 25. With 15 rows it gives 21 to 15, which
            // GetPageSql treats as an empty page.
            StartIndex = (PageIndex - 1) * PageSize + 1;
            EndIndex = PageIndex * PageSize;
            if (EndIndex > TotalNum)
                EndIndex = TotalNum;
        }
    }
}
