/*
 * Holds one row of the w_Model_Msg message table as plain get/set properties. It is filled by the
 * DAL's GetModel and read by AddMsg. The class is Serializable, and MId carries the Mid identity
 * assigned on insert. No property checks or trims its value.
 */
using System;
namespace Selnotec.Activity.Model
{

    /// <summary>
    /// 留言表 w_Model_Msg
	/// </summary>
	[Serializable]
    public class w_Model_Msg
	{
		public w_Model_Msg()
		{}
		#region Model

        private int _mid;
        private int _userid;
        private int _actorid;
		private string _msg;
		private DateTime _addtime;
        private int _state;
        private int _activeid;

        public int MId
		{
			set{ _mid=value;}
			get{return _mid;}
		}
        public int UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public int ActorId
        {
            set { _actorid = value; }
            get { return _actorid; }
        }
		public string Msg
		{
			set{ _msg=value;}
			get{return _msg;}
		}
		public DateTime Addtime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		public int State
		{
			set{ _state=value;}
			get{return _state;}
		}

        public int ActiveId
        {
            set { _activeid = value; }
            get { return _activeid; }
        }
		#endregion Model
	}
}
