/*
 * Renders the pager as an HTML unordered list: a previous link, the first page, a run of middle
 * page numbers, the last page, then a next link. ToString calls GetPageStr, which reads PageSize,
 * RowCount and PageNum and may write a corrected PageNum back to the property. PageUrl is used as
 * the composite format string for each link, so a {0} in it receives that link's page number. When
 * there are fewer than two pages, the result is an empty string.
 */
using System.Text;

namespace Selnotec.Activity.Utility
{
    /// <summary>
    /// 页码
    /// </summary>
    public class Pagination
    {
        /// <summary>
        /// When there are more pages than this, only this many middle pages are shown at once, in a
        /// sliding window.
        /// </summary>
        const int MiddlePageLinks = 10;                  //多页码显示系数

        private int _pageSize = 20;
        /// <summary>
        ///  设置或返回每页记录数。
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private int _rowCount = 0;
        /// <summary>
         /// 设置或返回记录条数
        /// </summary>
        public int RowCount
        {
            get { return _rowCount; }
            set { _rowCount = value; }
        }

        private int _pageNum = 1;
        /// <summary>
        /// 设置或返回当前页码
        /// </summary>
        public int PageNum
        {
            get { return _pageNum; }
            set { _pageNum = value; }
        }

        /// <summary>
        /// Any {0} in this value is replaced by the target page number, because the value becomes
        /// part of each AppendFormat format string.
        /// </summary>
        private string _pageUrl = "";
        /// <summary>
        /// 设置或返回调用页面
        /// </summary>
        public string PageUrl
        {
            get { return _pageUrl; }
            set { _pageUrl = value; }
        }

        private string _cssClass = "";
        //设置Ul样式
        public string CssClass
        {
            get { return _cssClass; }
            set { _cssClass = value; }
        }

        private string _currentPageStyle = "";
        /// <summary>
        /// 当前页码样式
        /// </summary>
        public string CurrentPageStyle
        {
            get { return _currentPageStyle; }
            set { _currentPageStyle = value; }
        }

        /// <summary>
        /// Each call rebuilds the markup and may change PageNum as a side effect.
        /// </summary>
        public override string ToString()
        {
            //得到具体的分页
            return GetPageStr().ToString();
        }

        /// <summary>
        /// 得到分页字符
        /// </summary>
        /// <returns></returns>
        private StringBuilder GetPageStr()
        {
            StringBuilder sbPage = new StringBuilder();
            // The clamp is written back to the property. The total page count below is a ceiling
            // division: 45 rows at 20 per page gives 2 + 1 = 3 pages. A PageSize of zero throws
            // DivideByZeroException.
            if (PageNum < 1) PageNum = 1;
            //总页数
            int maxPage = RowCount / PageSize + (RowCount % PageSize == 0 ? 0 : 1);
            //如果页面不足2页，就不显示分页信息
            if (maxPage < 2)
                return sbPage;
            //如果输入的页数过大，则回到第一页
            if (PageNum > maxPage)
            {
                // A page number past the end falls back to page 1, and the new value stays in
                // PageNum after the call.
                PageNum = 1;
            }

            //===================================显示页码

            sbPage.Append("<ul class=\"" + CssClass + "\">");

            if (PageNum > 1)
            {
                // The previous link targets PageNum - 1 through the {0} in PageUrl. On page 1 it
                // is rendered as plain text with no link.
                sbPage.AppendFormat("<li style=\"width:auto;\"><a href=\"" + PageUrl + "\">上一页</a></li>", PageNum - 1);
            }
            else
            {
                sbPage.Append("<li style=\"width:auto;\"><span>上一页</span></li>");
            }

            int start = 2;
            // With at most MiddlePageLinks pages, every page between the first and last is listed.
            int end = maxPage - 1;

            // With 30 pages and PageNum 15, the window is 13..22, so the list shows "1...", then
            // 13 to 22, then "...30".
            if (maxPage > MiddlePageLinks)
            {
                if (PageNum > 3)
                {
                    start = PageNum - 2;
                }
                else
                {
                    start = 2;
                }
                end = start + MiddlePageLinks - 1;

                // Near the end, the window is pulled back so it stays full: with 30 pages and
                // PageNum 28, start goes from 26 to 20 and the window becomes 20..29.
                if (maxPage - start < MiddlePageLinks)
                {
                    start = maxPage - MiddlePageLinks;
                    end = start + MiddlePageLinks - 1;
                }
            }

            //首页
            if (start > 2)
            {
                // The first page gets a trailing "..." when the window leaves out page 2 or more.
                sbPage.AppendFormat("<li><a href=\"" + PageUrl + "\" title=\"\">{0}...</a></li>", 1);
            }
            else
            {
                if (PageNum == 1)
                {
                    sbPage.AppendFormat("<li style=\"" + CurrentPageStyle + "\"><label style=\"margin:3px;\">{0}</label></li>", 1);
                }
                else
                {
                    sbPage.AppendFormat("<li><a href=\"" + PageUrl + "\" title=\"\">{0}</a></li>", 1);
                }
            }

            //控制start开始位置
            if (start <= 1)
            {
                // The backward shift can push start to 1: with 11 pages, start becomes 11 - 10 =
                // 1, and page 1 is already rendered above.
                start = 2;
            }

            //控制end结束位置
            if (end >= maxPage)
            {
                // This keeps the last page out of the middle run, because the last page is
                // rendered separately below.
                end = maxPage - 1;
            }

            //显示中间页码
            for (int i = start; i <= end; i++)
            {
                if (PageNum == i)
                {
                    sbPage.AppendFormat("<li style=\"" + CurrentPageStyle + "\"><label style=\"margin:3px;\">{0}</label></li>", i);
                }
                else
                {
                    sbPage.AppendFormat("<li><a href=\"" + PageUrl + "\" title=\"\">{0}</a></li>", i);
                }
            }

            //尾页
            if (maxPage - start > MiddlePageLinks)
            {
                // The last page gets a leading "..." only when more than MiddlePageLinks pages lie
                // between start and maxPage.
                sbPage.AppendFormat("<li><a href=\"" + PageUrl + "\" title=\"\">...{0}</a></li>", maxPage);
            }
            else
            {
                if (PageNum == maxPage)
                {
                    sbPage.AppendFormat("<li style=\"" + CurrentPageStyle + "\"><label style=\"margin:3px;\">{0}</label></li>", maxPage);
                }
                else
                {
                    sbPage.AppendFormat("<li><a href=\"" + PageUrl + "\" title=\"\">{0}</a></li>", maxPage);
                }
            }

            //设置下一页
            if (PageNum < maxPage)
            {
                // The next link targets PageNum + 1 and is disabled on the last page.
                sbPage.AppendFormat("<li style=\"width:auto;\"><a href=\"" + PageUrl + "\">下一页</a></li>", PageNum + 1);
            }
            else
            {
                sbPage.Append("<li style=\"width:auto;\"><span>下一页</span></li>");
            }

            sbPage.Append("</ul>");
            return sbPage;
        }
    }

}
