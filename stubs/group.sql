-- Stand-in for RTX's group database: the tables and columns the project reads, and a few rows.
CREATE TABLE GroupBasicInfo (GroupID INTEGER PRIMARY KEY, GroupName TEXT, BasicInfoVer INTEGER, UserListVer INTEGER,
    GroupDescription TEXT, CreateTime INTEGER);
CREATE TABLE GroupUserList (GroupID INTEGER, UserAccount TEXT);

INSERT INTO GroupBasicInfo VALUES (1, '项目组', 2, 3, '项目讨论', 1700000000), (2, '午餐', 1, 1, '', 1700000100);
INSERT INTO GroupUserList VALUES (1, 'alice'), (1, 'bob'), (1, 'carol'), (2, 'alice'), (2, 'dave');
