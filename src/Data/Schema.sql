-- Tables of the contest, in T-SQL for SQL Server. A program makes its database by passing this
-- text to DbHelper.SqlUpdate(sql, null).
CREATE TABLE w_Model_Info (
    Mid int IDENTITY(1,1) PRIMARY KEY,
    UserId int NOT NULL,
    Name varchar(50),
    Sex int,
    BirthDay datetime,
    GName varchar(50),
    Mobile varchar(20),
    Email varchar(50),
    Address varchar(100),
    Source int,
    OtherSource varchar(50),
    Height int,
    Weight int,
    Hobby varchar(200),
    Declaration varchar(200),
    SendWord varchar(200),
    PhotoNum int,
    VoteNum int,
    State int,
    [Group] int,
    ActiveId int NOT NULL
)
CREATE TABLE w_Model_Photo (
    PID int IDENTITY(1,1) PRIMARY KEY,
    Userid int NOT NULL,
    Photo varchar(100),
    PhotoType int NOT NULL,
    Addtime datetime,
    ActiveId int NOT NULL
)
CREATE TABLE w_Model_Msg (
    Mid int IDENTITY(1,1) PRIMARY KEY,
    UserId int NOT NULL,
    ActorId int NOT NULL,
    Addtime datetime NOT NULL,
    ActiveId int NOT NULL,
    Msg varchar(200) NOT NULL,
    State int NOT NULL
)
CREATE TABLE w_Model_Vote (
    VID int IDENTITY(1,1) PRIMARY KEY,
    UserId int NOT NULL,
    ActorId int NOT NULL,
    Addtime datetime NOT NULL,
    ActiveId int NOT NULL,
    UNIQUE (UserId, ActiveId, ActorId)
)
