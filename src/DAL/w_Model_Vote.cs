/*
 * Records votes in w_Model_Vote, one row per user, activity and actor. DoVote first asks
 * CheckUserIsVoted whether a matching row exists and inserts only when the answer is definitely
 * false. It then calls w_Model_Info.UpdateVoteNum for the actor. GetVoteNum reads the total from
 * the actor's w_Model_Info record rather than counting vote rows. Null or non-positive actor ids
 * are turned away before any query.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Selnotec.Activity.Data;
using Selnotec.Activity.Model;

namespace Selnotec.Activity.DAL
{
	public class w_Model_Vote
	{
        #region 判断用户是否已经投票 CheckUserIsVoted(int UserId, int ActiveId, int? ActorId)
        /// <summary>
        /// 判断用户是否已经投票
        /// </summary>
        public static bool? CheckUserIsVoted(int UserId, int ActiveId, int? ActorId)
		{
            // Null here means the question could not be asked, and callers must tell it apart from
            // false.
            if (ActorId == null || ActorId < 1) return null;

			StringBuilder strSql=new StringBuilder("select count(*)");
			strSql.Append(" from w_Model_Vote");
            strSql.Append(" where UserId = @UserId");
            strSql.Append(" and ActiveId = @ActiveId");
            strSql.Append(" and ActorId = @ActorId");

			SqlParameter[] parameters = {
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@ActiveId", SqlDbType.Int,4),
					new SqlParameter("@ActorId", SqlDbType.Int,4)};
			parameters[0].Value = UserId;
			parameters[1].Value = ActiveId;
            parameters[2].Value = ActorId;

            // Reads through the CanWrite connection, the same one DoVote inserts on.
            return DbHelper.Exists(DBType.CanWrite, strSql.ToString(), parameters);
		}
        #endregion

        #region 投票 DoVote(int UserId, int ActiveId, int? ActorId)
        /// <summary>
        /// 投票
        /// </summary>
        public static int DoVote(int UserId, int ActiveId, int? ActorId)
        {
            if (ActorId == null || ActorId < 1)
            {
                return -1;
            }
            else if (CheckUserIsVoted(UserId, ActiveId, ActorId) != false)
            {
                return -1;//已经参与过投票
            }
            else
            {
                StringBuilder strSql = new StringBuilder("insert into w_Model_Vote(");
                strSql.Append("UserId,ActorId,Addtime,ActiveId)");
                strSql.Append(" values(");
                strSql.Append("@UserId,@ActorId,@Addtime,@ActiveId)");
                strSql.Append(" ;select @@IDENTITY");
                SqlParameter[] parameters = {
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@ActorId", SqlDbType.Int,4),
					new SqlParameter("@Addtime", SqlDbType.DateTime),
					new SqlParameter("@ActiveId", SqlDbType.Int,4)};
                parameters[0].Value = UserId;
                parameters[1].Value = ActorId;
                // The vote time comes from the web server's clock, not from the caller.
                parameters[2].Value = DateTime.Now;
                parameters[3].Value = ActiveId;

                // Two concurrent requests can both pass the check; the unique key on UserId, ActiveId
                // and ActorId then refuses the second insert, which throws.
                object obj = DbHelper.GetSingle(DBType.CanWrite, CommandType.Text, strSql.ToString(), parameters);

                // Called after the insert statement completes and before its result is checked.
                w_Model_Info.UpdateVoteNum(ActorId);

                if (obj == null)
                {
                    return -1;
                }
                else
                {
                    return Convert.ToInt32(obj);
                }
            }
        }
        #endregion

        #region 获取选手总票数 GetVoteNum(int? ActorId)
        /// <summary>
        /// 获取选手总票数
        /// </summary>
        public static int? GetVoteNum(int? ActorId)
        {
            // Returns -1 both for an id below 1, before any lookup, and for an actor with no
            // w_Model_Info record.
            if (ActorId == null || ActorId < 1) return -1;
            Selnotec.Activity.Model.w_Model_Info mod = w_Model_Info.GetModel(ActorId);
            if (mod == null) return -1;
            return mod.VoteNum;
        } 
        #endregion
    }
}
