/*
 * Renders a DataTable page as an HTML table, or binds it to a Repeater, followed by a pager whose
 * links keep the current request's parameters. The caller sets table, fileds, where, pxstr (or
 * supplies dt), optional Cloumn templates and FunObject, then calls DataBind or Build. Build runs
 * Get_Dt, which reads the page number and cached total from the URL, counts rows if needed and
 * fetches one page. It then runs Get_Cloumn and Get_Type, emits the rows, and has FenYe append the
 * pager. All output accumulates in the shared SB buffer, and Cpage, RecordCount and PageCount
 * carry paging state between these steps.
 */
using System;
using System.Data;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using Selnotec.Activity.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Selnotec.Activity.Utility
{
    public class MyGrid
    {
        public string ID;
        /// <summary>
        /// Object whose public methods are called by name from &lt;%#Name({col},...)%&gt;
        /// templates.
        /// </summary>
        public Object FunObject;
        private Type type;
        /// <summary>
        /// Each key becomes a header cell, and its value is the cell template for that column.
        /// </summary>
        public NoSortHashTable Cloumn = new NoSortHashTable();
        public DataTable dt = null;
        /// <summary>
        /// Query key for the current page number; Get_Param derives PageCountStr from it by
        /// appending "count".
        /// </summary>
        public String Pagestr = "page";
        public String PageCountStr;
        public int Cpage = 1;
        public int PageSize = 30;
        /// <summary>
        /// Total row count, taken from the URL, from a count query, or from dt's row count.
        /// </summary>
        private int RecordCount = 0;
        /// <summary>
        /// Running counter substituted for each {sorti} placeholder.
        /// </summary>
        int sorti = 0;
        public Boolean Debug = false;
        private int PageCount = 0;

        //拼接的一些元素
        public string AlternateStyle = "bgColor=#ffffff height=25";
        public string NormalStyle = "height=25 bgcolor=#f5f5f5";
        public string table;
        public string fileds;
        public string where;
        public string pxstr;
        public string headtag = "table";
        public string bodytag = "tr";
        public string contag = "td";
        public string br = "\n\r";
        public string style = "align=center border=0 cellpadding=4 cellspacing=1 bgcolor='#cccccc'";
        public string HeadStyle = "Height=25 style='background-color:#006699;color:#ffffff'";
        public bool TH_OK = true;
        public bool FY_OK = true;
        public string FY_Disable = "";
        public string FY_Current = "";
        public string FY_Normal = "";
        public bool T_OK = true;
        /// <summary>
        /// Output buffer shared by Build, FenYe and Get_SB; Build clears it before each render.
        /// </summary>
        StringBuilder SB = new StringBuilder();
        public System.Web.UI.WebControls.Repeater myRepeater = null;
        public System.Web.UI.HtmlControls.HtmlContainerControl FY_Control = null;
        public System.Web.UI.HtmlControls.HtmlContainerControl Data_Control = null; 
        public string OtherOper = "";

        /// <summary>
        /// TBegin is set when the object is created, so the time FenYe shows runs from construction
        /// to pager rendering.
        /// </summary>
        DateTime TBegin = DateTime.Now, TEnd;
        public string Get_SB()
        {
            return SB.ToString();
        }

        /// <summary>
        /// 获取网页参数
        /// </summary>
        public void Get_Param()
        {
            // PageCountStr must be set here because Get_Para and Get_p build pager URLs from it.
            PageCountStr = Pagestr + "count";
            System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            // The query is decoded as gb2312 to match the encoding EncodeParam uses when it builds
            // pager links.
            var s = System.Web.HttpUtility.ParseQueryString(request.Url.Query, Encoding.GetEncoding("gb2312"));
            int value;
            // Missing or non-numeric values leave Cpage at 1 and RecordCount at 0.
            if (int.TryParse(s[Pagestr], out value))
            {
                Cpage = value;
            }
            if (int.TryParse(s[PageCountStr], out value))
            {
                RecordCount = value;
            }
        }

        /// <summary>
        /// 绑定表
        /// </summary>
        /// <returns></returns>
        public string DataBind()
        {
            // The Repeater path never calls Get_Dt, so dt, RecordCount and PageCountStr must
            // already be set, for example by calling Get_Dt first.
            if (myRepeater != null)
            {
                myRepeater.DataSource = dt;
                myRepeater.DataBind();
                if (FY_OK && FY_Control != null)
                {
                    FenYe();
                    FY_Control.InnerHtml = Get_SB();
                }
                return "";
            }
            else
            {
                return Build();
            }
        }
        /// <summary>
        /// 获取分页数据
        /// </summary>
        public void Get_Dt()
        {
            Get_Param();
            if (dt == null)
            {
                // Example: with Cpage 3 and PageSize 30 the range is rows 61 to 90, which becomes
                // 61 to 75 when there are 75 records.
                int startIndex = (Cpage - 1) * PageSize + 1;
                int endIndex = Cpage * PageSize;
                #region 获取总记录数
                // The count query runs only when the URL carried no total, so later pages reuse
                // the count passed in their links.
                if (RecordCount == 0)
                {
                    RecordCount = int.Parse(DbHelper.ExecuteScalar("select count(*) from " + table + " where " + where).ToString());
                }
                #endregion
                if (endIndex > RecordCount) endIndex = RecordCount;
                // Example: Cpage 4 with 75 records gives start 91, which becomes 76, so the range
                // 76 to 75 returns no rows.
                if (startIndex > RecordCount) startIndex = RecordCount + 1;
                string sqlstr = DbHelper.GetPageSql(fileds, table, where, pxstr, startIndex, endIndex);
                if (Debug)
                {
                    SB.Append(sqlstr);
                }
                dt = DbHelper.GetDatatable(sqlstr);
            }
            else
            {
                // A table supplied by the caller is treated as a single page holding all of its
                // rows.
                RecordCount = dt.Rows.Count;
            }
        }
        /// <summary>
        /// 获取Datatable列
        /// </summary>
        public void Get_Cloumn()
        {
            // With no templates set, the columns default to a 序号 counter column followed by one
            // {name} template per column of dt, so dt must not be null.
            if (Cloumn.Count == 0)
            {
                Cloumn.Add("序号", "{sorti}");
                foreach (DataColumn dc in dt.Columns)
                {
                    Cloumn.Add(dc.ColumnName, "{" + dc.ColumnName + "}");
                }
            }
        }
        /// <summary>
        /// 获取类型
        /// </summary>
        public void Get_Type()
        {
            if (FunObject != null)
            {
                type = FunObject.GetType();
            }
        }
        /// <summary>
        /// 调用对象类型中的方法
        /// </summary>
        /// <param name="funname"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public Object DoFun(String funname, Object[] para)
        {
            // Arguments are passed as strings. If Get_Type has not run or FunObject is null, type
            // is null and the call throws.
            return type.InvokeMember(funname, BindingFlags.InvokeMethod, null, FunObject, para);
        }
        /// <summary>
        /// 构建表格
        /// </summary>
        /// <returns></returns>
        #region Build
        public string Build()
        {
            // Clearing first keeps repeated calls from accumulating output. Debug SQL from Get_Dt
            // is appended afterwards, so it appears before the table.
            SB.Remove(0, SB.Length);
            Get_Dt();
            Get_Cloumn();
            Get_Type();
            #region HeadTag
            SB.Append("<" + headtag + " " + style);
            if (!String.IsNullOrEmpty(ID))
            {
                SB.Append(" id=" + ID + " ");
            }
            SB.Append(" >" + br);
            if (TH_OK)
            {
                SB.Append("<" + bodytag + ">");
                foreach (string p in Cloumn.Keys)
                {
                    SB.Append("<th " + HeadStyle + ">" + p + "</th>");
                }
                SB.Append("</" + bodytag + ">" + br);
            }
            #endregion

            // These tags are built once per render; only the row opening tag changes between rows.
            string bodytagHead = "<" + bodytag + " " + NormalStyle + ">";
            string bodytagfoot = "</" + bodytag + ">";
            string contag_head = "<" + contag + ">";
            string contag_foot = "</" + contag + ">";
            DataRowCollection drs = dt.Rows;
            // r matches {column} placeholders and r2 matches <%#Function(args)%> calls.
            Regex r = new Regex("{[^}]+}");
            Regex r2 = new Regex("<%#[^%>]+%>");

            #region MyRegion
            int i;
            for (i = 0; i < drs.Count; i++)
            {
                // Even-indexed rows use NormalStyle and odd-indexed rows use AlternateStyle.
                if (i % 2 == 0)
                {
                    bodytagHead = "<" + bodytag + " " + NormalStyle + ">";
                }
                else
                {
                    bodytagHead = "<" + bodytag + " " + AlternateStyle + ">";
                }
                DataRow dr = drs[i];
                SB.Append(bodytagHead);
                foreach (string p in Cloumn.Keys)
                {
                    SB.Append(contag_head);
                    string cols = Cloumn[p].ToString();
                    // Function calls are resolved before plain placeholders so that their {column}
                    // arguments are still present in the template.
                    MatchCollection ms2 = r2.Matches(cols);
                    foreach (Match m2 in ms2)
                    {
                        // Example: "<%#Fmt({a},{b})%>" gives fn "Fmt({a},{b})" of length 12 and f
                        // "Fmt". The substring from index 4 with length 12-3-2=7 is "{a},{b}",
                        // which drops the closing parenthesis.
                        string fn = m2.Value.Replace("<%#", "").Replace("%>", "");
                        string f = fn.Substring(0, fn.IndexOf("("));
                        fn = fn.Substring(fn.IndexOf("(") + 1, fn.Length - f.Length - 2);
                        string p2 = "";
                        // Only placeholder values are kept, so literal text between arguments is
                        // dropped. Values are joined with "|-,-|" so that commas inside a value do
                        // not split it.
                        foreach (Match m in r.Matches(fn))
                        {
                            if (String.IsNullOrEmpty(p2))
                            {
                                p2 += dr[m.Value.Replace("{", "").Replace("}", "")].ToString();
                            }
                            else
                            {
                                p2 += "|-,-|" + dr[m.Value.Replace("{", "").Replace("}", "")].ToString();
                            }
                        }
                        string[] sp ={ "|-,-|" };
                        // With no placeholders, p2 is empty and the method receives one
                        // empty-string argument.
                        string[] sp2 = p2.Split(sp, StringSplitOptions.None);
                        string si = DoFun(f, sp2).ToString();
                        // The method's return value is inserted without HTML encoding, and Replace
                        // substitutes every identical call in the template.
                        cols = cols.Replace(m2.Value, si);
                    }

                    // Each remaining placeholder is replaced by the row's HTML-encoded value. A
                    // name that is not a column of dt makes the row indexer throw.
                    foreach (Match m in r.Matches(cols))
                    {
                        if (m.Value == "{sorti}")
                        {
                            sorti += 1;
                            cols = cols.Replace(m.Value, sorti.ToString());
                        }
                        else
                        {
                            cols = cols.Replace(m.Value, System.Web.HttpUtility.HtmlEncode(dr[m.Value.Replace("{", "").Replace("}", "")].ToString()));
                        }
                    }
                    SB.Append(cols);
                    SB.Append(contag_foot);
                }
                SB.Append(bodytagfoot + br);
            }
            if (FY_OK)
            {
                if (i % 2 == 0)
                {
                    bodytagHead = "<" + bodytag + " " + AlternateStyle + ">";
                }
                else
                {
                    bodytagHead = "<" + bodytag + " " + NormalStyle + ">";
                }
                SB.Append(bodytagHead);
                // The pager row spans the full table through colspan set to the number of columns.
                SB.Append("<" + contag + " colspan=" + Cloumn.Count.ToString() + " align=center>");
                FenYe();
                SB.Append(contag_foot);
                SB.Append(bodytagfoot);
            }
            #endregion
            SB.Append("</" + headtag + ">" + br);
            // When Data_Control is set, the HTML goes into it and the caller receives an empty
            // string.
            if (Data_Control != null)
            {
                Data_Control.InnerHtml = SB.ToString();
                return "";
            }
            else
            {
                return SB.ToString();
            }
        }
        #endregion
        /// <summary>
        /// 获取当前网页的参数
        /// </summary>
        /// <param name="Filter"></param>
        /// <returns></returns>
        public string Get_Para(String Filter)
        {
            // Example: a Filter of "page|pagecount" becomes "|page|pagecount|", so "page" is
            // excluded while a key such as "type" is kept.
            string excluded = "|" + Filter + "|";
            System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            // Quotes are percent-encoded because the URL is later placed in single-quoted href
            // attributes and a JavaScript string.
            string url = request.FilePath.Replace("'", "%27").Replace("\"", "%22") + "?";
            if (request.RequestType == "GET")
            {
                foreach (string key in request.QueryString)
                {
                    // ASP.NET view-state and event-validation fields are skipped so they never
                    // appear in pager links.
                    if (key == null || key.ToUpper() == "__VIEWSTATE" || key.ToUpper() == "__EVENTVALIDATION")
                    {
                        continue;
                    }
                    if (excluded.IndexOf("|" + key + "|") == -1)
                    {
                        url += EncodeParam(key) + "=" + EncodeParam(request.QueryString[key]) + "&";
                    }
                }
            }
            if (request.RequestType == "POST")
            {
                foreach (string key in request.Form)
                {
                    if (key == null || key.ToUpper() == "__VIEWSTATE" || key.ToUpper() == "__EVENTVALIDATION")
                    {
                        continue;
                    }
                    if (excluded.IndexOf("|" + key + "|") == -1)
                    {
                        url += EncodeParam(key) + "=" + EncodeParam(request.Form[key]) + "&";
                    }
                }
            }
            // The result always ends in "?" or "&", so Get_p can append its parameters directly.
            return url;
        }

        private static string EncodeParam(string value)
        {
            if (value == null) return "";
            // Apostrophes are escaped as well, since UrlEncode leaves them as they are and they
            // would end the quoted href.
            return System.Web.HttpUtility.UrlEncode(value, Encoding.GetEncoding("gb2312")).Replace("'", "%27");
        }
        /// <summary>
        /// 获取跳转URL
        /// </summary>
        /// <param name="url"></param>
        /// <param name="cpage"></param>
        /// <returns></returns>
        private string Get_p(String url, int cpage)
        {
            // Page 0 builds a URL ending in "page=" so the jump box can append the number the user
            // types.
            if (cpage == 0)
            {
                // Example: "/list.aspx?type=2&" with 75 records gives
                // "/list.aspx?type=2&pagecount=75&page=".
                return url + PageCountStr + "=" + RecordCount + "&" + Pagestr + "=";
            }
            else
            {
                return url + PageCountStr + "=" + RecordCount + "&" + Pagestr + "=" + cpage;
            }
        }
        /// <summary>
        /// 页面控制
        /// </summary>
        public void FenYe()
        {
            if (!String.IsNullOrEmpty(OtherOper)) SB.Append("<span style=\"float:left;\">" + OtherOper + "</span>");
            int k = 0, j = 0;
            string tmpstr = Get_Para(Pagestr + "|" + PageCountStr);
            // PageCount is the ceiling of RecordCount / PageSize: 75 records at 30 per page give 3
            // pages, and 0 records give 0.
            if (RecordCount % PageSize == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize + 1;
            }

            // The window shows at most five page numbers. Example: page 7 of 20 shows 5 to 9, page
            // 19 shows 16 to 20, and page 3 shows 1 to 5.
            if (Cpage > 4)
            {
                if (Cpage + 2 < PageCount)
                {
                    k = Cpage - 2;
                    j = Cpage + 2;
                }
                else
                {
                    // Near the end the window covers the last five pages, but never starts below
                    // page 1.
                    k = Math.Max(PageCount - 4, 1);
                    j = PageCount;
                }
            }
            else
            {
                k = 1;
                if (PageCount > 5)
                {
                    j = 5;
                }
                else
                {
                    j = PageCount;
                }
            }

            SB.Append("<span style=\"float:right;\">");
            // On the first page, the first-page and previous-page controls are rendered as plain
            // text with the FY_Disable class.
            if (Cpage > 1)
            {
                SB.Append("<span class=" + FY_Normal + "><a title='首页' href='" + Get_p(tmpstr, 1) + "'>首页</a></span> ");
                SB.Append("<span class=" + FY_Normal + "><a title='上页' href='" + Get_p(tmpstr, Cpage - 1) + "'>上页</a></span> ");
            }
            else
            {
                SB.Append("<span class=" + FY_Disable + ">首页</span> ");
                SB.Append("<span class=" + FY_Disable + ">上页</span> ");
            }

            for (int i = k; i <= j; i++)
            {
                if (i == Cpage)
                {
                    SB.Append("<span class=" + FY_Current + ">" + i + "</span> ");
                }
                else
                {
                    SB.Append("<span class=" + FY_Normal + "><a title='第" + i + "页' href='" + Get_p(tmpstr, i) + "'>" + i + "</a></span> ");
                }
            }

            // With zero pages, Cpage 1 is not below PageCount, so the next-page and last-page
            // controls are shown as disabled.
            if (Cpage < PageCount)
            {
                SB.Append("<span class=" + FY_Normal + "><a title='下页' href='" + Get_p(tmpstr, Cpage + 1) + "'>下页</a></span> ");
                SB.Append("<span class=" + FY_Normal + "><a title='尾页' href='" + Get_p(tmpstr, PageCount) + "'>尾页</a></span> ");
            }
            else
            {
                SB.Append("<span class=" + FY_Disable + ">下页</span> ");
                SB.Append("<span class=" + FY_Disable + ">尾页</span> ");
            }
            // The input's onchange event navigates to the page-0 URL with the typed value appended
            // as the page number.
            SB.Append("　第" + " <input type=\"text\" onchange=\"window.location='" + Get_p(tmpstr, 0) + "'+this.value\" style=\"width:30px;\" />" + " 页");
            SB.Append("　[共" + RecordCount + "条]　[" + PageSize + "条/页]　[共" + PageCount + "页]");
            TEnd = DateTime.Now;
            if (T_OK)
            {
                // The elapsed time is measured in milliseconds from TBegin to this point.
                SB.Append("　[执行时间:" + ((int)TEnd.Subtract(TBegin).TotalMilliseconds).ToString() + "MS]");
            }
            SB.Append("</span>");
        }
    }
}
