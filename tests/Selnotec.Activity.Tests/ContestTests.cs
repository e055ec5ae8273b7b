/*
 * Drives the contest as the pages do, through DAL and BabyShow: sign-up and lookup of entries, one
 * vote per visitor and contestant even under concurrent calls, the ranking and newest lists with
 * paging and the group filter, and the review that approves entries and merges an activity-2
 * update into the same user's activity-1 entry. Ids pulls the numbers out of rendered list HTML,
 * so a test can compare the order of the entries.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Selnotec.Activity.Tests
{
    /// <summary>Sign-up, voting, the lists and the review, as the contest pages call them.</summary>
    public class ContestTests
    {
        static int[] Ids(string html, string prefix)
        {
            // Matches attributes such as id="t_12" and returns 12, in the order they appear; the
            // tests pass t_ for the ranking lists and n_ for the newest lists.
            return Regex.Matches(html, "id=\"" + prefix + "(\\d+)\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void SignUpAddsAnEntryThatExistsAndReadsBack()
        {
            Db.Fresh();
            int first = Db.SignUp(1, "Anna");
            int mid = DAL.w_Model_Info.Add(new Model.w_Model_Info
            {
                UserId = 2, Name = "Lily", BirthDay = new DateTime(2025, 3, 20), Weight = 9, Source = 3, Group = 2, State = 0, VoteNum = 0, ActiveId = 1,
            });
            // Mids are expected to be consecutive, so the second sign-up gets first + 1.
            Assert.Equal(first + 1, mid);
            Assert.True(DAL.w_Model_Info.Exists(2, 1));
            // Exists(user, activity) is true for user 2 in activity 1 only.
            Assert.False(DAL.w_Model_Info.Exists(2, 2));
            // Group is bracketed because GROUP is a reserved word in SQL.
            Assert.True(DAL.w_Model_Info.Exists("Name='Lily' and [Group]=2"));
            Assert.False(DAL.w_Model_Info.Exists("Name='Nobody'"));
            var model = DAL.w_Model_Info.GetModel(2, 1);
            Assert.Equal(mid, model.Mid);
            Assert.Equal("Lily", model.Name);
            Assert.Equal(new DateTime(2025, 3, 20), model.BirthDay);
            // Weight 9 is expected back as the decimal 9m.
            Assert.Equal(9m, model.Weight);
            Assert.Equal(2, model.Group);
        }

        [Fact]
        public void AVisitorVotesOnceForAContestant()
        {
            Db.Fresh();
            int mid = Db.SignUp(1, "Anna");
            Assert.True(DAL.w_Model_Vote.DoVote(7, 1, mid) > 0);
            Assert.Equal(-1, DAL.w_Model_Vote.DoVote(7, 1, mid));
            Assert.Equal(1, DAL.w_Model_Vote.GetVoteNum(mid));
            Assert.True(DAL.w_Model_Vote.DoVote(8, 1, mid) > 0);
            Assert.Equal(2, DAL.w_Model_Vote.GetVoteNum(mid));
            // A null contestant is refused with -1, like a repeat vote.
            Assert.Equal(-1, DAL.w_Model_Vote.DoVote(9, 1, null));

            // Two pages voting at once for the same visitor and baby store one vote.
            int other = Db.SignUp(2, "Ben");
            // The barrier releases all eight tasks together so that their DoVote calls overlap; a
            // call that throws counts as -1, and exactly one call may succeed.
            var start = new System.Threading.Barrier(8);
            var votes = Enumerable.Range(0, 8).Select(i => System.Threading.Tasks.Task.Run(() =>
            {
                start.SignalAndWait();
                try { return DAL.w_Model_Vote.DoVote(5, 1, other); } catch (Exception) { return -1; }
            })).ToArray();
            // Reading Result waits for each task to finish.
            Assert.Single(votes, v => v.Result > 0);
            Assert.Equal(1, DAL.w_Model_Vote.GetVoteNum(other));
        }

        [Fact]
        public void RankingAndNewestListsArePagedAndFilteredByGroup()
        {
            Db.Fresh();
            int a = Db.SignUp(1, "A", group: 1, votes: 5);
            int b = Db.SignUp(2, "B", group: 1, votes: 9);
            int c = Db.SignUp(3, "C", group: 2, votes: 7);
            int d = Db.SignUp(4, "<D&>", group: 1, state: 0, votes: 20);

            // Votes are d 20, b 9, c 7 and a 5, and group 0 ranks every entry, so the top two are
            // d and b and the second page of two holds c and a.
            Assert.Equal(new[] { d, b }, Ids(BabyShow.GetTopBabyList(2, 0), "t_"));
            Assert.Equal(new[] { c, a }, Ids(BabyShow.GetTopBabyPageList(2, 2, 0), "t_"));
            // Group 1 gives b and a: c is in group 2, and the unapproved d drops out once a group
            // is named.
            Assert.Equal(new[] { b, a }, Ids(BabyShow.GetTopBabyList(10, 1), "t_"));
            Assert.StartsWith("<li class=\"li-01\">", BabyShow.GetTopBabyList(10, 1));

            // Newest means latest sign-up first, so the order is d, c, then b, a on page two.
            Assert.Equal(new[] { d, c }, Ids(BabyShow.GetNewBabyList(2, 0), "n_"));
            Assert.Equal(new[] { b, a }, Ids(BabyShow.GetNewBabyPageList(2, 2, 0), "n_"));
            Assert.Equal(new[] { c }, Ids(BabyShow.GetNewBabyList(10, 2), "n_"));
            string html = BabyShow.GetNewBabyList(10, 0);
            // The name is expected HTML-encoded, never raw.
            Assert.Contains("&lt;D&amp;&gt;", html);
            Assert.DoesNotContain("<D&>", html);
        }

        [Fact]
        public void ReviewApprovesAndMergesAnActivityTwoEntryIntoTheSameUsersEntry()
        {
            Db.Fresh();
            int first = Db.SignUp(1, "A", state: 0);
            int second = Db.SignUp(2, "B", state: 0);
            DAL.w_Model_Info.UpdateState(first + "," + second, "2");
            Assert.Equal(2, DAL.w_Model_Info.GetModel(first).State);
            Assert.Equal(2, DAL.w_Model_Info.GetModel(second).State);

            int old = DAL.w_Model_Info.Add(new Model.w_Model_Info { UserId = 5, Name = "Kid", GName = "Old", PhotoNum = 2, State = 2, ActiveId = 1 });
            int update = DAL.w_Model_Info.Add(new Model.w_Model_Info { UserId = 5, Name = "Kid", GName = "New", Mobile = "123", PhotoNum = 1, State = 0, ActiveId = 2 });
            Db.Photo(5, 1, "old1.jpg");
            Db.Photo(5, 2, "old2.jpg");
            Db.Photo(5, 1, "new1.jpg", activeId: 2);

            // The activity-2 entry is reviewed with the arguments 2 and 0, and "ok" is expected
            // back.
            Assert.Equal("ok", DAL.w_Model_Info.TongBuBabyInfo(update, 2, 0));

            Assert.Null(DAL.w_Model_Info.GetModel((int?)update));
            var merged = DAL.w_Model_Info.GetModel(5, 1);
            // The merged entry keeps the old Mid but takes GName, Mobile and PhotoNum from the
            // update.
            Assert.Equal(old, merged.Mid);
            Assert.Equal("New", merged.GName);
            Assert.Equal("123", merged.Mobile);
            Assert.Equal(1, merged.PhotoNum);
            // The new type-1 photo replaces old1.jpg, old2.jpg stays because no type-2 update
            // came, and no activity-2 photos remain.
            Assert.Equal(new[] { "new1.jpg", "old2.jpg" }, DAL.w_Model_Photo.GetList(5, 1).Select(p => p.Photo).ToArray());
            Assert.Empty(DAL.w_Model_Photo.GetList(5, 2));
        }
    }
}
