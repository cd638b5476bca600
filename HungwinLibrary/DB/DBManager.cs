/*
 * Runs the SQL of the business classes on SQL Server through Dapper, with one connection and one
 * transaction per instance. GetDataEntity, Insert, Update and Delete each log the statement with
 * its values filled in through RestoreSQL, then run it on the connection that Open creates on
 * first use. Insert and Update first add the audit values to the caller's parameter object through
 * FillFixedColumn. Changes stay in the transaction until the caller calls Commit or Rollback, and
 * either one leaves the instance ready to open a fresh connection.
 */
using System.Data.SqlClient;
using System.Dynamic;
using System.Globalization;
using System.Text.RegularExpressions;
using Dapper;
using HungwinLibrary.Util;

namespace HungwinLibrary.DB
{
    /// <summary>
    /// SQL Server through Dapper. The connection and its transaction open with the first statement
    /// and end with Commit, Rollback or Close. Insert and Update fill the audit columns of
    /// TableFixedColumn from the column name: UserId, Date, Time, then Function.
    /// </summary>
    public class DBManager
    {
        public LogUtil logUtil;
        /// <summary>
        /// Split on ',' with no trimming, so each name must be written without spaces: every name
        /// becomes both a column and a parameter name. FillFixedColumn gives a name a value only if
        /// it contains UserId, Date, Time or Function, tested in that order, so a name such as
        /// ModifyDateTime would get the date.
        /// </summary>
        public string TableFixedColumn = "ModifyUserId,ModifyDate,ModifyTime,ModifyFunction";
        private readonly string connStr;
        /// <summary>
        /// Both are null until the first statement and again after Close, which is how Open tells
        /// that it must start a new connection and transaction.
        /// </summary>
        private SqlConnection? conn;
        private SqlTransaction? trans;

        public DBManager(LogUtil _logUtil, string _connStr)
        {
            logUtil = _logUtil;
            connStr = _connStr;
        }

        public DBManager(LogUtil _logUtil) : this(_logUtil, "")
        {
        }

        private SqlConnection Open()
        {
            // Only the first call opens, so every statement up to the next Commit or Rollback
            // shares this transaction. SqlClient rejects a command on a connection with a pending
            // local transaction unless the command carries it, which is why each call below passes
            // trans.
            if (conn == null)
            {
                conn = new SqlConnection(connStr);
                conn.Open();
                trans = conn.BeginTransaction();
            }
            return conn;
        }

        /// <summary>
        /// A pageNo of 0 or less returns every row; otherwise the total is counted without the
        /// ORDER BY, which paging needs, and one page is returned.
        /// </summary>
        public virtual List<T> GetDataEntity<T>(string sql, ExpandoObject? param, int pageNo, int pageSize, ref int _TotalRowCount)
        {
            // Only for the log; the return value is dropped and the parameterised sql is what
            // runs. For a paged query the logged text is the one from before OFFSET is appended.
            RestoreSQL(sql, param);
            if (pageNo > 0)
            {
                // The count drops everything from the last ORDER BY, found case-insensitively,
                // because SQL Server rejects ORDER BY inside a derived table. A paged query must
                // therefore contain ORDER BY: without it LastIndexOf gives -1 and Substring
                // throws.
                string countSql = sql.Substring(0, sql.ToUpper().LastIndexOf("ORDER BY"));
                _TotalRowCount = Open().ExecuteScalar<int>($"SELECT COUNT(*) FROM ({countSql}) CNT_TABLE", param, trans);
                // OFFSET/FETCH relies on the ORDER BY still at the end of sql. For example, pageNo
                // 3 and pageSize 20 append "OFFSET 40 ROWS FETCH NEXT 20 ROWS ONLY".
                sql += $" OFFSET {(pageNo - 1) * pageSize} ROWS FETCH NEXT {pageSize} ROWS ONLY";
                return Open().Query<T>(sql, param, trans).ToList();
            }
            List<T> result = Open().Query<T>(sql, param, trans).ToList();
            _TotalRowCount = result.Count;
            return result;
        }

