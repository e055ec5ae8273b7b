/*
 * Renders an HTML pager for the current ASP.NET request. Callers set RecordCount, PageSize and
 * optionally the query keys and span templates, then call ToString. The current page comes from
 * the query string, and every link reuses the request's other GET or POST parameters. A window of
 * at most five page numbers sits between the first/previous and next/last entries.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace Selnotec.Activity.Utility
{
    public class FenYe
    {
        public string Pagestr = "page";
        public string PageCountStr = "total";
        public int RecordCount = 0;
        public int PageSize = 20;
        int PageCount = 0;
        public string CommType = "<span>{0}</span>";
        public string CurType = "<span>{0}</span>";
        int Cpage
        {
            get
            {
                // Read afresh on every access. TryParse sets v to 0 when the value is missing or
                // not numeric, and the clamp turns that, or any negative page, into 1.
                string p = System.Web.HttpContext.Current.Request.QueryString[Pagestr];
                int v = 1;
                int.TryParse(p, out v);
                v = v < 1 ? 1 : v;
                return v;
            }
        }
        string _Para = "";
        /// <summary>
        /// Builds once per instance and caches the page path plus every other query-string (GET) or
        /// form (POST) field, URL-encoded and each followed by '&amp;'. The page and total keys are
        /// left out so Get_p can append fresh ones. The cache is never empty afterwards, because
        /// the path and '?' are always present.
        /// </summary>
        private string Get_Para()
        {
            if (string.IsNullOrEmpty(_Para))
            {
                // Keys are wrapped in '|' so only whole-key matches are excluded, not keys that
                // merely contain one of these words.
                string Not_Exist = "|" + Pagestr + "|" + PageCountStr + "|";
                HttpRequest req = System.Web.HttpContext.Current.Request;
                string r = req.FilePath + "?";
                if (req.RequestType == "GET")
                {
                    foreach (string RequestKey in req.QueryString)
                    {
                        if (Not_Exist.IndexOf("|" + RequestKey + "|") == -1)
                        {
                            r += HttpUtility.UrlEncode(RequestKey) + "=" + HttpUtility.UrlEncode(req.QueryString[RequestKey]) + "&";
                        }
                    }
                }

                if (req.RequestType == "POST")
                {
                    foreach (string RequestKey in req.Form)
                    {
                        if (Not_Exist.IndexOf("|" + RequestKey + "|") == -1)
                        {
                            r += HttpUtility.UrlEncode(RequestKey) + "=" + HttpUtility.UrlEncode(req.Form[RequestKey]) + "&";
                        }
                    }
                }
                _Para = r;
            }

            return _Para;
        }

        private string Get_p(int cpage)
        {
            // The record count travels in every link. The whole URL is attribute-encoded because
            // it goes inside single-quoted href values.
            return HttpUtility.HtmlAttributeEncode(Get_Para() + PageCountStr + "=" + RecordCount + "&" + Pagestr + "=" + cpage);
        }
        StringBuilder SB = new StringBuilder();
        public override string ToString()
        {
            // Clearing first lets ToString be called repeatedly without duplicating the output.
            SB.Remove(0, SB.Length);
            SetFenYe();
            return SB.ToString();
        }
        private void SetFenYe()
        {
            int a = 0;
            int b = 0;
            // PageCount is the ceiling of RecordCount / PageSize: 95 records at 20 per page give 5
            // pages. 0 records give 0 pages, and a PageSize of 0 throws DivideByZeroException.
            if (RecordCount % PageSize == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize + 1;
            }
            // With 10 pages, current page 6 shows 4 to 8 and page 9 shows 6 to 10. Pages 1 to 4
            // show 1 to 5.
            if (Cpage > 4)
            {
                if (Cpage + 2 < PageCount)
                {
                    a = Cpage - 2;
                    b = Cpage + 2;
                }
                else
                {
                    a = Math.Max(PageCount - 4, 1);
                    b = PageCount;
                }
            }
            else
            {
                a = 1;
                if (PageCount > 5)
                {
                    b = 5;
                }
                else
                {
                    b = PageCount;
                }
            }

            if (Cpage > 1)
            {
                SB.Append(string.Format(CommType,"<a title='首页' href='" + Get_p(1) + "'>首页</a>"));
                SB.Append(string.Format(CommType,"<a title='上页' href='" + Get_p(Cpage - 1) + "'>上页</a>"));
            }
            else
            {
                SB.Append(string.Format(CurType,"首页"));
                SB.Append(string.Format(CurType,"上页"));
            }

            // With 0 pages, a is 1 and b is 0, so no page numbers are drawn.
            for (int i = a; i <= b; i++)
            {
                if (i == Cpage)
                {
                    SB.Append(string.Format(CurType,i.ToString()));
                }
                else
                {
                    SB.Append(string.Format(CommType,"<a title='第"+i.ToString()+"页' href='" + Get_p(i) + "'>" + i.ToString() + "</a>"));
                }
            }

            // On the last page, or past it, next and last become plain CurType labels.
            if (Cpage < PageCount)
            {
                SB.Append(string.Format(CommType,"<a title='下页' href='" + Get_p(Cpage + 1) + "'>下页</a>"));
                SB.Append(string.Format(CommType,"<a title='尾页' href='" + Get_p(PageCount) + "'>尾页</a>"));
            }
            else
            {
                SB.Append(string.Format(CurType,"下页"));
                SB.Append(string.Format(CurType,"尾页"));
            }
        }
    }
}
