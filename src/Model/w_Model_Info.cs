/*
 * Serializable entity for one contest entry, with one property per column of the w_Model_Info
 * table. ExtendObject.ToInstance fills it by matching property names to column or form field
 * names, so renaming a property breaks that mapping. Nullable types hold columns that may be NULL
 * or fields left empty.
 */
using System;
namespace Selnotec.Activity.Model
{
    /// <summary>
    /// Model_Info:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class w_Model_Info
    {
        /// <summary>
        /// Activator.CreateInstance&lt;T&gt; in ExtendObject needs this public parameterless
        /// constructor.
        /// </summary>
        public w_Model_Info()
        { }
        #region Model
        /// <summary>
        /// Used in the Photo.aspx links and the vote span and button, and it is the column the
        /// paging subquery excludes.
        /// </summary>
        private int _mid;
        /// <summary>
        /// Passed to GetBabyPic to find this entry's photos.
        /// </summary>
        private int _userid;
        /// <summary>
        /// Matched exactly in QueryBabyList and HTML-encoded wherever it is rendered.
        /// </summary>
        private string _name;
        private int? _sex;
        /// <summary>
        /// When null, GetAgeStr returns empty text. A NULL or empty column value ends up null here.
        /// </summary>
        private DateTime? _birthday;
        private string _gname;
        private string _mobile;
        private string _email;
        private string _address;
        /// <summary>
        /// Holds a code from 1 to 6 of BabyShow.BBSource. The table keys are strings, so the value
        /// must become text before a lookup, as Html.InputRadio does.
        /// </summary>
        private int? _source;
        private string _othersource;
        private int? _height;
        private decimal? _weight;
        private string _hobby;
        private string _declaration;
        private string _sendword;
        private int? _photonum;
        /// <summary>
        /// Sort key of the ranking list, and a null count renders as empty text.
        /// </summary>
        private int? _votenum;
        /// <summary>
        /// Lists restricted to a positive group show only state 2.
        /// </summary>
        private int? _state;
        /// <summary>
        /// Stored in the [GROUP] column, which is bracketed in BabyShow's SQL because GROUP is a
        /// SQL keyword.
        /// </summary>
        private int? _group;
        private int _activeid;
        /// <summary>
        /// 主键
        /// </summary>
        public int Mid
        {
            set { _mid = value; }
            get { return _mid; }
        }
        /// <summary>
        /// w_Model_User中的主键
        /// </summary>
        public int UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        /// <summary>
        /// 宝宝姓名
        /// </summary>
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 性别(1表示男，2表示女)
        /// </summary>
        public int? Sex
        {
            set { _sex = value; }
            get { return _sex; }
        }
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime? BirthDay
        {
            set { _birthday = value; }
            get { return _birthday; }
        }
        /// <summary>
        /// 家长姓名
        /// </summary>
        public string GName
        {
            set { _gname = value; }
            get { return _gname; }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile
        {
            set { _mobile = value; }
            get { return _mobile; }
        }
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }
        /// <summary>
        /// 获知的来源 1、品牌官网 2、DM 3、EDM 4、线下赛区 5、合作媒体 6、其它
        /// </summary>
        public int? Source
        {
            set { _source = value; }
            get { return _source; }
        }
        public string OtherSource
        {
            set { _othersource = value; }
            get { return _othersource; }
        }
        public int? Height
        {
            set { _height = value; }
            get { return _height; }
        }
        public decimal? Weight
        {
            set { _weight = value; }
            get { return _weight; }
        }
        public string Hobby
        {
            set { _hobby = value; }
            get { return _hobby; }
        }
        public string Declaration
        {
            set { _declaration = value; }
            get { return _declaration; }
        }
        /// <summary>
        /// 给自己宝宝说句话
        /// </summary>
        public string SendWord
        {
            set { _sendword = value; }
            get { return _sendword; }
        }
        public int? PhotoNum
        {
            set { _photonum = value; }
            get { return _photonum; }
        }
        public int? VoteNum
        {
            set { _votenum = value; }
            get { return _votenum; }
        }
        /// <summary>
        /// 当前状态：0未审核，1未通过，2通过 
        /// </summary>
        public int? State
        {
            set { _state = value; }
            get { return _state; }
        }
        public int? Group
        {
            set { _group = value; }
            get { return _group; }
        }
        public int ActiveId
        {
            set { _activeid = value; }
            get { return _activeid; }
        }
        #endregion Model

    }
}
