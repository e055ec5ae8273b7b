/*
 * Static data-access methods for the w_Model_Info table. Each method builds a SQL string, passes
 * it to DbHelper with or without a SqlParameter array, and turns any result rows into
 * Model.w_Model_Info objects. Every row is converted by GetModel(DataRow), so the column lists in
 * the select statements and that mapper must stay in step. Some methods bind values as parameters;
 * others, including every where, order and raw-SQL string argument, put the text directly into the
 * statement. TongBuBabyInfo runs a transactional T-SQL batch that sets a row's State. When that
 * row has ActiveId 2 and the new State is 2, the batch merges it into the same user's ActiveId 1
 * row. UpdateState(string,string) and UpdateStateAndImg both go through it.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Collections.Generic;
 
using Selnotec.Activity.Data; 

namespace Selnotec.Activity.DAL
{
	/// <summary>
	/// 数据访问类:w_Model_Info
	/// </summary>
	public class w_Model_Info
	{
		public w_Model_Info()
		{}
        #region BasicMethod

        /// <summary>
		/// 根据Group与ActiveId得到用户总数量
		/// </summary>
		public static int GetModelCount(int ActiveId, int GroupId)
		{
			// Counts rows for one ActiveId and group, but only rows whose State is 2. It runs on
			// the DBType.CanWrite connection, while the single-row lookups below use ReadOnly.
			StringBuilder strSql=new StringBuilder();
            strSql.Append("select count(1) from w_Model_Info");
            // Group is a reserved word in T-SQL, so the column must be written as [Group] in SQL
            // text.
            strSql.Append(" where [Group]=@GroupId and ActiveId=@ActiveId and State=2");
			SqlParameter[] parameters = {
					new SqlParameter("@GroupId", SqlDbType.Int),
                    new SqlParameter("@ActiveId", SqlDbType.Int,4)
			};
			// Slot 0 is @GroupId and slot 1 is @ActiveId, the reverse of the method's argument
			// order.
			parameters[0].Value = GroupId;
			parameters[1].Value = ActiveId;

			object obj = DbHelper.GetSingle(DBType.CanWrite,CommandType.Text,strSql.ToString(),parameters);
			if (obj == null)
			{
				// A null scalar maps to 0. Otherwise the scalar's text is parsed, so a count of 7
				// returns 7.
				return 0;
			}
			else
			{
				return int.Parse(obj.ToString());
			}
		}

        /// <summary>
		/// 根据UserId与ActiveId判断是否存在该记录
		/// </summary>
		public static bool Exists(int UserId,int ActiveId)
		{
			// Unlike GetModelCount, there is no State filter, so a row in any state counts as
			// existing.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from w_Model_Info");
            strSql.Append(" where UserId=@UserId and ActiveId=@ActiveId");
			SqlParameter[] parameters = {
					new SqlParameter("@UserId", SqlDbType.Int),
                    new SqlParameter("@ActiveId", SqlDbType.Int,4)			};
			parameters[0].Value = UserId;
            parameters[1].Value = ActiveId;
			return DbHelper.Exists(strSql.ToString(),parameters);
		}

        /// <summary>
        /// 判断是否有该条件的记录
        /// </summary>
        public static bool Exists(string where)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from w_Model_Info");
            // The caller's text follows "where" unchanged and must be a complete condition.
            // GetList skips a blank condition, but this overload does not.
            strSql.Append(" where " + @where);
            return DbHelper.Exists(strSql.ToString(), null);
        }


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static int Add(Selnotec.Activity.Model.w_Model_Info model)
		{
			// Mid is not in the column list; it is the key that the later lookups and updates use.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into w_Model_Info(");
			strSql.Append("UserId,Name,Sex,BirthDay,GName,Mobile,Email,Address,Source,OtherSource,Height,Weight,Hobby,Declaration,SendWord,PhotoNum,VoteNum,State,[Group],ActiveId)");
			strSql.Append(" values (");
			strSql.Append("@UserId,@Name,@Sex,@BirthDay,@GName,@Mobile,@Email,@Address,@Source,@OtherSource,@Height,@Weight,@Hobby,@Declaration,@SendWord,@PhotoNum,@VoteNum,@State,@Group,@ActiveId)");
			// The batch ends with select @@IDENTITY, so the scalar is the identity value generated
			// by this insert, which is converted with Convert.ToInt32.
			strSql.Append(";select @@IDENTITY");
			// The array positions must match the assignments below; for example, index 18 is
			// @Group and index 19 is @ActiveId. The sizes set the declared length of each VarChar
			// parameter.
			SqlParameter[] parameters = {
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.VarChar,50),
					new SqlParameter("@Sex", SqlDbType.Int,4),
					new SqlParameter("@BirthDay", SqlDbType.DateTime),
					new SqlParameter("@GName", SqlDbType.VarChar,50),
					new SqlParameter("@Mobile", SqlDbType.VarChar,20),
					new SqlParameter("@Email", SqlDbType.VarChar,50),
					new SqlParameter("@Address", SqlDbType.VarChar,100),
					new SqlParameter("@Source", SqlDbType.Int,4),
					new SqlParameter("@OtherSource", SqlDbType.VarChar,50),
					new SqlParameter("@Height", SqlDbType.Int,4),
					new SqlParameter("@Weight", SqlDbType.Int,4),
					new SqlParameter("@Hobby", SqlDbType.VarChar,200),
					new SqlParameter("@Declaration", SqlDbType.VarChar,200),
					new SqlParameter("@SendWord", SqlDbType.VarChar,200),
					new SqlParameter("@PhotoNum", SqlDbType.Int,4),
					new SqlParameter("@VoteNum", SqlDbType.Int,4),
					new SqlParameter("@State", SqlDbType.Int,4),
					new SqlParameter("@Group", SqlDbType.Int,4),
					new SqlParameter("@ActiveId", SqlDbType.Int,4)};
			parameters[0].Value = model.UserId;
			parameters[1].Value = model.Name;
			parameters[2].Value = model.Sex;
			parameters[3].Value = model.BirthDay;
			parameters[4].Value = model.GName;
			parameters[5].Value = model.Mobile;
			parameters[6].Value = model.Email;
			parameters[7].Value = model.Address;
			parameters[8].Value = model.Source;
			parameters[9].Value = model.OtherSource;
			parameters[10].Value = model.Height;
			parameters[11].Value = model.Weight;
			parameters[12].Value = model.Hobby;
			parameters[13].Value = model.Declaration;
			parameters[14].Value = model.SendWord;
			parameters[15].Value = model.PhotoNum;
			parameters[16].Value = model.VoteNum;
			parameters[17].Value = model.State;
			parameters[18].Value = model.Group;
			parameters[19].Value = model.ActiveId;
            object obj = DbHelper.GetSingle(DBType.CanWrite, CommandType.Text, strSql.ToString(), parameters);
			if (obj == null)
			{
				return 1;
			}
			else
			{
				return Convert.ToInt32(obj);
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public static bool Update(Selnotec.Activity.Model.w_Model_Info model)
		{
			// The row is matched on UserId and ActiveId, and both are also written back with the
			// same values. So this method rewrites every other column but cannot move a row to
			// another user or activity.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update w_Model_Info set ");
            strSql.Append("UserId=@UserId,");
			strSql.Append("Name=@Name,");
			strSql.Append("Sex=@Sex,");
			strSql.Append("BirthDay=@BirthDay,");
			strSql.Append("GName=@GName,");
			strSql.Append("Mobile=@Mobile,");
			strSql.Append("Email=@Email,");
			strSql.Append("Address=@Address,");
			strSql.Append("Source=@Source,");
			strSql.Append("OtherSource=@OtherSource,");
			strSql.Append("Height=@Height,");
			strSql.Append("Weight=@Weight,");
			strSql.Append("Hobby=@Hobby,");
			strSql.Append("Declaration=@Declaration,");
			strSql.Append("SendWord=@SendWord,");
			strSql.Append("PhotoNum=@PhotoNum,");
			strSql.Append("VoteNum=@VoteNum,");
			strSql.Append("State=@State,");
			strSql.Append("[Group]=@Group,");
			strSql.Append("ActiveId=@ActiveId");
			strSql.Append(" where UserId=@UserId and  ActiveId=@ActiveId");
			// Slot 0 is @Mid, so every other index here is one higher than in Add. Keep the
			// 188–208 assignments aligned when adding columns.
			SqlParameter[] parameters = {
					new SqlParameter("@Mid", SqlDbType.Int,4),
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.VarChar,50),
					new SqlParameter("@Sex", SqlDbType.Int,4),
					new SqlParameter("@BirthDay", SqlDbType.DateTime),
					new SqlParameter("@GName", SqlDbType.VarChar,50),
					new SqlParameter("@Mobile", SqlDbType.VarChar,20),
					new SqlParameter("@Email", SqlDbType.VarChar,50),
					new SqlParameter("@Address", SqlDbType.VarChar,100),
					new SqlParameter("@Source", SqlDbType.Int,4),
					new SqlParameter("@OtherSource", SqlDbType.VarChar,50),
					new SqlParameter("@Height", SqlDbType.Int,4),
					new SqlParameter("@Weight", SqlDbType.Int,4),
					new SqlParameter("@Hobby", SqlDbType.VarChar,200),
					new SqlParameter("@Declaration", SqlDbType.VarChar,200),
					new SqlParameter("@SendWord", SqlDbType.VarChar,200),
					new SqlParameter("@PhotoNum", SqlDbType.Int,4),
					new SqlParameter("@VoteNum", SqlDbType.Int,4),
					new SqlParameter("@State", SqlDbType.Int,4),
					new SqlParameter("@Group", SqlDbType.Int,4),
					new SqlParameter("@ActiveId", SqlDbType.Int,4)};
			parameters[0].Value = model.Mid;
			parameters[1].Value = model.UserId;
			parameters[2].Value = model.Name;
			parameters[3].Value = model.Sex;
			parameters[4].Value = model.BirthDay;
			parameters[5].Value = model.GName;
			parameters[6].Value = model.Mobile;
			parameters[7].Value = model.Email;
			parameters[8].Value = model.Address;
			parameters[9].Value = model.Source;
			parameters[10].Value = model.OtherSource;
			parameters[11].Value = model.Height;
			parameters[12].Value = model.Weight;
			parameters[13].Value = model.Hobby;
			parameters[14].Value = model.Declaration;
			parameters[15].Value = model.SendWord;
			parameters[16].Value = model.PhotoNum;
			parameters[17].Value = model.VoteNum;
			parameters[18].Value = model.State;
			parameters[19].Value = model.Group;
			parameters[20].Value = model.ActiveId;
            return DbHelper.SqlUpdate(strSql.ToString(), parameters);
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public static DataTable GetList(int Top,string strWhere,string filedOrder)
		{
			// A Top of 0 or less leaves out the top clause. For example, Top = 10 yields "select
			// top 10 Mid,...".
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" Mid,UserId,Name,Sex,BirthDay,GName,Mobile,Email,Address,Source,OtherSource,Height,Weight,Hobby,Declaration,SendWord,PhotoNum,VoteNum,State,[Group],ActiveId ");
			strSql.Append(" FROM w_Model_Info ");
			// strWhere is trimmed, so it must not be null. Blank or whitespace-only text leaves
			// out the where clause.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// filedOrder always follows "order by", so it must hold at least one column
			// expression.
			strSql.Append(" order by " + filedOrder);
			return DbHelper.GetDatatable(strSql.ToString());
		}

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static DataTable GetList(string sql)
        {
            // The caller's SQL runs exactly as given.
            return DbHelper.GetDatatable(sql);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static IList<Selnotec.Activity.Model.w_Model_Info> GetListModel(string sql)
        {
            // Returns an empty list, not null, when the table is null or has no rows. The SQL must
            // select every column GetModel(DataRow) reads, such as the full list used in GetList
            // or select *.
            IList<Selnotec.Activity.Model.w_Model_Info> list = new List<Selnotec.Activity.Model.w_Model_Info>();
            DataTable dt = GetList(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(GetModel(dr));
                }
            }
            return list;
        }

        public static IList<Selnotec.Activity.Model.w_Model_Info> GetListModel(int Top, string strWhere, string filedOrder)
        {
            IList<Selnotec.Activity.Model.w_Model_Info> list = new List<Selnotec.Activity.Model.w_Model_Info>();
            // Same conversion as the raw-SQL overload, but the rows come from the Top/where/order
            // form of GetList.
            DataTable dt = GetList(Top, strWhere, filedOrder);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(GetModel(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 得到模特报名信息
        /// </summary>
        public static Selnotec.Activity.Model.w_Model_Info GetModel(DataRow dr)
        {
            // Maps one row by column name. Any missing column makes the indexer throw.
            Selnotec.Activity.Model.w_Model_Info model = new Selnotec.Activity.Model.w_Model_Info();
            // Mid and UserId are parsed without a check. A DBNull there gives "" and makes
            // int.Parse throw.
            model.Mid = int.Parse(dr["Mid"].ToString());
            model.UserId = int.Parse(dr["UserId"].ToString());
            model.Name = dr["Name"].ToString();
            // DBNull.Value.ToString() returns "", so an empty check like this one leaves the
            // model's default value in place for null columns.
            if (dr["Sex"].ToString() != "")
            {
                model.Sex = int.Parse(dr["Sex"].ToString());
            }
            if (dr["BirthDay"].ToString() != "")
            {
                // Both ToString and DateTime.Parse use the current culture, so the round trip
                // depends on the server's culture settings.
                model.BirthDay = DateTime.Parse(dr["BirthDay"].ToString());
            }
            model.GName = dr["GName"].ToString();
            model.Mobile = dr["Mobile"].ToString();
            model.Email = dr["Email"].ToString();
            model.Address = dr["Address"].ToString();
            if (dr["Source"].ToString() != "")
            {
                model.Source = int.Parse(dr["Source"].ToString());
            }
            model.OtherSource = dr["OtherSource"].ToString();
            if (dr["Height"].ToString() != "")
            {
                model.Height = int.Parse(dr["Height"].ToString());
            }
            if (dr["Weight"].ToString() != "")
            {
                model.Weight = int.Parse(dr["Weight"].ToString());
            }
            model.Hobby = dr["Hobby"].ToString();
            model.Declaration = dr["Declaration"].ToString();
            model.SendWord = dr["SendWord"].ToString();
            if (dr["PhotoNum"].ToString() != "")
            {
                model.PhotoNum = int.Parse(dr["PhotoNum"].ToString());
            }
            if (dr["VoteNum"].ToString() != "")
            {
                model.VoteNum = int.Parse(dr["VoteNum"].ToString());
            }
            if (dr["State"].ToString() != "")
            {
                model.State = int.Parse(dr["State"].ToString());
            }
            // The DataRow column is named Group; brackets are needed only inside SQL text.
            if (dr["Group"].ToString() != "")
            {
                model.Group = int.Parse(dr["Group"].ToString());
            }
            if (dr["ActiveId"].ToString() != "")
            {
                model.ActiveId = int.Parse(dr["ActiveId"].ToString());
            }
            return model;
        }

		/// <summary>
        /// 得到一个对象实体
		/// </summary>
		public static Selnotec.Activity.Model.w_Model_Info GetModel(int UserId, int ActiveId)
		{
			
			// top 1 has no order by here. If a user has several rows for one activity, the query
			// does not fix which one comes back.
			StringBuilder strSql=new StringBuilder();
            strSql.Append("select  top 1 Mid,UserId,Name,Sex,BirthDay,GName,Mobile,Email,Address,Source,OtherSource,Height,Weight,Hobby,Declaration,SendWord,PhotoNum,VoteNum,State,[Group],ActiveId from w_Model_Info ");
            strSql.Append(" where UserId=@UserId and ActiveId=@ActiveId ");
			SqlParameter[] parameters = {
					new SqlParameter("@UserId", SqlDbType.Int),
					new SqlParameter("@ActiveId", SqlDbType.Int,4)			};
			parameters[0].Value = UserId;
			parameters[1].Value = ActiveId;

            DataTable dt = DbHelper.GetDatatable(DBType.ReadOnly, CommandType.Text, strSql.ToString(), parameters);
			// dt is dereferenced directly, so this assumes GetDatatable returns a table. An empty
			// table yields null.
			if(dt.Rows.Count>0)
			{
                return GetModel(dt.Rows[0]);
			}
			else
			{
				return null;
			}
		}
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static Selnotec.Activity.Model.w_Model_Info GetModel(string where)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 Mid,UserId,Name,Sex,BirthDay,GName,Mobile,Email,Address,Source,OtherSource,Height,Weight,Hobby,Declaration,SendWord,PhotoNum,VoteNum,State,[Group],ActiveId from w_Model_Info ");
            // Ordering by Mid desc makes top 1 return the highest matching Mid. For example, if
            // Mids 5 and 9 both match, 9 is returned.
            strSql.Append(" where " + @where + " order by Mid desc ");


            DataTable dt = DbHelper.GetDatatable(DBType.ReadOnly, CommandType.Text, strSql.ToString(), null);
            if (dt.Rows.Count > 0)
            {
                return GetModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static Selnotec.Activity.Model.w_Model_Info GetModel(int? Mid)
        {

            // A null Mid returns null without touching the database.
            if (!Mid.HasValue) return null;

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 Mid,UserId,Name,Sex,BirthDay,GName,Mobile,Email,Address,Source,OtherSource,Height,Weight,Hobby,Declaration,SendWord,PhotoNum,VoteNum,State,[Group],ActiveId from w_Model_Info ");
            strSql.Append(" where Mid=@Mid ");
            SqlParameter[] parameters = {
					new SqlParameter("@Mid", SqlDbType.Int)};
            parameters[0].Value = Mid;

            DataTable dt = DbHelper.GetDatatable(DBType.ReadOnly, CommandType.Text, strSql.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {
                return GetModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 更新投票数
        /// </summary>
        public static void UpdateVoteNum(int? Mid)
        {
            if (!Mid.HasValue) return ;
            StringBuilder strSql = new StringBuilder();
            // The increment happens inside the database, so two calls each add one instead of both
            // writing the same value read earlier.
            strSql.Append("update w_Model_Info set VoteNum=VoteNum+1 where Mid=@Mid");

            SqlParameter[] parameters = {
					new SqlParameter("@Mid", SqlDbType.Int)};
            parameters[0].Value = Mid;
            DbHelper.SqlUpdate(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新投票数
        /// </summary>
        public static void UpdateVoteNum(int? Mid,int VoteNum)
        {

            if (!Mid.HasValue) return;
            
            StringBuilder strSql = new StringBuilder();
            // Sets an absolute count. The int is written into the text, so VoteNum 12 becomes
            // "VoteNum=12", while Mid stays a parameter.
            strSql.Append("update w_Model_Info set VoteNum=" + VoteNum + " where Mid=@Mid");

            SqlParameter[] parameters = {
					new SqlParameter("@Mid", SqlDbType.Int)};
            parameters[0].Value = Mid;
            DbHelper.SqlUpdate(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新分组
        /// </summary>
        public static void UpdateGroup(int? Mid, int Group)
        {
            if (!Mid.HasValue) return;
            StringBuilder strSql = new StringBuilder();
            // The group number is written into the text in the same way, and only the row with
            // this Mid is changed.
            strSql.Append("update w_Model_Info set [Group]=" + Group + " where Mid=@Mid");

            SqlParameter[] parameters = {
					new SqlParameter("@Mid", SqlDbType.Int)};
            parameters[0].Value = Mid;
            DbHelper.SqlUpdate(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 返回实体类
        /// </summary>
        public static Selnotec.Activity.Model.w_Model_Info GetModel(int Mid)
        {
            // A plain int argument binds to this overload rather than GetModel(int?), because an
            // exact match wins in C# overload resolution. When no row is found, it returns a new
            // default object instead of null, so callers cannot test the result for null.
            string str = "select * from w_Model_Info where Mid=" + Mid;
            Selnotec.Activity.Model.w_Model_Info model = new Selnotec.Activity.Model.w_Model_Info();
            DataTable dt = DbHelper.GetDatatable(str);
            if (dt.Rows.Count > 0)
            {
                model= GetModel(dt.Rows[0]);
            }
            return model; 
        }
        #endregion


        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="mids">要更新的mids（,分割）</param>
        /// <param name="state">状态</param>
        public static void UpdateState(string mids, string state)
        {
            // Each comma-separated item must parse as an int. For example, "3,8" with state "2"
            // calls TongBuBabyInfo(3,2,0) and then TongBuBabyInfo(8,2,0). Each call commits
            // separately, and their results are ignored.
            string[] strMids = mids.Split(',');
            foreach (string item in strMids)
            {
                // Passing Img 0 means the batch never forces PhotoNum to 4 on this path.
                TongBuBabyInfo(int.Parse(item), int.Parse(state), 0);
            }
        }

        /// <summary>
        /// 同步宝贝状态
        /// </summary>
        /// <param name="Mid">宝贝Mid</param>
        /// <param name="State">宝贝State</param>
        /// <param name="Img">验证状态图片数量</param>
        /// <returns>返回error表示失败</returns>
        public static string TongBuBabyInfo(int Mid, int State, int Img)
        {
            // With SET XACT_ABORT ON, a run-time error rolls back the open transaction and stops
            // the batch. Mid, State and Img are written into the batch as integer literals.
            string sql = "SET XACT_ABORT ON\r\nDECLARE @State int\r\n";
            sql += "DECLARE @Mid int\r\n";
            sql += "DECLARE @IMg int\r\n";
            sql += "DECLARE @Msg varchar(10)\r\n";
            sql += "BEGIN TRAN\r\n";
            sql += "SELECT @Mid=" + Mid + ",@State=" + State + ",@IMg=" + Img + ",@Msg='ok'";
            // State is set first, and PhotoNum becomes 4 only when Img is 4. These run before the
            // values are read back, so the read at 496 sees them.
            sql += "\r\nUPDATE w_Model_Info SET State=@State WHERE Mid=@Mid\r\n";
            sql += "IF(@IMg=4)UPDATE w_Model_Info SET PhotoNum=4 WHERE Mid=@Mid\r\n";
            sql += "\r\nDECLARE @UserId int\r\nDECLARE @ActiveId int\r\nDECLARE @PhotoNum int\r\n";
            sql += "SELECT @UserId=UserId,@ActiveId=ActiveId,@PhotoNum=PhotoNum FROM w_Model_Info WHERE Mid=@Mid\r\n";
            // Only a row with ActiveId 2 that now has State 2 enters the merge block. In any other
            // case, the batch commits the State update and returns 'ok'.
            sql += "IF(@ActiveId=2 AND @State=2) \r\nBEGIN \r\n";
            #region 活动封面图片
            sql += "\t\r\n";
            sql += "\t\tIF(@PhotoNum>0)\r\n";
            sql += "\t\tBEGIN \r\n";
            // Deletes the user's ActiveId 1 photos whose PhotoType also exists under ActiveId 2,
            // then relabels the ActiveId 2 photos as ActiveId 1. For example, types A,B under 1
            // and B,C under 2 end as A from 1 plus B and C from 2.
            sql += "\t\t\tDELETE FROM w_Model_Photo WHERE ActiveId=1 AND Userid=@UserId AND \r\n";
            sql += "\t\t\tPhotoType IN (SELECT PhotoType FROM w_Model_Photo WHERE Userid=@UserId AND ActiveId=2)\r\n";
            sql += "\t\t\tUPDATE w_Model_Photo SET ActiveId=1 WHERE Userid=@UserId AND ActiveId=2\t\t\t\r\n";
            sql += "\t\tEND\t\r\n";
            sql += "\t\tIF(@PhotoNum=0)\t\r\n";
            sql += "\t\tBEGIN\r\n";
            // When this row has no photos, it takes PhotoNum from the user's ActiveId 1 row. The
            // copy at 511 then writes that same count back, so the ActiveId 1 row keeps its own
            // value.
            sql += "\t\t\tUPDATE w_Model_Info SET PhotoNum=(SELECT TOP 1 PhotoNum FROM w_Model_Info WHERE ActiveId=1 AND UserId=@UserId) WHERE Mid=@Mid \r\n";
            sql += "\t\tEND\t\t\t\r\n";
            #endregion
            // Alias a is the Mid row. Its contact and profile fields, PhotoNum and State are
            // copied onto every ActiveId 1 row for the user, while Name, Sex, BirthDay, VoteNum
            // and Group are left unchanged.
            sql += "\t\tUPDATE w_Model_Info\tSET\r\n";
            sql += "\t\t\tGName = a.GName,Mobile = a.Mobile,Email = a.Email,Address = a.Address,Source = a.Source,\r\n";
            sql += "\t\t\tOtherSource = a.OtherSource,Height = a.Height,Weight = a.Weight,Hobby = a.Hobby,\r\n";
            sql += "\t\t\tDeclaration = a.Declaration,SendWord = a.SendWord,PhotoNum = a.PhotoNum,State = a.State\r\n";
            sql += "\t\tFROM w_Model_Info,(SELECT * FROM w_Model_Info WHERE Mid=@Mid) a WHERE  w_Model_Info.UserId=@UserId AND w_Model_Info.ActiveId=1\r\n";
            sql += "\t\t\r\n";
            // Deleting the row last means Mid no longer exists after a merge. Lookups by this Mid
            // then return null or an empty model.
            sql += "\t\tDELETE FROM w_Model_Info WHERE Mid=@Mid\t\r\n";
            sql += "\t\tIF @@error<>0 \t\r\n";
            sql += "\t\t\tBEGIN\t\t\t\t\r\n";
            sql += "\t\t\t  ROLLBACK TRAN \r\n";
            sql += "\t\t\t  set @Msg='error'\r\n";
            sql += "\t\t\tEND\t\t\t\r\n";
            sql += "\t\t\r\n";
            sql += "END\r\n";
            sql += "COMMIT TRAN\t\r\n";
            // The single result is @Msg: 'ok' unless the rollback branch set 'error'. A null
            // scalar also becomes "error" at 529.
            sql += "SELECT @Msg\r\n";
            
            object obj = DbHelper.GetSingle(DBType.CanWrite, CommandType.Text, sql, null);
            return obj == null ? "error" : obj.ToString();
        }
        /// <summary>
        /// 同步宝贝状态
        /// </summary>
        /// <param name="mid">宝贝id</param>
        public static string UpdateStateAndImg(int mid)
        {
            // Passing State 2 with Img 4 forces PhotoNum to 4 before the read-back. For an
            // ActiveId 2 row, the PhotoNum > 0 photo-moving branch therefore runs.
            return TongBuBabyInfo(mid, 2, 4);
        }
        /// <summary>
        /// 更新宝贝的照片数
        /// </summary>
        public static void UpdateState(int UserId, int ActiveId, int PhotoNum)
        {
            // Only PhotoNum is set, on every row matching the user and activity, and State is not
            // touched. All three ints are written into the SQL text.
            string sql = "update w_Model_Info set PhotoNum=" + PhotoNum + " where UserId=" + UserId + " and ActiveId=" + ActiveId;
            DbHelper.SqlUpdate(sql, null);
        }
	}
}
