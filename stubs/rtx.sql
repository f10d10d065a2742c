-- Stand-in for RTX's organisation database: the tables and columns the project reads, and a few rows.
CREATE TABLE RTX_Dept (DeptID INTEGER PRIMARY KEY, DeptName TEXT, PDeptID INTEGER, SortID INTEGER, Version INTEGER);
CREATE TABLE RTX_DeptUser (DeptID INTEGER, UserID INTEGER);
CREATE TABLE Sys_User (ID INTEGER PRIMARY KEY, UserName TEXT, Name TEXT, Gender INTEGER, UserVersion INTEGER,
    AuthType INTEGER, Email TEXT, Phone TEXT, Mobile TEXT, Pwd TEXT);
CREATE TABLE RTX_UserDetail (ID INTEGER PRIMARY KEY, Address TEXT, Birthday TEXT, BloodType TEXT, Fax TEXT,
    College TEXT, Position TEXT);
CREATE TABLE APP_ORG_File (ID INTEGER PRIMARY KEY, Version INTEGER);

INSERT INTO APP_ORG_File VALUES (0, 7);
INSERT INTO RTX_Dept VALUES (1, '总部', 0, 1, 3), (2, '研发部', 1, 2, 5), (3, '市场部', 1, 1, 2);
INSERT INTO Sys_User VALUES
    (1, 'alice', '王丽', 0, 2, 0, 'alice@example.com', '010-1111', '13900000001', 'a123'),
    (2, 'bob', '李博', 1, 1, 0, 'bob@example.com', '010-2222', '13900000002', 'b123'),
    (3, 'carol', '陈卡', 0, 4, 1, 'carol@example.com', '010-3333', '13900000003', 'c-rtx'),
    (4, 'dave', '大卫', 1, 1, 0, '', '', '', 'd123');
INSERT INTO RTX_DeptUser VALUES (2, 1), (3, 1), (2, 2), (3, 3), (1, 4);
INSERT INTO RTX_UserDetail VALUES
    (1, '北京', '1990-01-02', 'A', '010-1112', '清华', '工程师'),
    (2, '上海', '1988-03-04', 'B', '', '复旦', '经理'),
    (3, '广州', '1992-05-06', 'O', '', '中大', '销售');
