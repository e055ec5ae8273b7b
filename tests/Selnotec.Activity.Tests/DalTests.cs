/*
 * Exercises the DAL classes and DbHelper directly: an edit touches only its own entry, each
 * GetModel form finds rows or returns null or an empty model, a photo is refused when its user,
 * type and activity repeat, comments are approved and then paged, the voted check needs a
 * contestant, and DbHelper runs SQL on both connection kinds and lets SQL errors through as
 * exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Selnotec.Activity.Data;
using Xunit;

namespace Selnotec.Activity.Tests
{
    /// <summary>The DAL's reads and writes, run through the stand-in as the pages call them.</summary>
    public class DalTests
    {
        [Fact]
        public void EditsChangeOnlyTheirEntry()
        {
            Db.Fresh();
            int one = Db.SignUp(3, "Kid", state: 0);
            // Same user and name in activity 2, so the test can show that the edits reach only the
            // activity-1 entry.
            int two = Db.SignUp(3, "Kid", state: 0, activeId: 2);

            var model = DAL.w_Model_Info.GetModel(3, 1);
            model.Name = "Renamed";
            model.GName = "Mum";
            Assert.True(DAL.w_Model_Info.Update(model));
            DAL.w_Model_Info.UpdateVoteNum(one, 42);
            DAL.w_Model_Info.UpdateGroup(one, 3);
            // The assertion below expects this call to leave PhotoNum at 2 for user 3 in activity
            // 1, while State keeps its signed-up 0.
            DAL.w_Model_Info.UpdateState(3, 1, 2);
            var edited = DAL.w_Model_Info.GetModel(one);
            Assert.Equal(new object[] { "Renamed", "Mum", 42, 3, 2 }, new object[] { edited.Name, edited.GName, edited.VoteNum, edited.Group, edited.PhotoNum });
            var other = DAL.w_Model_Info.GetModel(two);
            // The untouched entry reads back its signed-up values, with GName as an empty string,
            // not null.
            Assert.Equal(new object[] { "Kid", "", 0, 1, 0 }, new object[] { other.Name, other.GName, other.VoteNum, other.Group, other.PhotoNum });

            Assert.Equal("ok", DAL.w_Model_Info.UpdateStateAndImg(one));
            edited = DAL.w_Model_Info.GetModel(one);
            Assert.Equal(2, edited.State);
            // UpdateStateAndImg is expected to approve the entry and raise PhotoNum from 2 to 4.
            Assert.Equal(4, edited.PhotoNum);
        }

        [Fact]
        public void EntriesAreReadByEachFormAndMissingOnesGiveNull()
        {
            Db.Fresh();
            int a = Db.SignUp(1, "A", votes: 3);
            int b = Db.SignUp(2, "B", votes: 8);
            int c = Db.SignUp(3, "A", votes: 5);

            // Two rows are named A, and the where-clause form is expected to give the later one,
            // c.
            Assert.Equal(c, DAL.w_Model_Info.GetModel("Name='A'").Mid);
            // The int? overload returns null for null or for a missing Mid, while the int overload
            // returns an empty model with Mid 0.
            Assert.Equal(b, DAL.w_Model_Info.GetModel((int?)b).UserId);
            Assert.Equal(a, DAL.w_Model_Info.GetModel(a).Mid);
            Assert.Null(DAL.w_Model_Info.GetModel("Name='Z'"));
            Assert.Null(DAL.w_Model_Info.GetModel((int?)null));
            Assert.Null(DAL.w_Model_Info.GetModel((int?)99));
            Assert.Null(DAL.w_Model_Info.GetModel(9, 1));
            var empty = DAL.w_Model_Info.GetModel(99);
            Assert.Equal(0, empty.Mid);
            Assert.Null(empty.Name);

            // A count of 2 ordered by votes gives b (8) and c (5).
            DataTable top = DAL.w_Model_Info.GetList(2, "", "VoteNum desc");
            Assert.Equal(new[] { b, c }, top.Rows.Cast<DataRow>().Select(r => (int)r["Mid"]).ToArray());
            // A count of 0 is expected to return every match, here both rows named A.
            Assert.Equal(new[] { c, a }, DAL.w_Model_Info.GetListModel(0, "Name='A'", "Mid desc").Select(m => m.Mid).ToArray());
            Assert.Equal(new[] { a, c }, DAL.w_Model_Info.GetListModel("select * from w_Model_Info where VoteNum<8 order by Mid").Select(m => m.Mid).ToArray());
        }

        [Fact]
        public void APhotoIsAddedOncePerUserTypeAndActivity()
        {
            Db.Fresh();
            Db.Photo(9, 1, "other.jpg");
            int pid = DAL.w_Model_Photo.Add(new Model.w_Model_Photo { Userid = 4, PhotoType = 2, Photo = "b.jpg", Addtime = DateTime.Now, ActiveId = 1 });
            // The photo gets PID 2, because other.jpg took 1.
            Assert.Equal(2, pid);
            // A second photo for user 4, type 2 and activity 1 is refused with -1, even with a
            // different file.
            Assert.Equal(-1, DAL.w_Model_Photo.Add(new Model.w_Model_Photo { Userid = 4, PhotoType = 2, Photo = "c.jpg", Addtime = DateTime.Now, ActiveId = 1 }));
            Db.Photo(4, 1, "a.jpg");
            Db.Photo(4, 1, "x.jpg", activeId: 2);

            var photos = DAL.w_Model_Photo.GetList(4, 1);
            // a.jpg was added later but has type 1, so it comes before b.jpg; x.jpg belongs to
            // activity 2 and is left out.
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, photos.Select(p => p.Photo).ToArray());
            Assert.Equal(pid, photos[1].PID);
            Assert.Equal(DateTime.Today, photos[1].Addtime.Date);
            Assert.Equal(new[] { "x.jpg" }, DAL.w_Model_Photo.GetList("select * from w_Model_Photo where ActiveId=2").Select(p => p.Photo).ToArray());
        }

        [Fact]
        public void CommentsAreListedWhenApprovedNewestFirst()
        {
            Db.Fresh();
            // Five comments: comments 1 to 3 are for actor 7 and comments 4 and 5 for actor 8, all
            // unapproved.
            int[] mids = Enumerable.Range(1, 5).Select(i => DAL.w_Model_Msg.AddMsg(new Model.w_Model_Msg
            {
                UserId = 20 + i, ActorId = i <= 3 ? 7 : 8, ActiveId = 1, Addtime = DateTime.Now, Msg = "hello " + i, State = 0,
            })).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, mids);
            // Unapproved comments are never listed.
            Assert.Empty(DAL.w_Model_Msg.GetMsgList(1, 10, 1, 7, "Mid desc"));

            // The test expects the x and the empty piece to be passed over and " 3" to count,
            // which approves 1, 2, 3 and 5 and leaves 4.
            DAL.w_Model_Msg.UpdateState("1,x,2, 3,,5", "2");
            // Actor 7 has approved comments 1, 2 and 3, and an empty order gives newest first, so
            // page one of two holds 3 and 2 and page two holds 1.
            Assert.Equal(new[] { 3, 2 }, DAL.w_Model_Msg.GetMsgList(1, 2, 1, 7, "").Select(m => m.MId).ToArray());
            Assert.Equal(new[] { 1 }, DAL.w_Model_Msg.GetMsgList(2, 2, 1, 7, "").Select(m => m.MId).ToArray());
            // Actor 0 lists every actor's approved comments.
            Assert.Equal(new[] { 5, 3, 2, 1 }, DAL.w_Model_Msg.GetMsgList(1, 10, 1, 0, "").Select(m => m.MId).ToArray());
            var msg = DAL.w_Model_Msg.GetMsgList(1, 1, 1, 8, "").Single();
            Assert.Equal(new object[] { 25, 8, "hello 5", 2 }, new object[] { msg.UserId, msg.ActorId, msg.Msg, msg.State });
            Assert.Equal(3, DAL.w_Model_Msg.GetMsgCount(1, 7));
            Assert.Equal(4, DAL.w_Model_Msg.GetMsgCount(1, 0));
            Assert.Equal(0, DAL.w_Model_Msg.GetMsgCount(2, 0));
        }

        [Fact]
        public void CheckUserIsVotedNeedsAContestant()
        {
            Db.Fresh();
            int mid = Db.SignUp(1, "A");
            Assert.Null(DAL.w_Model_Vote.CheckUserIsVoted(7, 1, null));
            // A contestant of null or 0 gives null rather than false.
            Assert.Null(DAL.w_Model_Vote.CheckUserIsVoted(7, 1, 0));
            Assert.False(DAL.w_Model_Vote.CheckUserIsVoted(7, 1, mid));
            DAL.w_Model_Vote.DoVote(7, 1, mid);
            Assert.True(DAL.w_Model_Vote.CheckUserIsVoted(7, 1, mid));
            Assert.False(DAL.w_Model_Vote.CheckUserIsVoted(7, 2, mid));
        }

        [Fact]
        public void DbHelperRunsSqlAndPassesErrorsOn()
        {
            Db.Fresh();
            Assert.True(DbHelper.SqlUpdate("insert into w_Model_Vote(UserId,ActorId,Addtime,ActiveId) values(@U,3,@T,1)",
                new[] { new SqlParameter("@U", 11), new SqlParameter("@T", DateTime.Now) }));
            // A write through the ReadOnly kind is expected to succeed.
            Assert.True(DbHelper.ExecuteNonQuery(DBType.ReadOnly, CommandType.Text, "update w_Model_Vote set ActorId=4", null));
            Assert.True(DbHelper.Exists("select count(*) from w_Model_Vote where ActorId=@A", new[] { new SqlParameter("@A", 4) }));
            // After the update every row has ActorId 4, so a count for 3 is 0 and Exists is false.
            Assert.False(DbHelper.Exists(DBType.CanWrite, "select count(*) from w_Model_Vote where ActorId=3", null));
            Assert.Equal(11, DbHelper.GetSingle(DBType.CanWrite, CommandType.Text, "select UserId from w_Model_Vote", null));
            // No row gives null, not zero.
            Assert.Null(DbHelper.GetSingle(DBType.ReadOnly, CommandType.Text, "select UserId from w_Model_Vote where 1=0", null));
            Assert.Equal(1, DbHelper.ExecuteScalar("select count(*) from w_Model_Vote"));
            DataTable dt = DbHelper.GetDatatable("select VID, Addtime from w_Model_Vote");
            Assert.IsType<DateTime>(dt.Rows[0]["Addtime"]);
            // SQL errors are expected to reach the caller as exceptions, both on reads and on
            // writes.
            Assert.ThrowsAny<Exception>(() => DbHelper.GetDatatable("select nothing from w_Model_Nowhere"));
            Assert.ThrowsAny<Exception>(() => DbHelper.SqlUpdate("update w_Model_Nowhere set x=1", null));
        }
    }
}