        public virtual int Insert(string tableName, string columnSql, string valueSql, ExpandoObject param)
        {
            // The audit values go into the caller's param itself, so the same object cannot go to
            // Insert or Update twice: the second Add of ModifyUserId throws ArgumentException.
            string[] fixedColumns = FillFixedColumn(param);
            // For example, columnSql "A,B" and valueSql "@A,@B" give "INSERT INTO T(A,B,
            // ModifyUserId,...) VALUES (@A,@B,@ModifyUserId,...)". Both arguments must be
            // non-empty, since the audit part follows a comma.
            return Execute($"INSERT INTO {tableName}({columnSql}, {TableFixedColumn}) VALUES ({valueSql},@{string.Join(",@", fixedColumns)})", param);
        }

        public virtual int Update(string tableName, string columnSql, string whereSql, ExpandoObject param)
        {
            // Only an empty string is refused. whereSql follows "WHERE 1=1", so each condition
            // must begin with " AND", as GenWhere writes them.
            if (whereSql.Length == 0)
            {
                throw new Exception("警告：修改資料未帶條件");
            }
            string[] fixedColumns = FillFixedColumn(param);
            // Each audit column is added as ",col = @col" after columnSql, so columnSql must be a
            // non-empty SET list, such as the text GenUpdate builds.
            return Execute($"UPDATE {tableName} SET {columnSql}{string.Concat(fixedColumns.Select(col => $",{col} = @{col}"))} WHERE 1=1 {whereSql}", param);
        }

        public virtual int Delete(string tableName, string whereSql, ExpandoObject param)
        {
            if (whereSql.Length == 0)
            {
                throw new Exception("警告：刪除資料未帶條件");
            }
            return Execute($"DELETE FROM {tableName} WHERE 1=1 {whereSql}", param);
        }

        private int Execute(string sql, ExpandoObject param)
        {
            RestoreSQL(sql, param);
            // Returns the number of affected rows that Dapper reports.
            return Open().Execute(sql, param, trans);
        }

        private string[] FillFixedColumn(ExpandoObject param)
        {
            var dictionary = (IDictionary<string, object?>)param;
            string[] fixedColumns = TableFixedColumn.Split(',');
            foreach (string col in fixedColumns)
            {
                if (col.IndexOf("UserId") > -1)
                {
                    // Read from the shared LogUtil at call time, so the user and function set on
                    // it just before the call are the ones recorded.
                    dictionary.Add(col, logUtil.LoginUser);
                }
                else if (col.IndexOf("Date") > -1)
                {
                    // The value is stored as text. The '/' here and the ':' below are the current
                    // culture's separators, so the stored text depends on the culture of the
                    // process.
                    dictionary.Add(col, DateTime.Now.ToString("yyyy/MM/dd"));
                }
                else if (col.IndexOf("Time") > -1)
                {
                    dictionary.Add(col, DateTime.Now.ToString("HH:mm:ss"));
                }
                else if (col.IndexOf("Function") > -1)
                {
                    dictionary.Add(col, logUtil.FunctionName);
                }
            }
            return fixedColumns;
        }

        /// <summary>
        /// Writes the parameter values into the SQL and appends the result to the log.
        /// </summary>
        public string RestoreSQL(string sql, ExpandoObject? param)
        {
            // A null param counts as empty, and every @name then stays as written.
            var values = (IDictionary<string, object?>?)param ?? new Dictionary<string, object?>();
            // For example, "Id = @Id AND Name = @Name" with Id 5 and Name O'Neil becomes "Id = 5
            // AND Name = 'O''Neil'". Numbers and dates use the invariant culture, so 1.5 is
            // written as 1.5 and never 1,5.
            string restored = Regex.Replace(sql, @"@(\w+)", m =>
            {
                if (!values.TryGetValue(m.Groups[1].Value, out object? value))
                {
                    return m.Value;
                }
                if (value == null)
                {
                    return "NULL";
                }
                string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
                return value is string || value is DateTime ? "'" + text.Replace("'", "''") + "'" : text;
            });
            // The filled-in text only goes to the log; the command that runs keeps its parameters.
            logUtil.Append(restored);
            return restored;
        }

        public void Commit()
        {
            // trans is null when no statement has run since the last Close, so then this only
            // closes.
            trans?.Commit();
            Close();
        }

        public void Rollback()
        {
            trans?.Rollback();
            Close();
        }

        public void Close()
        {
            conn?.Dispose();
            conn = null;
            trans = null;
        }
    }
}
