/*
 * These tests set up a fake request with Web.Request before each call, because the helpers read
 * the page path and query string from HttpContext.Current. FenYe and MyGrid are checked by the
 * links they generate: they keep the other query parameters, replace the page and count
 * parameters, and fix the window of page numbers. MyGrid is also driven from the database through
 * its table, field, where and sort settings. The last test checks DbHelper's page range arithmetic
 * against real rows written by Db.SignUp.
 */
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Selnotec.Activity.Data;
using Selnotec.Activity.Utility;
using Xunit;

namespace Selnotec.Activity.Tests
{
    /// <summary>Helpers that read the current request: the upload folder, the pager and the data grid.</summary>
    public class WebTests
    {
        /// <summary>
        /// MyGrid templates call these methods by name through FunObject, for example as
        /// &lt;%#Fmt({Name})%&gt;, with the row's field values put in place of the braces.
        /// </summary>
        public class Formatter
        {
            public string Fmt(string name) { return name.ToUpper(); }
            public string Pair(string a, string b) { return a + "-" + b; }
        }

        /// <summary>
        /// Captures every page= value that ends at a quote, including empty ones, in the order the
        /// links appear.
        /// </summary>
        static string[] Pages(string html)
        {
            return Regex.Matches(html, "page=(\\d*)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void UploadFolderIsBesideTheApplicationFolder()
        {
            // The page path does not matter here; the request only has to exist so the application
            // root resolves to Web.Root.
            Web.Request("list.aspx", "");
            string parent = System.IO.Path.GetDirectoryName(Web.Root);
            // The upload path is a folder beside the site folder, under the same parent, and it is
            // written with forward slashes.
            Assert.Equal(parent + "/images.shop.example/MySelnotec/BabyShow/", BabyShow.ImgPath());
        }

        [Fact]
        public void FenYeLinksKeepTheOtherParametersAndShowFiveNumbers()
        {
            // The links keep kw, re-encoded as "a+b". The old total is replaced by RecordCount
            // (45), and page is moved to the end. The separating ampersands are written as &amp;.
            Web.Request("list.aspx", "kw=a b&page=1&total=9");
            var pager = new FenYe { RecordCount = 45, PageSize = 10 };
            string html = pager.ToString();
            Assert.StartsWith("<span>首页</span><span>上页</span><span>1</span><span><a title='第2页' href='/list.aspx?kw=a+b&amp;total=45&amp;page=2'>2</a></span>", html);
            Assert.EndsWith("<span><a title='尾页' href='/list.aspx?kw=a+b&amp;total=45&amp;page=5'>尾页</a></span>", html);
            // Rendering twice gives the same HTML, so ToString does not change the pager's state.
            Assert.Equal(html, pager.ToString());

            Web.Request("list.aspx", "page=10");
            html = new FenYe { RecordCount = 200, PageSize = 10 }.ToString();
            Assert.Contains("<span>10</span>", html);
            // On page 10 of 20, the links are, in order: first page 1, previous 9, the numbers 8,
            // 9, 11 and 12 around the unlinked 10, next 11 and last 20.
            Assert.Equal(new[] { "1", "9", "8", "9", "11", "12", "11", "20" }, Regex.Matches(html, "page=(\\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());

            // A page value that is not a number is treated as page 1. On the last page, the next
            // and last items become plain spans.
            Web.Request("list.aspx", "page=x");
            html = new FenYe { RecordCount = 20, PageSize = 10 }.ToString();
            Assert.StartsWith("<span>首页</span><span>上页</span><span>1</span>", html);
            Web.Request("list.aspx", "page=2");
            Assert.EndsWith("<span>2</span><span>下页</span><span>尾页</span>", new FenYe { RecordCount = 20, PageSize = 10 }.ToString());
        }

        [Fact]
        public void GridPagesATableFromTheDatabaseWithTemplates()
        {
            Db.Fresh();
            foreach (string name in new[] { "a", "b", "c", "d", "e" }) Db.SignUp(1, name);
            Web.Request("grid.aspx", "page=2&kw=x");
            // Five sign-ups at 2 rows per page make page 2 show rows c and d (Mid 3 and 4). T_OK
            // is off, and FunObject supplies the template methods.
            var grid = new MyGrid { table = "w_Model_Info", fileds = "Mid,Name,UserId", where = "ActiveId=1", pxstr = "Mid asc", PageSize = 2, T_OK = false, FunObject = new Formatter() };
            grid.Cloumn.Add("No", "{sorti}");
            grid.Cloumn.Add("Name", "<b><%#Fmt({Name})%></b> #{Mid}");
            grid.Cloumn.Add("Pair", "<%#Pair({Name},{UserId})%>");
            string html = grid.DataBind();

            Assert.Contains("<tr><th Height=25 style='background-color:#006699;color:#ffffff'>No</th>", html);
            // {sorti} numbers the rows within the page, starting at 1. Fmt upper-cases the name,
            // and {Mid} is filled in directly.
            Assert.Contains("<td>1</td><td><b>C</b> #3</td><td>c-1</td>", html);
            Assert.Contains("<td>2</td><td><b>D</b> #4</td><td>d-1</td>", html);
            Assert.DoesNotContain("#2<", html);
            Assert.DoesNotContain("#5<", html);
            // The pager row spans all three template columns.
            Assert.Contains("<td colspan=3 align=center>", html);
            // The next-page link keeps kw, adds pagecount with the record count, and moves to page
            // 3.
            Assert.Contains("href='/grid.aspx?kw=x&pagecount=5&page=3'", html);
            Assert.Contains("[共5条]", html);
            Assert.Equal(new[] { "1", "1", "1", "3", "3", "3", "" }, Pages(html));
        }

        [Fact]
        public void GridShowsAGivenTableInAControlOrARepeater()
        {
            var dt = new DataTable();
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("Name");
            dt.Rows.Add(7, "x<y");
            dt.Rows.Add(8, "z");
            Web.Request("grid.aspx", "");

            var box = new HtmlGenericControl("div");
            // DataBind writes into Data_Control and returns an empty string. TH_OK adds the header
            // row with a leading sequence column. Cell values are HTML-encoded.
            var grid = new MyGrid { dt = dt, FY_OK = false, Data_Control = box, TH_OK = true };
            Assert.Equal("", grid.DataBind());
            Assert.Contains("<th Height=25 style='background-color:#006699;color:#ffffff'>序号</th><th Height=25 style='background-color:#006699;color:#ffffff'>Id</th>", box.InnerHtml);
            Assert.Contains("<td>1</td><td>7</td><td>x&lt;y</td>", box.InnerHtml);
            Assert.Contains("<td>2</td><td>8</td><td>z</td>", box.InnerHtml);

            Web.Request("grid.aspx", "page=x&pagecount=y");
            var pager = new HtmlGenericControl("div");
            var repeater = new Repeater();
            // Non-numeric page and pagecount values still give a working pager. DataBind hands the
            // same DataTable object to the repeater, and the pager HTML goes into FY_Control.
            grid = new MyGrid { dt = dt, myRepeater = repeater, FY_Control = pager, T_OK = false };
            grid.Get_Dt();
            Assert.Equal("", grid.DataBind());
            Assert.Same(dt, repeater.DataSource);
            // PageSize is not set here, so the pager reports 30 rows per page.
            Assert.Contains("[共2条]　[30条/页]　[共1页]", pager.InnerHtml);
        }

        [Fact]
        public void PageSqlSelectsTheRowRangeOfAPage()
        {
            Db.Fresh();
            for (int i = 0; i < 25; i++) Db.SignUp(i, "n" + i);
            int start, end;
            System.Func<string, int[]> mids = sql => DbHelper.GetDatatable(sql).Rows.Cast<DataRow>().Select(r => (int)r["Mid"]).ToArray();

            // The range is start = (page - 1) * size + 1 and end = min(page * size, count). Page 1
            // gives 1 to 10.
            DbHelper.SetPageInfo(1, 10, 25, out start, out end);
            Assert.Equal(new[] { 1, 10 }, new[] { start, end });
            Assert.Equal(Enumerable.Range(1, 10), mids(DbHelper.GetPageSql("Mid,Name", "w_Model_Info", "1=1", "Mid asc", start, end)));
            DbHelper.SetPageInfo(2, 10, 25, out start, out end);
            // Positions 11 to 20 under a descending sort over 25 rows are Mid 15 down to 6. A sort
            // with no direction behaves as ascending.
            Assert.Equal(Enumerable.Range(6, 10).Reverse(), mids(DbHelper.GetPageSql("Mid", "w_Model_Info", "1=1", "Mid desc", start, end)));
            Assert.Equal(Enumerable.Range(11, 10), mids(DbHelper.GetPageSql("Mid", "w_Model_Info", "1=1", "Mid", start, end)));
            DbHelper.SetPageInfo(3, 10, 25, out start, out end);
            // Page 3 is cut off at the row count, giving rows 21 to 25.
            Assert.Equal(new[] { 21, 25 }, new[] { start, end });
            Assert.Equal(Enumerable.Range(21, 5), mids(DbHelper.GetPageSql("Mid", "w_Model_Info", "1=1", "Mid asc", start, end)));
            DbHelper.SetPageInfo(4, 10, 25, out start, out end);
            // Page 4 gives start 31 after end 25, which selects no rows.
            Assert.Equal(new[] { 31, 25 }, new[] { start, end });
            Assert.Empty(mids(DbHelper.GetPageSql("Mid", "w_Model_Info", "1=1", "Mid asc", start, end)));

            // This overload takes the sort column and its direction as separate arguments.
            Assert.Equal(Enumerable.Range(1, 10), mids(DbHelper.GetPageSql("*", "w_Model_Info", "1=1", "Mid", 1, 10, "asc")));
            Assert.Equal(Enumerable.Range(11, 10), mids(DbHelper.GetPageSql("*", "w_Model_Info", "1=1", "Mid", 11, 20, "asc")));
            Assert.Equal(Enumerable.Range(6, 10).Reverse(), mids(DbHelper.GetPageSql("*", "w_Model_Info", "1=1", "Mid", 11, 20, "desc")));
        }
    }
}
