/*
 * Builds the data and HTML fragments for a baby photo contest, with every query and photo lookup
 * tied to activity 1. Entry lists come from the w_Model_Info table through the DAL class, paged
 * with a not-in subquery and sorted by Mid or by VoteNum descending, and are then turned into list
 * markup. Rendering an entry looks up that user's first photo. An insertion-ordered table maps the
 * source codes 1 to 6 to labels, and separate helpers format an age from a birthday and build the
 * upload folder path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;
using Selnotec.Activity.Model;
using Selnotec.Activity.Utility;
using System.Web;

namespace Selnotec.Activity
{


    public class BabyShow
    {
        private const int ActiveId = 1;
        /// <summary>
        /// Read when the class is first used. The WebImgPath app setting must exist, since Trim is
        /// called on it. Photo file names are appended after the BabyShow subfolder.
        /// </summary>
        public static string WebImgPath = System.Configuration.ConfigurationManager.AppSettings["WebImgPath"].Trim() + "MySelnotec/BabyShow/";
        /// <summary>
        /// SetSourceType---统一所有页面中的来源类型
        /// </summary>
        public static NoSortHashTable BBSource = SetSource();

        /// <summary>
        /// TopNum acts as the page size of page 1.
        /// </summary>
        public static string GetNewBabyList(int TopNum, int Group)
        {
            return GetNewBabyPageList(TopNum, 1, Group);
        }

        /// <summary>
        /// The ranking returns bare li elements with no ul wrapper, unlike the Mid-ordered list.
        /// </summary>
        public static string GetTopBabyList(int TopNum, int Group)
        {
            return GetTopBabyPageList(TopNum, 1, Group);
        }

        /// <summary>
        /// 获取最新宝宝，需要分页
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="PageNum"></param>
        /// <returns></returns>
        public static string GetNewBabyPageList(int PageSize, int PageNum, int Group)
        {
            IList<w_Model_Info> list = GetBabyPageList(PageSize, PageNum, Group, "Mid desc");
            return GetHtmlByList(list);
        }
        /// <summary>
        /// 查询适合的宝宝
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="queryName"></param>
        /// <returns></returns>
        public static string QueryBabyListHtml(int groupId, string queryName)
        {
            IList<w_Model_Info> list = QueryBabyList(groupId, queryName);
            return GetHtmlByList(list);
        }
        /// <summary>
        /// A null name becomes an empty one, and single quotes are doubled before the name goes
        /// into the literal. The State=2 condition is added only with a positive group, so a
        /// groupId of 0 or less matches entries in any state.
        /// </summary>
        public static IList<w_Model_Info> QueryBabyList(int groupId, string queryName)
        {
            string sqlWhere = " ActiveId=" + ActiveId;
            if (groupId > 0)
                sqlWhere += " and [GROUP]=" + groupId + " and State=2 ";

            sqlWhere += string.Format(" and name='{0}'", (queryName ?? "").Replace("'", "''"));

            string tablename = "w_Model_Info";

            string sqlstr = string.Format("select * from {0} where {1}", tablename, sqlWhere);
            return Selnotec.Activity.DAL.w_Model_Info.GetListModel(sqlstr);

        }
        /// <summary>
        /// Each entry gets a photo link, its HTML-encoded name, its vote count in a span with id n_
        /// plus Mid, and a button calling DoVote with the Mid. GetBabyPic runs one photo query per
        /// entry, and an empty list gives an empty ul.
        /// </summary>
        public static string GetHtmlByList(IList<w_Model_Info> babyList)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<ul>");
            foreach (var baby in babyList)
            {
                html.Append("<li>");
                html.Append("<h1 class=\"bigimg\"><a href=\"Photo.aspx?mid=" + baby.Mid + "\" target=\"_blank\"><center><img src=\"" + GetBabyPic(baby.UserId) + "\" border=\"0\"  width=\"164\" onload=\"javascript:DrawImage(this,164,193)\"></center></a></h1>");
                html.Append("<p><span>姓名：<a style=\"color:#FB7200;\" href=\"Photo.aspx?mid=" + baby.Mid + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(baby.Name) + "</a></span></p>");
                html.Append("<p>票数：<span id=\"n_" + baby.Mid + "\">" + baby.VoteNum + "</span></p>");
                html.Append("<h2><a href=\"javascript:void(0);\" onclick=\"DoVote(" + baby.Mid + ")\" ><img src=\"http://images.shop.example/zhuanti/baby_20100429/btn-toupiao.gif\" border=\"0\" /></a></h2>");
                html.Append("</li>");
            }
            html.Append("</ul>");
            return html.ToString();
        }
        /// <summary>
        /// 获取排行
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="PageNum"></param>
        /// <returns></returns>
        public static string GetTopBabyPageList(int PageSize, int PageNum, int Group)
        {
            IList<w_Model_Info> list = GetBabyPageList(PageSize, PageNum, Group, "VoteNum desc");
            StringBuilder Htmls = new StringBuilder();
            int i = 1;
            foreach (w_Model_Info model in list)
            {
                // Ranks count from 1 and are padded to two digits, so the first rows get classes
                // li-01, li-02, li-03.
                Htmls.AppendFormat("<li class=\"li-{3}\"><p class=\"li-left\"><a href=\"Photo.aspx?mid={0}\">{1}</a></p><p class=\"li-right\" id=\"t_{0}\">{2}</p></li>", model.Mid, HttpUtility.HtmlEncode(model.Name), model.VoteNum, (i++).ToString("00"));
            }
            return Htmls.ToString();
        }
        /// <summary>
        /// Earlier pages are skipped by excluding the top PageSize*(PageNum-1) mids under the same
        /// where and order. For PageSize 10 and PageNum 3, the subquery holds 20 mids and rows 21
        /// to 30 come back. PageNum 1 gives top 0, which excludes nothing. filedOrder is pasted
        /// verbatim into both order by clauses.
        /// </summary>
        public static IList<w_Model_Info> GetBabyPageList(int PageSize, int PageNum, int Group, string filedOrder)
        {
            string sqlWhere = " ActiveId=" + ActiveId;
            if (Group > 0)
                sqlWhere += " and [GROUP]=" + Group + " and State=2 ";
            string tablename = "w_Model_Info";
            int num = PageSize * (PageNum - 1);
            string sqlstr = string.Format("select top {3} * from {0} where {1} and mid not in (select top {4} mid from {0} where {1} order by {2}) order by {2}", tablename, sqlWhere, filedOrder, PageSize, num);
            return Selnotec.Activity.DAL.w_Model_Info.GetListModel(sqlstr);
        }
        /// <summary>
        /// 获取分组总数
        /// </summary>
        /// <param name="GroupId"></param>
        /// <returns></returns>
        public static int GetBabyCountByGroupId(int GroupId)
        {
            return Selnotec.Activity.DAL.w_Model_Info.GetModelCount(ActiveId, GroupId);
        }
        /// <summary>
        /// 根据userId来获取当前的图片(取出一张)
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static string GetBabyPic(int UserId)
        {
            IList<w_Model_Photo> Photos = Selnotec.Activity.DAL.w_Model_Photo.GetList(UserId, ActiveId);
            // Only the first photo in the returned list is used, and a user with no photos gets
            // the fixed placeholder image.
            if (Photos.Count == 0)
                return "http://images.shop.example/zhuanti/baby_20100429/392x265.jpg";
            else
                return WebImgPath + Photos[0].Photo;
        }
        /// <summary>
        /// 统一改变的来源类型
        /// </summary>
        /// <returns></returns>
        private static NoSortHashTable SetSource()
        {
            // Keys are strings, added in display order, and NoSortHashTable keeps that order for
            // Keys.
            NoSortHashTable hashTable = new NoSortHashTable();
            hashTable.Add("1", "品牌官网");
            hashTable.Add("2", "DM");
            hashTable.Add("3", "EDM");
            hashTable.Add("4", "线下赛区");
            hashTable.Add("5", "合作媒体");
            hashTable.Add("6", "其他");
            return hashTable;
        }
        /// <summary>
        /// Keys are strings, so an int must be turned into text first. A key outside 1 to 6 makes
        /// the indexer return null, and ToString then throws NullReferenceException.
        /// </summary>
        public static string GetSource(string key)
        {
            return BBSource[key].ToString();
        }

        /// <summary>
        /// 根据宝宝的生日计算其当前的年龄
        /// </summary>
        /// <returns></returns>
        public static string GetAgeStr(w_Model_Info model)
        {
            if (model.BirthDay == null)
                return "";

            DateTime now = DateTime.Now;
            DateTime birthday = model.BirthDay.Value;

            // Years, months and days are computed by borrowing. A negative month borrows a year. A
            // negative day borrows a month and is replaced by the days from the birthday to the
            // same day number one month later.
            int year = now.Year - birthday.Year;
            int month = now.Month - birthday.Month;
            if (month < 0)
            {
                month = 12 + month;
                year--;
            }
            int day = now.Day - birthday.Day;
            if (day < 0)
            {
                month--;
                // Example: birthday on month 3 day 20, and today is month 5 day 10, three years
                // on. That gives year 3, month 2 and day -10. Month becomes 1, and day is the span
                // from month 4 day 10 back to month 3 day 20, which is 21, so the result is
                // 3周岁1个月.
                day = (new DateTime(birthday.Year, birthday.Month, now.Day).AddMonths(1) - birthday).Days;
            }
            // The day borrow can push month from 0 to -1, as when the birth day is later in the
            // birth month, so the year borrow is repeated here.
            if (month < 0)
            {
                month = 12 + month;
                year--;
            }

            // A future birthday leaves year negative and returns empty text.
            if (year < 0)
                return "";

            // Under a month only days show, under a year months and days show, and from one year
            // on days are dropped and a zero month shows whole years only.
            if (year == 0 && month == 0)
                return string.Format("{0}天", day);

            if (year == 0)
                return string.Format("{0}个月{1}天",  month, day);

            if (month == 0)
                return string.Format("{0}周岁", year);

            return string.Format("{0}周岁{1}个月",  year, month);

        }
        public static string ImgPath()   //上传图片的保存目录
        {
            // This needs a current HTTP request. Backslashes become forward slashes, the trailing
            // slash is trimmed and the last folder is cut off, so X:\a\b\ becomes X:/a before the
            // fixed image subfolder is appended.
            string currpath = HttpContext.Current.Request.PhysicalApplicationPath;
            currpath = currpath.Replace("\\", "/");
            currpath = currpath.TrimEnd('/');
            currpath = currpath.Substring(0, currpath.LastIndexOf("/"));
            currpath += "/images.shop.example/MySelnotec/BabyShow/";
            return currpath;
        }
    }
}
