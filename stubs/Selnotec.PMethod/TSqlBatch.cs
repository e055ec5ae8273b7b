// Stand-in (see SqlConn.cs): runs one SQL Server batch on SQLite. It splits the batch into
// statements, runs IF, BEGIN ... END, DECLARE, SET @v and SELECT @v=... itself, passes over SET XACT_ABORT,
// and hands every other statement to SQLite, translating only what SQLite cannot read: TOP, @@IDENTITY,
// @@ERROR, BEGIN/COMMIT/ROLLBACK TRAN, UPDATE ... FROM with the target named again, and IDENTITY(1,1).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Selnotec.PMethod.Sql
{
    internal class TSqlBatch
    {
        /// <summary>A statement: plain tokens, an IF with the statement it guards, or a BEGIN ... END block.</summary>
        class Stmt
        {
            public List<string> Tokens;
            public List<string> Cond;
            public Stmt Then;
            public List<Stmt> Body;
        }

        static readonly Regex TokenRe = new Regex(
            @"\s+|--[^\n]*|/\*.*?\*/|'(?:[^']|'')*'|\[[^\]]*\]|@@?\w+|\d+(?:\.\d+)?|\w+|<>|<=|>=|!=|.",
            RegexOptions.Singleline);

        static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "BEGIN", "END", "COMMIT", "ROLLBACK", "CREATE" };

        readonly SqliteConnection conn;
        readonly Dictionary<string, object> vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly DataSet result = new DataSet();
        object identity = DBNull.Value;
        List<string> toks;
        int pos;

        TSqlBatch(SqliteConnection conn)
        {
            this.conn = conn;
        }

        public static DataSet Run(SqlCommand cmd)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["ActivityDb"];
            if (cs == null)
                throw new ConfigurationErrorsException("The connection string ActivityDb is missing from the program's config.");
            using (SqliteConnection conn = new SqliteConnection(cs.ConnectionString))
            {
                conn.Open();
                TSqlBatch batch = new TSqlBatch(conn);
                foreach (SqlParameter p in cmd.Parameters)
                    batch.vars[p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName] = p.Value;
                batch.toks = TokenRe.Matches(cmd.CommandText).Cast<Match>().Select(m => m.Value)
                    .Where(t => !char.IsWhiteSpace(t[0]) && !t.StartsWith("--") && !t.StartsWith("/*")).ToList();
                while (batch.SkipSemicolons())
                    batch.Exec(batch.Parse());
                return batch.result;
            }
        }

        #region Parsing
        bool Is(int i, string word)
        {
            return i < toks.Count && string.Equals(toks[i], word, StringComparison.OrdinalIgnoreCase);
        }

        bool IsTran(int i)
        {
            return Is(i, "TRAN") || Is(i, "TRANSACTION");
        }

        bool SkipSemicolons()
        {
            while (pos < toks.Count && toks[pos] == ";") pos++;
            return pos < toks.Count;
        }

        /// <summary>Whether the token at i starts a new statement; SET starts one only before a variable.</summary>
        bool StartsStatement(int i)
        {
            if (Is(i, "SET")) return i + 1 < toks.Count && toks[i + 1].StartsWith("@");
            return Starts.Contains(toks[i]);
        }

        /// <summary>Gathers tokens up to the next statement at the outer level.</summary>
        List<string> Gather()
        {
            List<string> list = new List<string>();
            int depth = 0;
            while (pos < toks.Count)
            {
                string t = toks[pos];
                if (depth == 0 && list.Count > 0 && (t == ";" || StartsStatement(pos))) break;
                if (t == "(") depth++;
                else if (t == ")") depth--;
                list.Add(t);
                pos++;
            }
            return list;
        }

        Stmt Parse()
        {
            Stmt s = new Stmt();
            if (Is(pos, "IF"))
            {
                pos++;
                s.Cond = Gather();
                SkipSemicolons();
                s.Then = Parse();
            }
            else if (Is(pos, "BEGIN") && !IsTran(pos + 1))
            {
                pos++;
                s.Body = new List<Stmt>();
                while (SkipSemicolons() && !Is(pos, "END"))
                    s.Body.Add(Parse());
                pos++;
            }
            else if (Is(pos, "BEGIN") || Is(pos, "COMMIT") || Is(pos, "ROLLBACK"))
            {
                s.Tokens = new List<string> { toks[pos++].ToUpperInvariant() };
                if (IsTran(pos)) pos++;
            }
            else
            {
                s.Tokens = Gather();
            }
            return s;
        }
        #endregion

        #region Running
        void Exec(Stmt s)
        {
            if (s.Body != null)
            {
                foreach (Stmt b in s.Body) Exec(b);
                return;
            }
            if (s.Cond != null)
            {
                // IF runs its condition through SQLite as a CASE expression and takes no ELSE
                // branch, unlike SQL Server, which allows IF ... ELSE.
                List<string> q = new List<string> { "SELECT", "CASE", "WHEN" };
                q.AddRange(s.Cond);
                q.AddRange(new[] { "THEN", "1", "ELSE", "0", "END" });
                DataTable dt = Read(q);
                if (Convert.ToInt32(dt.Rows[0][0]) == 1) Exec(s.Then);
                return;
            }
            List<string> t = s.Tokens;
            switch (t[0].ToUpperInvariant())
            {
                case "DECLARE":
                    foreach (string v in t.Where(x => x.StartsWith("@")))
                        vars[v] = DBNull.Value;
                    return;
                // Only SET @v is acted on; any other SET option, such as NOCOUNT, is dropped
                // without effect, where SQL Server would apply it.
                case "SET":
                    // SET XACT_ABORT ON holds here anyway: an error ends the batch and the open transaction
                    // is rolled back when the connection closes.
                    if (!t[1].StartsWith("@")) return;
                    // SET @v = expr
                    Assign(new List<string> { t[1] }, new List<string> { "SELECT" }.Concat(t.Skip(3)).ToList());
                    return;
                case "SELECT":
                    if (!SelectAssigns(t))
                        result.Tables.Add(Read(t));
                    return;
                case "INSERT":
                    if (NonQuery(t) > 0)
                        identity = Read(new List<string> { "SELECT", "last_insert_rowid()" }).Rows[0][0];
                    return;
                case "UPDATE":
                    DropTargetFromFrom(t);
                    NonQuery(t);
                    return;
                case "CREATE":
                    IdentityToAutoincrement(t);
                    NonQuery(t);
                    return;
                default:
                    NonQuery(t);
                    return;
            }
        }

        /// <summary>SELECT @a=expr,@b=col FROM ...: assigns the values of the last row and gives no result set.</summary>
        bool SelectAssigns(List<string> t)
        {
            if (t.Count < 3 || !t[1].StartsWith("@") || t[1].StartsWith("@@") || t[2] != "=") return false;
            List<string> names = new List<string>();
            List<string> q = new List<string> { t[0] };
            int depth = 0;
            for (int j = 1; j < t.Count; j++)
            {
                if (depth == 0 && t[j].Equals("FROM", StringComparison.OrdinalIgnoreCase))
                {
                    q.AddRange(t.Skip(j));
                    break;
                }
                if (t[j] == "(") depth++;
                else if (t[j] == ")") depth--;
                if (depth == 0 && (j == 1 || t[j - 1] == ",") && t[j].StartsWith("@") && j + 1 < t.Count && t[j + 1] == "=")
                {
                    names.Add(t[j]);
                    j++;
                    continue;
                }
                q.Add(t[j]);
            }
            Assign(names, q);
            return true;
        }

        void Assign(List<string> names, List<string> query)
        {
            DataTable dt = Read(query);
            if (dt.Rows.Count == 0) return;
            DataRow last = dt.Rows[dt.Rows.Count - 1];
            for (int k = 0; k < names.Count; k++)
                vars[names[k]] = last[k];
        }

        /// <summary>UPDATE t SET ... FROM t, x a WHERE ...: SQLite's UPDATE FROM must not name t again.</summary>
        static void DropTargetFromFrom(List<string> t)
        {
            int set = t.FindIndex(x => x.Equals("SET", StringComparison.OrdinalIgnoreCase));
            int depth = 0;
            for (int j = set + 1; j + 2 < t.Count; j++)
            {
                if (t[j] == "(") depth++;
                else if (t[j] == ")") depth--;
                else if (depth == 0 && t[j].Equals("FROM", StringComparison.OrdinalIgnoreCase))
                {
                    if (t[j + 1].Trim('[', ']').Equals(t[1].Trim('[', ']'), StringComparison.OrdinalIgnoreCase) && t[j + 2] == ",")
                        t.RemoveRange(j + 1, 2);
                    return;
                }
            }
        }

        /// <summary>int IDENTITY(1,1) PRIMARY KEY becomes INTEGER PRIMARY KEY AUTOINCREMENT.</summary>
        static void IdentityToAutoincrement(List<string> t)
        {
            for (int i = 1; i < t.Count; i++)
            {
                if (!t[i].Equals("IDENTITY", StringComparison.OrdinalIgnoreCase)) continue;
                t.RemoveRange(i, t.IndexOf(")", i) - i + 1);
                t[i - 1] = "INTEGER";
                t.Insert(i + 2, "AUTOINCREMENT");
            }
        }

        /// <summary>Rewrites @@IDENTITY, @@ERROR and SELECT TOP n, and binds the variables by name.</summary>
        SqliteCommand Command(List<string> src)
        {
            List<string> t = new List<string>();
            foreach (string x in src)
            {
                if (x.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase))
                    t.Add(identity == DBNull.Value ? "NULL" : Convert.ToString(identity, CultureInfo.InvariantCulture));
                else if (x.Equals("@@ERROR", StringComparison.OrdinalIgnoreCase))
                    t.Add("0"); // an error throws, so a statement that is reached follows no error
                else
                    t.Add(x);
            }
            for (int i = 0; i + 2 < t.Count; i++)
            {
                // Only SELECT TOP n with n a single token becomes LIMIT n; TOP in UPDATE or
                // DELETE, and TOP ... PERCENT, pass through as written, though SQL Server accepts
                // them.
                if (!t[i].Equals("SELECT", StringComparison.OrdinalIgnoreCase) || !t[i + 1].Equals("TOP", StringComparison.OrdinalIgnoreCase)) continue;
                string n = t[i + 2];
                t.RemoveRange(i + 1, 2);
                int depth = 0, end = i + 1;
                for (; end < t.Count; end++)
                {
                    if (t[end] == "(") depth++;
                    else if (t[end] == ")" && depth-- == 0) break;
                }
                t.InsertRange(end, new[] { "LIMIT", n });
            }

            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = string.Join(" ", t);
            foreach (string name in t.Where(x => x.StartsWith("@")).Distinct())
            {
                object value;
                if (!vars.TryGetValue(name, out value))
                    throw new InvalidOperationException("Must declare the scalar variable \"" + name + "\".");
                if (value == null) value = DBNull.Value;
                // DateTime parameters go in as text, so SQLite stores and compares them as strings
                // rather than as datetime values.
                if (value is DateTime) value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                cmd.Parameters.Add(new SqliteParameter(name, value));
            }
            return cmd;
        }

        int NonQuery(List<string> t)
        {
            using (SqliteCommand cmd = Command(t))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Reads a result set with columns typed as SQL Server gives them: int, datetime, text.</summary>
        DataTable Read(List<string> t)
        {
            using (SqliteCommand cmd = Command(t))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                int n = r.FieldCount;
                string[] decl = new string[n];
                for (int i = 0; i < n; i++) decl[i] = (r.GetDataTypeName(i) ?? "").ToUpperInvariant();
                List<object[]> rows = new List<object[]>();
                while (r.Read())
                {
                    object[] row = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        object v = r.IsDBNull(i) ? DBNull.Value : r.GetValue(i);
                        // Only columns whose declared type names DATE or TIME come back as
                        // DateTime; a date from an expression stays a string, unlike SQL Server.
                        if (v is string && (decl[i].Contains("DATE") || decl[i].Contains("TIME")))
                            v = DateTime.Parse((string)v, CultureInfo.InvariantCulture);
                        else if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue)
                            v = (int)(long)v;
                        row[i] = v;
                    }
                    rows.Add(row);
                }
                DataTable dt = new DataTable();
                for (int i = 0; i < n; i++)
                {
                    List<Type> types = rows.Where(x => x[i] != DBNull.Value).Select(x => x[i].GetType()).Distinct().ToList();
                    string name = r.GetName(i);
                    if (dt.Columns.Contains(name)) name = "Column" + (i + 1); // SELECT 2, 2 names two columns "2"
                    // The column type comes from the values read, so an empty result, an all-NULL
                    // column or mixed values give object, whereas SQL Server types a column by its
                    // declaration.
                    dt.Columns.Add(name, types.Count == 1 ? types[0] : typeof(object));
                }
                foreach (object[] row in rows) dt.Rows.Add(row);
                return dt;
            }
        }
        #endregion
    }
}
