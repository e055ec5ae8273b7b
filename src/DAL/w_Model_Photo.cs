/*
 * Reads and writes rows of the w_Model_Photo table through DbHelper. Add inserts a photo record
 * only when the same user has no photo of that PhotoType for that ActiveId, and returns the new
 * identity or -1. Every GetList overload ends in GetList(DataTable), which maps each row onto a
 * Model.w_Model_Photo and returns a list that is empty, never null, when nothing matches.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using Selnotec.Activity.Data;
namespace Selnotec.Activity.DAL
{
    /// <summary>
    /// 数据访问类:w_Model_Photo
    /// </summary>
    public class w_Model_Photo
    {
        #region  BasicMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(Selnotec.Activity.Model.w_Model_Photo model)
        {
            StringBuilder strSql = new StringBuilder();
            // The IF covers only the insert statement. The trailing select runs either way and
            // returns @@IDENTITY, which is NULL when the session has generated no identity value.
            strSql.Append("IF NOT EXISTS(SELECT TOP 1 1 FROM w_Model_Photo WHERE Userid=@Userid AND PhotoType=@PhotoType AND ActiveId=@ActiveId)");
            strSql.Append("insert into w_Model_Photo(");
            strSql.Append("Userid,Photo,PhotoType,Addtime,ActiveId)");
            strSql.Append(" values (");
            strSql.Append("@Userid,@Photo,@PhotoType,@Addtime,@ActiveId)");
            strSql.Append(";select @@IDENTITY");
            // Values are assigned by array position below, so this order must stay aligned with
            // the parameter names.
            SqlParameter[] parameters = {
					new SqlParameter("@Userid", SqlDbType.Int,4),
					new SqlParameter("@Photo", SqlDbType.VarChar,100),
					new SqlParameter("@PhotoType", SqlDbType.Int,4),
					new SqlParameter("@Addtime", SqlDbType.DateTime),
					new SqlParameter("@ActiveId", SqlDbType.Int,4)};

            parameters[0].Value = model.Userid;
            parameters[1].Value = model.Photo;
            parameters[2].Value = model.PhotoType;
            parameters[3].Value = model.Addtime;
            parameters[4].Value = model.ActiveId;
            // The combined batch goes to the writable connection, and only its single scalar
            // result is read.
            Object obj = DbHelper.GetSingle(DBType.CanWrite, CommandType.Text, strSql.ToString(), parameters);
            if ((obj == null) || (obj == DBNull.Value))
            {
                return -1;//已有同类照片
            }
            else
            {
                // @@IDENTITY comes back as a SQL numeric value, so it is converted rather than
                // cast to int.
                return Convert.ToInt32(obj);
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static IList<Model.w_Model_Photo> GetList(int UserId, int ActiveId)
        {
            StringBuilder strSql = new StringBuilder();
            // The two ids are concatenated into the SQL as integers, and ordering by PhotoType
            // returns a user's photos grouped by type.
            strSql.Append("select * from w_Model_Photo WHERE Userid=" + UserId + " AND ActiveId=" + ActiveId + " order by PhotoType");
            DataTable dt = DbHelper.GetDatatable(strSql.ToString());
            return GetList(dt);
        }

        /// <summary>
        /// Runs the caller's SQL text unchanged; its result must include every column that
        /// GetList(DataTable) reads, or the row indexer throws.
        /// </summary>
        public static IList<Model.w_Model_Photo> GetList(string sql)
        {
            DataTable dt = DbHelper.GetDatatable(sql);
            return GetList(dt);
        }

        public static IList<Model.w_Model_Photo> GetList(DataTable dt)
        {
            IList<Model.w_Model_Photo> list = new List<Model.w_Model_Photo>();
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                foreach (DataRow row in dt.Rows)
                {
                    Model.w_Model_Photo tmpModel = new Model.w_Model_Photo();
                    // A DBNull column converts to an empty string, so this check leaves the
                    // property at its default instead of calling int.Parse on empty text.
                    if (row["PID"].ToString() != "")
                    {
                        tmpModel.PID = int.Parse(row["PID"].ToString());
                    }
                    if (row["Userid"].ToString() != "")
                    {
                        tmpModel.Userid = int.Parse(row["Userid"].ToString());
                    }
                    // Photo needs no check because a DBNull value simply becomes an empty string.
                    tmpModel.Photo = row["Photo"].ToString();
                    if (row["PhotoType"].ToString() != "")
                    {
                        tmpModel.PhotoType = int.Parse(row["PhotoType"].ToString());
                    }
                    if (row["Addtime"].ToString() != "")
                    {
                        tmpModel.Addtime = DateTime.Parse(row["Addtime"].ToString());
                    }
                    if (row["ActiveId"].ToString() != "")
                    {
                        tmpModel.ActiveId = int.Parse(row["ActiveId"].ToString());
                    }
                    list.Add(tmpModel);
                }
            }
            return list;
        }
        #endregion  BasicMethod
    }
}
