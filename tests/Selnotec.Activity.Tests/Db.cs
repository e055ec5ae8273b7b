/*
 * Rebuilds the test database and adds rows the way the pages add them. Fresh deletes the file
 * named by the Data Source of ActivityDb and runs Schema.sql from the output folder as one batch,
 * and SignUp and Photo add through the DAL with defaults of group 1, approved state 2, no votes
 * and activity 1.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using Selnotec.Activity.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selnotec.Activity.Tests
{
    /// <summary>A fresh database from the schema, and sign-ups made as the sign-up page makes them.</summary>
    static class Db
    {
        public static void Fresh()
        {
            var cs = new DbConnectionStringBuilder { ConnectionString = ConfigurationManager.ConnectionStrings["ActivityDb"].ConnectionString };
            File.Delete((string)cs["Data Source"]);
            DbHelper.SqlUpdate(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")), null);
        }

        public static int SignUp(int userId, string name, int group = 1, int state = 2, int votes = 0, int activeId = 1)
        {
            return DAL.w_Model_Info.Add(new Model.w_Model_Info
            {
                UserId = userId, Name = name, Group = group, State = state, VoteNum = votes, ActiveId = activeId, PhotoNum = 0,
            });
        }

        public static void Photo(int userId, int type, string file, int activeId = 1)
        {
            DAL.w_Model_Photo.Add(new Model.w_Model_Photo { Userid = userId, PhotoType = type, Photo = file, Addtime = DateTime.Now, ActiveId = activeId });
        }
    }
}
