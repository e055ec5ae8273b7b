/*
 * Serializable entity for one vote row, holding the ids VID, UserID, ActorId and ActiveId plus
 * Addtime. Its property names match the columns the reflection mapper reads.
 */
using System;
namespace Selnotec.Activity.Model
{
	/// <summary>
	/// w_Model_Vote:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class w_Model_Vote
	{
		/// <summary>
		/// Public parameterless constructor required by Activator.CreateInstance&lt;T&gt;.
		/// </summary>
		public w_Model_Vote()
		{}
		#region Model
		private int _vid;
		private int _userid;
		private int _actorid;
		private DateTime _addtime;
		private int _activeid;
		/// <summary>
		/// 主键
		/// </summary>
		public int VID
		{
			set{ _vid=value;}
			get{return _vid;}
		}
		public int UserID
		{
			set{ _userid=value;}
			get{return _userid;}
		}
		public int ActorId
		{
			set{ _actorid=value;}
			get{return _actorid;}
		}
		public DateTime Addtime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		public int ActiveId
		{
			set{ _activeid=value;}
			get{return _activeid;}
		}
		#endregion Model

	}
}
