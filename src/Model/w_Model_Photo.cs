/*
 * Serializable entity for one photo row, filled by property name through ExtendObject like the
 * other models.
 */
using System;
namespace Selnotec.Activity.Model
{
    /// <summary>
    /// Model_Photo:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class w_Model_Photo
    {
        /// <summary>
        /// Needed by Activator.CreateInstance&lt;T&gt; in the reflection mapper.
        /// </summary>
        public w_Model_Photo()
        { }
        #region Model
        private int _pid;
        private int _userid;
        /// <summary>
        /// GetBabyPic appends this to WebImgPath after the BabyShow folder, so it holds a path
        /// relative to that folder.
        /// </summary>
        private string _photo;
        private int _phototype;
        private DateTime _addtime;
        private int _activeid;
        /// <summary>
        /// 主键
        /// </summary>
        public int PID
        {
            set { _pid = value; }
            get { return _pid; }
        }
        public int Userid
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public string Photo
        {
            set { _photo = value; }
            get { return _photo; }
        }
        public int PhotoType
        {
            set { _phototype = value; }
            get { return _phototype; }
        }
        public DateTime Addtime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        public int ActiveId
        {
            set { _activeid = value; }
            get { return _activeid; }
        }
        #endregion Model

    }
}
