/*
 * Each test builds a small input, such as a row count, a model object, a form collection or a
 * birthday, and asserts the exact text or values that the Utility and Data helpers produce from
 * it. The pagination test reads Pagination output through Links, which reduces the HTML to short
 * tokens. The mapping test writes a row through DAL.w_Model_Info and reads it back, so it depends
 * on the database state that Db.Fresh sets up. The age test measures from today's date, so its
 * expected strings are built from the current day.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Selnotec.Activity.Data;
using Selnotec.Activity.Utility;
using Xunit;

namespace Selnotec.Activity.Tests
{
    /// <summary>Page links, form fields, object mapping, the ordered table and the text helpers of BabyShow.</summary>
    public class UtilityTests
    {
        /// <summary>
        /// Turns each li item into a token so the page bar can be compared as one line. A link to
        /// "?p=N" with text T becomes "T&gt;N". The current page, held in the margin-styled label,
        /// becomes "[N]". A disabled item, held in a span, becomes "(text)".
        /// </summary>
        static string Links(Pagination p)
        {
            return string.Join(" ", Regex.Matches(p.ToString(), "<li[^>]*>(.*?)</li>").Cast<Match>().Select(m => Regex.Replace(m.Groups[1].Value, "<a href=\"\\?p=(\\d+)\"[^>]*>([^<]*)</a>", "$2>$1")
                .Replace("<label style=\"margin:3px;\">", "[").Replace("</label>", "]").Replace("<span>", "(").Replace("</span>", ")")));
        }

        [Fact]
        public void PaginationLinksThePagesAroundTheCurrentOne()
        {
            // With 45 rows and 10 per page there are 5 pages, and an unset PageNum renders as page
            // 1, so the previous item is a disabled span and next points to 2.
            var p = new Pagination { PageSize = 10, RowCount = 45, PageUrl = "?p={0}", CssClass = "pages" };
            Assert.StartsWith("<ul class=\"pages\">", p.ToString());
            Assert.Equal("(上一页) [1] 2>2 3>3 4>4 5>5 下一页>2", Links(p));
            p.PageNum = 3;
            Assert.Equal("上一页>2 1>1 2>2 [3] 4>4 5>5 下一页>4", Links(p));
            p.PageNum = 5;
            Assert.Equal("上一页>4 1>1 2>2 3>3 4>4 [5] (下一页)", Links(p));
            // Page 9 is past the last page, so rendering falls back to page 1, and the next
            // assertion shows that PageNum itself now reads 1.
            p.PageNum = 9;
            Assert.Equal("(上一页) [1] 2>2 3>3 4>4 5>5 下一页>2", Links(p));
            Assert.Equal(1, p.PageNum);

            // There are 300 rows, so 30 pages. On page 10 the window runs from 8 to 17, two pages
            // before the current one and seven after, and "1..." and "...30" link to the two ends.
            p = new Pagination { PageSize = 10, RowCount = 300, PageNum = 10, PageUrl = "?p={0}" };
            Assert.Equal("上一页>9 1...>1 8>8 9>9 [10] 11>11 12>12 13>13 14>14 15>15 16>16 17>17 ...30>30 下一页>11", Links(p));
            // One page of rows gives an empty string and no list at all.
            Assert.Equal("", new Pagination { PageSize = 10, RowCount = 10 }.ToString());
        }

        [Fact]
        public void FormFieldsEncodeValuesAndReadThemFromAnObject()
        {
            // The name and the send word hold characters that must be HTML-encoded in the
            // attribute and textarea output below.
            var baby = new Model.w_Model_Info { Name = "Tom & \"Jerry\"", Source = 3, SendWord = "<hi>" };
            Assert.Equal("<input type=\"text\" id=\"n\" name=\"m\" class=\"c\" value=\"a&lt;b\" />", Html.InputText("n", "m", "c", "a<b"));
            Assert.Equal("<input type=\"text\" id=\"Name\" name=\"Name\" value=\"Tom &amp; &quot;Jerry&quot;\" />", Html.InputText(baby, "Name"));
            // Email is unset on the object, so the value attribute is left out entirely, while the
            // class is still written.
            Assert.Equal("<input type=\"text\" id=\"Email\" name=\"Email\" class=\"w\" />", Html.InputText(baby, "Email", "w"));

            // One radio button is made for each BBSource entry, and only the one whose key matches
            // the object's Source, 3 here, gets checked="checked". The overload that takes no
            // object checks none.
            string radios = Html.InputRadio(baby, "Source", BabyShow.BBSource);
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Regex.Matches(radios, "value=\"(\\d)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
            Assert.Contains("<input type=\"radio\" id=\"Source\" name=\"Source\" checked=\"checked\" value=\"3\" />　EDM　", radios);
            Assert.Single(Regex.Matches(radios, "checked="));
            Assert.DoesNotContain("checked", Html.InputRadio("s", "c", BabyShow.BBSource));

            // Without a class the tag keeps a space before ">", and the content is encoded.
            Assert.Equal("<textarea id=\"SendWord\" name=\"SendWord\" >&lt;hi&gt;</textarea>", Html.TextArea(baby, "SendWord"));
            Assert.Equal("<textarea id=\"t\" name=\"t\" class=\"c\" ></textarea>", Html.TextArea("t", "c"));
        }

        [Fact]
        public void ObjectsAreFilledFromRowsAndFormValues()
        {
            Db.Fresh();
            // Mid is the id returned by Add. The row is read back with select *, and Single
            // confirms that it is the only row.
            int mid = DAL.w_Model_Info.Add(new Model.w_Model_Info { UserId = 4, Name = "Kid", BirthDay = new DateTime(2024, 5, 6), Weight = 12, ActiveId = 1 });
            DataTable dt = DbHelper.GetDatatable("select * from w_Model_Info");
            var fromRow = dt.Rows[0].ToInstance<Model.w_Model_Info>();
            // Weight comes back as decimal 12m, and the unset Sex and GName columns map to null.
            Assert.Equal(new object[] { mid, "Kid", new DateTime(2024, 5, 6), 12m, null, null },
                new object[] { fromRow.Mid, fromRow.Name, fromRow.BirthDay, fromRow.Weight, fromRow.Sex, fromRow.GName });
            Assert.Equal("Kid", dt.GetListFromDatatable<Model.w_Model_Info>().Single().Name);

            // Sex "2" and the date string are parsed into typed properties. "tall" cannot be
            // parsed, so Height stays null, and the empty Email also maps to null. Mid is absent
            // from the form, so it keeps 0.
            var form = new NameValueCollection { { "Name", "Ann" }, { "Sex", "2" }, { "BirthDay", "2023-01-02" }, { "Height", "tall" }, { "Email", "" } };
            var fromForm = form.ToInstance<Model.w_Model_Info>();
            Assert.Equal(new object[] { 0, "Ann", 2, new DateTime(2023, 1, 2), null, null },
                new object[] { fromForm.Mid, fromForm.Name, fromForm.Sex, fromForm.BirthDay, fromForm.Height, fromForm.Email });

            Assert.Equal("Ann", fromForm.GetValue("Name"));
            Assert.Null(fromForm.GetValue("Missing"));
            var photo = new Model.w_Model_Photo { PID = 3, Photo = "a.jpg", Addtime = new DateTime(2024, 1, 1) };
            // The text starts with a type label and the full type name, followed by Name=value
            // pairs in property order, each joined with the given separator. Without a separator,
            // a newline is used.
            Assert.StartsWith("类型：Selnotec.Activity.Model.w_Model_Photo|PID=3|Userid=0|Photo=a.jpg|PhotoType=0|Addtime=", ExtendObject.ToString(photo, "|"));
            Assert.Equal(ExtendObject.ToString(photo, Environment.NewLine), ExtendObject.ToString(photo));
        }

        [Fact]
        public void NoSortHashTableKeepsInsertionOrder()
        {
            var table = new NoSortHashTable();
            // Keys come back in the order they were added, not in hash order. Removing a missing
            // key ("zz") is allowed.
            foreach (string key in new[] { "c", "a", "b", "d" }) table.Add(key, key.ToUpper());
            table.Remove("a");
            table.Remove("zz");
            Assert.Equal(new object[] { "c", "b", "d" }, table.Keys.Cast<object>().ToArray());
            Assert.Equal("B", table["b"]);
            table.Clear();
            table.Add("e", 1);
            // Setting a new key through the indexer appends it. Setting an existing key changes
            // its value but keeps its place.
            table["f"] = 2;
            table["e"] = 3;
            Assert.Equal(new object[] { "e", "f" }, table.Keys.Cast<object>().ToArray());
        }

        [Fact]
        public void SourceLabelsAndAgeText()
        {
            Assert.Equal(new object[] { "1", "2", "3", "4", "5", "6" }, BabyShow.BBSource.Keys.Cast<object>().ToArray());
            Assert.Equal("线下赛区", BabyShow.GetSource("4"));
            Assert.Equal("其他", BabyShow.GetSource("6"));

            // The first of the current month is Day - 1 days before today, so on the 15th it is 14
            // days. That day count reappears in every expected string below.
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            int days = DateTime.Today.Day - 1;
            Func<DateTime?, string> age = b => BabyShow.GetAgeStr(new Model.w_Model_Info { BirthDay = b });
            Assert.Equal(days + "天", age(first));
            // Ages under a year show months and days.
            Assert.Equal("3个月" + days + "天", age(first.AddMonths(-3)));
            // Whole years with no months left show only the years.
            Assert.Equal("2周岁", age(DateTime.Today.AddYears(-2)));
            // Fourteen months back from the first of the month gives one year and two months, and
            // the days are dropped once years are shown.
            Assert.Equal("1周岁2个月", age(first.AddMonths(-14)));
            // A missing birthday or a future birthday both give an empty string.
            Assert.Equal("", age(null));
            Assert.Equal("", age(DateTime.Today.AddYears(1)));
        }
    }
}
