// Example: does the host's part (settings, a fresh database) and calls the library as a page would.
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using Selnotec.Activity;
using Selnotec.Activity.Data;
using DAL = Selnotec.Activity.DAL;
using Model = Selnotec.Activity.Model;

class Program
{
    static void Main()
    {
        var cs = new DbConnectionStringBuilder { ConnectionString = ConfigurationManager.ConnectionStrings["ActivityDb"].ConnectionString };
        // Deletes the file named by the connection string's Data Source so the schema script below
        // builds its tables in an empty database; File.Delete does nothing when the file is not
        // there.
        File.Delete((string)cs["Data Source"]);
        // Runs Schema.sql from the program's output folder as one batch, with no parameters.
        DbHelper.SqlUpdate(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")), null);

        int[] mids =
        {
            DAL.w_Model_Info.Add(new Model.w_Model_Info { UserId = 101, Name = "Lily", BirthDay = new DateTime(2025, 3, 20), Group = 1, VoteNum = 0, ActiveId = 1 }),
            DAL.w_Model_Info.Add(new Model.w_Model_Info { UserId = 102, Name = "Tom & Jerry", BirthDay = new DateTime(2023, 8, 1), Group = 1, VoteNum = 0, ActiveId = 1 }),
            DAL.w_Model_Info.Add(new Model.w_Model_Info { UserId = 103, Name = "Mia", Group = 2, VoteNum = 0, ActiveId = 1 }),
        };
        // Approves all three entries at once by passing their Mids as one comma-separated list
        // with state "2", so that they show in the ranking, newest list and group counts below.
        DAL.w_Model_Info.UpdateState(string.Join(",", mids), "2");
        DAL.w_Model_Photo.Add(new Model.w_Model_Photo { Userid = 101, Photo = "lily.jpg", PhotoType = 1, Addtime = DateTime.Now, ActiveId = 1 });

        Console.WriteLine("visitor 7 votes for " + mids[1] + ": " + DAL.w_Model_Vote.DoVote(7, 1, mids[1]));
        // A second vote by the same visitor for the same contestant is refused, and the tests
        // expect -1 here.
        Console.WriteLine("visitor 7 votes for " + mids[1] + " again: " + DAL.w_Model_Vote.DoVote(7, 1, mids[1]));
        Console.WriteLine("visitor 8 votes for " + mids[1] + ": " + DAL.w_Model_Vote.DoVote(8, 1, mids[1]));
        Console.WriteLine("visitor 8 votes for " + mids[2] + ": " + DAL.w_Model_Vote.DoVote(8, 1, mids[2]));

        // Asks for 10 entries, and group 0 stands for every group.
        Console.WriteLine("Ranking: " + BabyShow.GetTopBabyList(10, 0));
        Console.WriteLine("Newest: " + BabyShow.GetNewBabyList(10, 0));
        foreach (int group in new[] { 1, 2 })
            Console.WriteLine("Group " + group + ": " + BabyShow.GetBabyCountByGroupId(group) + " approved");
    }
}
