/*
 * Stores and reads messages in the w_Model_Msg table. AddMsg inserts one row and returns its new
 * identity. GetMsgList pages through, and GetMsgCount counts, the rows whose State is 2 for an
 * activity, optionally narrowed to one actor. UpdateState sets State on a comma-separated set of
 * Mid values. GetMsgList turns each result row into a Model.w_Model_Msg through GetModel, and its
 * filters match GetMsgCount's so page totals agree with the rows shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Selnotec.Activity.Data;
using Selnotec.Activity.Model;
namespace Selnotec.Activity.DAL
{

	public class w_Model_Msg
	{
        #region 添加留言 AddMsg(w_Model_Msg model)
        /// <summary>
        /// 添加留言
        /// </summary>
        public static int AddMsg(Selnotec.Activity.Model.w_Model_Msg model)
		{
            StringBuilder strSql = new StringBuilder("insert into w_Model_Msg(");
            strSql.Append("UserId,ActorId,Addtime,ActiveId,Msg,State)");
            strSql.Append(" values(");
            strSql.Append("@UserId,@ActorId,@Addtime,@ActiveId,@Msg,@State)");
            // The trailing select returns the last identity value produced in this connection's
            // session, and GetSingle hands it back. Convert.ToInt32 below accepts its numeric
            // type.
            strSql.Append(" ;select @@IDENTITY");
            SqlParameter[] parameters = {
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@ActorId", SqlDbType.Int,4),
					new SqlParameter("@Addtime", SqlDbType.DateTime),
					new SqlParameter("@ActiveId", SqlDbType.Int,4),
					new SqlParameter("@Msg", SqlDbType.VarChar,200),
					new SqlParameter("@State", SqlDbType.Int,4)};
            parameters[0].Value = model.UserId;
            parameters[1].Value = model.ActorId;
            parameters[2].Value = model.Addtime;
            parameters[3].Value = model.ActiveId;
            parameters[4].Value = model.Msg;
            parameters[5].Value = model.State;

            // Runs on the CanWrite connection. A null result is reported as -1 instead of a new
            // id.
            object obj = DbHelper.GetSingle(DBType.CanWrite, CommandType.Text, strSql.ToString(), parameters);
            if (obj == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        } 
        #endregion

        #region 分页获取留言 GetMsgList(int pageNum, int pageSize, int ActiveId, int ActorId, string filedOrder)
        /// <summary>
        /// 分页获取留言
        /// </summary>
        public static System.Collections.Generic.IList<Selnotec.Activity.Model.w_Model_Msg> GetMsgList(int pageNum, int pageSize, int ActiveId, int ActorId, string filedOrder)
        {
            // pageNum is 1-based, and m is how many of the newest rows to skip. With pageNum 3 and
            // pageSize 10, m is 20: the inner query picks the 20 highest Mid values, and the outer
            // one returns the next 10, still newest first. On page 1 the inner Top 0 selects
            // nothing.
            int m = (pageNum - 1) * pageSize;

            var strQuery = " Select Top {0} * From w_Model_Msg "
               + " Where ActiveId={2} and ActorId={3} and State=2 and Mid not in ( Select Top {1} Mid"
               + " From w_Model_Msg Where ActiveId={2} and ActorId={3} and State=2 ORDER BY MId DESC) Order by Mid Desc";
            string strsql = string.Format(strQuery, pageSize, m, ActiveId, ActorId);

            // ActorId 0 means all actors of the activity, so the query is rebuilt without the
            // ActorId condition, as GetMsgCount does.
            if (ActorId == 0)
                strsql = string.Format(" Select Top {0} * From w_Model_Msg "
               + " Where ActiveId={2} and State=2 and Mid not in ( Select Top {1} Mid"
               + " From w_Model_Msg Where ActiveId={2} and State=2 ORDER BY MId DESC) Order by Mid Desc", pageSize, m, ActiveId);

            System.Collections.Generic.IList<Selnotec.Activity.Model.w_Model_Msg> list = new System.Collections.Generic.List<Selnotec.Activity.Model.w_Model_Msg>();

            DataTable dt = DbHelper.GetDatatable(strsql);

            // A null or empty table yields an empty list, not null.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(GetModel(dr));
                }
            }
            return list;
        }
        #endregion

        #region 获取留言总数 GetMsgCount(int ActiveId, int ActorId)
        /// <summary>
        /// 获取留言总数
        /// </summary>
        public static int GetMsgCount(int ActiveId, int ActorId)
        {
            string strSql = string.Format("select count(*) from w_Model_Msg where ActiveId={0} and ActorId={1} and State=2", ActiveId, ActorId);
            // Same ActorId 0 rule as GetMsgList, so the count covers exactly the rows that are
            // paged there.
            if (ActorId == 0)
                strSql = string.Format("select count(*) from w_Model_Msg where ActiveId={0} and State=2", ActiveId);
            object obj = DbHelper.ExecuteScalar(strSql);
            // -1 means no scalar came back; a real count of zero is returned as 0.
            if (obj == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }
        #endregion

        #region 从DataRow对象读取Model GetModel(DataRow dr)
        /// <summary>
        /// 从DataRow对象读取Model
        /// </summary>
        public static Selnotec.Activity.Model.w_Model_Msg GetModel(DataRow dr)
        {
            Selnotec.Activity.Model.w_Model_Msg model = new Selnotec.Activity.Model.w_Model_Msg();
            // Direct casts need every column present and non-null; a DBNull in any of them throws
            // InvalidCastException.
            model.MId = (int)dr["Mid"];
            model.UserId = (int)dr["UserId"];
            model.ActorId = (int)dr["ActorId"];
            model.Addtime = (DateTime)dr["Addtime"];
            model.ActiveId = (int)dr["ActiveId"];
            model.Msg = (string)dr["Msg"];
            model.State = (int)dr["State"];

            return model;
        }
        #endregion

        #region 更新 留言状态 void UpdateState(string mids, string state)
        /// <summary>
        /// 更新 留言状态
        /// </summary>
        public static void UpdateState(string mids, string state)
        {
            int stateValue;
            // A state that does not parse as an integer makes the whole call do nothing.
            if (!int.TryParse(state, out stateValue)) return;
            List<string> ids = new List<string>();
            // A null mids is treated as empty. Each comma-separated piece is trimmed and kept only
            // if it parses as an integer, and the parsed value, not the raw text, goes into the
            // SQL. For "3, x,7" the ids become 3 and 7.
            foreach (string id in (mids ?? string.Empty).Split(','))
            {
                int idValue;
                if (int.TryParse(id.Trim(), out idValue)) ids.Add(idValue.ToString());
            }
            // Returns when no piece parsed, so no statement with an empty IN list is sent.
            if (ids.Count == 0) return;
            string strSql = "update w_Model_Msg set State=" + stateValue + " where Mid in (" + string.Join(",", ids) + ")";
            DbHelper.SqlUpdate(strSql, null);
        } 
        #endregion
    }
}
