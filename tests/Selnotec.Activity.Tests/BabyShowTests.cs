/*
 * Checks BabyShow's exact-name search and its HTML, the approved count per group and the picture
 * lookup, with each test rebuilding the database first.
 */
using System.Linq;
using Xunit;

namespace Selnotec.Activity.Tests
{
    /// <summary>Search, counts and pictures of BabyShow, on the database.</summary>
    public class BabyShowTests
    {
        [Fact]
        public void SearchFindsTheExactNameAndTheGroupFilterWantsApproval()
        {
            Db.Fresh();
            int quoted = Db.SignUp(1, "O'Neil", group: 1);
            int waiting = Db.SignUp(2, "Mia", group: 1, state: 0);
            Db.SignUp(3, "Mia Rose", group: 1);
            Db.SignUp(4, "Mia", activeId: 2);

            Assert.Equal(new[] { quoted }, BabyShow.QueryBabyList(1, "O'Neil").Select(m => m.Mid).ToArray());
            // Group 0 finds the unapproved Mia of activity 1 but not Mia Rose or the activity-2
            // Mia, while group 1 misses her, as she is not approved.
            Assert.Equal(new[] { waiting }, BabyShow.QueryBabyList(0, "Mia").Select(m => m.Mid).ToArray());
            Assert.Empty(BabyShow.QueryBabyList(1, "Mia"));
            // A null name is expected to give an empty list rather than an error.
            Assert.Empty(BabyShow.QueryBabyList(0, null));
            string html = BabyShow.QueryBabyListHtml(0, "O'Neil");
            // The quote is expected encoded as &#39;, and each item is expected to link by its
            // mid.
            Assert.Contains("O&#39;Neil", html);
            Assert.Contains("mid=" + quoted + "\"", html);
            Assert.Equal("<ul></ul>", BabyShow.QueryBabyListHtml(2, "Mia"));
        }

        [Fact]
        public void GroupCountCountsApprovedEntriesOfTheContest()
        {
            Db.Fresh();
            Db.SignUp(1, "A", group: 1);
            Db.SignUp(2, "B", group: 1);
            Db.SignUp(3, "C", group: 1, state: 0);
            Db.SignUp(4, "D", group: 2);
            Db.SignUp(5, "E", group: 1, activeId: 2);
            // Group 1 counts only A and B, because C is unapproved and E belongs to activity 2.
            Assert.Equal(2, BabyShow.GetBabyCountByGroupId(1));
            Assert.Equal(1, BabyShow.GetBabyCountByGroupId(2));
            Assert.Equal(0, BabyShow.GetBabyCountByGroupId(3));
        }

        [Fact]
        public void PictureIsTheLowestPhotoTypeOrThePlaceholder()
        {
            Db.Fresh();
            Db.Photo(5, 3, "c.jpg");
            Db.Photo(5, 2, "b.jpg");
            Db.Photo(5, 1, "a.jpg", activeId: 2);
            Db.Photo(6, 1, "z.jpg", activeId: 2);
            // User 5's activity-1 photos have types 3 and 2, so b.jpg is chosen; user 6 has only
            // an activity-2 photo and gets the placeholder.
            Assert.Equal("http://img.example.test/MySelnotec/BabyShow/b.jpg", BabyShow.GetBabyPic(5));
            Assert.Equal("http://images.shop.example/zhuanti/baby_20100429/392x265.jpg", BabyShow.GetBabyPic(6));
        }
    }
}
