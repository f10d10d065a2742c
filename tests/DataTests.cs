/*
 * Runs each data request through ProtocolFactory and ProtocolToBusinessFactory in process, with no
 * socket involved, against the databases that TestServer.Start prepares, and checks the fields of
 * the typed reply. Request bodies are built by hand from ProtocolTests.Str strings and
 * BitConverter values, in the layout each command expects. Some tests rewrite appSettings or
 * Sys_User rows and put them back in finally blocks. Others read rows written by earlier steps.
 * Both depend on the assembly-wide setting in ProtocolTests that turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Protocol;
using ProtocolToBusiness;
using Xunit;
using static Tests.ProtocolTests;

namespace Tests
{
    /// <summary>
    /// Each data job through ProtocolFactory and ProtocolToBusinessFactory, on the seeded stand-in databases.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test method, so this runs before each test.
        /// </summary>
        public DataTests()
        {
            TestServer.Start();
        }

        /// <summary>
        /// Decodes the body as a received request of that command, lets the business factory answer
        /// it, and casts the reply. The cast throws if the command yields a different reply type.
        /// </summary>
        static T Run<T>(ushort cmd, byte[] body) where T : Protocol.Protocol
        {
            Protocol.Protocol request = new ProtocolFactory().encodeProtocol(body, cmd, 0xFF);
            return (T)new ProtocolToBusinessFactory().decodeProtocolToBusinessFactory(request).resultProtocol;
        }

        static Protocol0003 Login(string userName, string pwd)
        {
            // A login body is two length-prefixed UTF-8 strings, user name first and then
            // password.
            return Run<Protocol0003>(0x0002, Str(userName).Concat(Str(pwd)).ToArray());
        }

        /// <summary>
        /// Writes the setting into the test executable's config file on disk and refreshes the
        /// section, so later AppSettings reads see the new value. The key must already exist, or
        /// the indexer returns null and the assignment throws.
        /// </summary>
        static void SetSetting(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[key].Value = value;
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        [Fact]
        public void Login0002ChecksRtxOrDirectory()
        {
            Protocol0003 right = Login("alice", "a123");
            Assert.Equal(255, right.loginResult);
            Assert.Null(right.msg);
            Assert.Equal("127.0.0.1", right.fileServerIp);
            Assert.Equal(18102, right.fileServerPort);
            Protocol0003 wrong = Login("alice", "nope");
            Assert.Equal(0, wrong.loginResult);
            Assert.Equal("错误的用户或密码", wrong.msg);
            // An unknown user fails with the same result 0 as a wrong password.
            Assert.Equal(0, Login("nobody", "a123").loginResult);

            // carol has auth type 1: the directory decides while StartCertification is true.
            Assert.Equal(255, Login("carol", "c-ad").loginResult);
            // While the directory check is on, carol's RTX password is refused with the same error
            // text as a wrong password.
            Protocol0003 refused = Login("carol", "c-rtx");
            Assert.Equal(0, refused.loginResult);
            Assert.Equal("错误的用户或密码", refused.msg);
            // Pointing CertificationPath at another file also makes the directory password fail.
            // The finally block restores the path so later logins in this test and in other tests
            // see it again.
            SetSetting("CertificationPath", "missing.txt");
            try
            {
                Assert.Equal(0, Login("carol", "c-ad").loginResult);
            }
            finally
            {
                SetSetting("CertificationPath", "directory.txt");
            }
            // With StartCertification off, the roles swap: the RTX password succeeds and the
            // directory password fails.
            SetSetting("StartCertification", "false");
            try
            {
                Assert.Equal(255, Login("carol", "c-rtx").loginResult);
                Assert.Equal(0, Login("carol", "c-ad").loginResult);
            }
            finally
            {
                SetSetting("StartCertification", "true");
            }
        }

        [Fact]
        public void States0004FollowTheRtxStateLines()
        {
            // Opens a line connection to the RTX listener; every line written there is handled on
            // that connection's own thread.
            StreamWriter rtx = TestServer.RtxUser(out _);
            rtx.WriteLine("state bob online");
            rtx.WriteLine("state dave away");
            rtx.WriteLine("state carol online");
            // carol goes online and then offline, and the assertion below expects her to be
            // absent, so an offline user is left out of the list.
            rtx.WriteLine("state carol offline");
            Protocol0005 states = null;
            // State lines are processed asynchronously, so this polls the 0x0004 reply up to 50
            // times, 100 ms apart, until dave shows up.
            for (int i = 0; i < 50 && (states == null || !states.users.Any(x => x.userName == "dave")); i++)
            {
                Thread.Sleep(100);
                states = Run<Protocol0005>(0x0004, new byte[0]);
            }
            // online maps to loginState 1 and away to 2, and both report loginMode 0x10.
            Assert.Contains(states.users, x => x.userName == "bob" && x.loginState == 1 && x.loginMode == 0x10);
            Assert.Contains(states.users, x => x.userName == "dave" && x.loginState == 2 && x.loginMode == 0x10);
            Assert.DoesNotContain(states.users, x => x.userName == "carol");
            // The encoded reply begins with the user count as a two-byte little-endian value.
            Assert.Equal(states.users.Count, BitConverter.ToUInt16(states.encode(), 0));
        }

        [Fact]
        public void Depts0006ListsChildDepartmentsAndUsers()
        {
            // Department 1 lists its child departments 3 and 2 in that order, and dave is the only
            // user directly in it.
            var reply = Run<Protocol0007>(0x0006, BitConverter.GetBytes((ushort)1));
            Assert.Equal(1u, reply.pDeptId);
            Assert.Equal(3, reply.pDeptVersion);
            Assert.Equal(new uint[] { 3, 2 }, reply.deptList.Select(x => x.deptId));
            Assert.Equal(new[] { "市场部", "研发部" }, reply.deptList.Select(x => x.deptName));
            Assert.Equal(2, reply.deptNumber);
            var dave = Assert.Single(reply.userList);
            Assert.Equal("dave", dave.userName);
            Assert.Equal("大卫", dave.realName);
            Assert.Equal(1, dave.gender);

            var dev = Run<Protocol0007>(0x0006, BitConverter.GetBytes((ushort)2));
            Assert.Empty(dev.deptList);
            Assert.Equal(new[] { "alice", "bob" }, dev.userList.Select(x => x.userName).OrderBy(x => x));
            // userInfo is a JSON string that deserializes into Models.UserInfo.
            Assert.Equal("北京", JsonConvert.DeserializeObject<Models.UserInfo>(dev.userList.First(x => x.userName == "alice").userInfo).address);
            // Asking for department 0 returns department 1 as its only child.
            Assert.Equal(1u, Run<Protocol0007>(0x0006, BitConverter.GetBytes((ushort)0)).deptList.Single().deptId);
        }

        [Fact]
        public void User0008GivesRecordAndDepartments()
        {
            var alice = Run<Protocol0009>(0x0008, Str("alice"));
            // alice belongs to departments 2 and 3; their order is not fixed, so they are sorted
            // before comparing.
            Assert.Equal(new uint[] { 2, 3 }, alice.pDeptIdList.OrderBy(x => x));
            Assert.Equal(2, alice.pDeptNumber);
            Assert.Equal("王丽", alice.name);
            Assert.Equal(2, alice.userVer);
            var info = JsonConvert.DeserializeObject<Models.UserInfo>(alice.userInfo);
            Assert.Equal("工程师", info.position);
            Assert.Equal("13900000001", info.mobile);
            var carol = Run<Protocol0009>(0x0008, Str("carol"));
            // carol's authType 1 is the same value that sends her login to the directory in the
            // login test.
            Assert.Equal(1, carol.authType);
            Assert.Equal(0, alice.authType);

            // A record whose Gender and AuthType are null reads them as 0.
            TestServer.Sql("rtx.db", "insert into Sys_User (ID, UserName, Name, UserVersion) values (9, 'frank', '弗兰克', 1)");
            try
            {
                var frank = Run<Protocol0009>(0x0008, Str("frank"));
                Assert.Equal("弗兰克", frank.name);
                Assert.Equal(0, frank.gender);
                Assert.Equal(0, frank.authType);
            }
            finally
            {
                TestServer.Sql("rtx.db", "delete from Sys_User where ID = 9");
            }
        }

        [Fact]
        public void File000ATellsWhetherTheFileIsCached()
        {
            Guid cached = Guid.NewGuid();
            string id = cached.ToString();
            // A file counts as cached when it lies under FileServerCache, in a folder named by the
            // first two characters of the GUID string, with the full GUID string as its file name.
            string folder = Path.Combine(AppContext.BaseDirectory, "FileServerCache", id.Substring(0, 2));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, id), "x");
            // The request body is the GUID's 16-byte array; state 255 means the file is present,
            // and 0 means it is not.
            var present = Run<Protocol000B>(0x000A, cached.ToByteArray());
            Assert.Equal(cached, present.fileId);
            Assert.Equal(255, present.state);
            Assert.Equal(0, Run<Protocol000B>(0x000A, Guid.NewGuid().ToByteArray()).state);
        }

        [Fact]
        public void Versions0016And0018()
        {
            // Department id 0 has its own version 7, separate from department 2's version 5.
            Assert.Equal(7, Run<Protocol0017>(0x0016, BitConverter.GetBytes(0u)).departmentVersion);
            var dept = Run<Protocol0017>(0x0016, BitConverter.GetBytes(2u));
            Assert.Equal(2u, dept.departmentId);
            Assert.Equal(5, dept.departmentVersion);
            var user = Run<Protocol0019>(0x0018, Str("carol"));
            Assert.Equal("carol", user.userName);
            Assert.Equal(4, user.userVersion);
        }

        [Fact]
        public void GroupsA000AndMembersA002()
        {
            var groups = Run<ProtocolA001>(0xA000, Str("alice"));
            Assert.Equal(2, groups.groupNumber);
            var project = groups.groups.Single(x => x.groupId == 1);
            Assert.Equal("项目组", project.groupName);
            Assert.Equal(3, project.groupMemberNumber);
            // Group time is in Unix seconds.
            Assert.Equal(1700000000u, project.time);
            Assert.Equal("项目讨论", project.groupDescribe);
            Assert.Equal(1, project.groupType);

            var members = Run<ProtocolA003>(0xA002, BitConverter.GetBytes(1u));
            Assert.Equal(1u, members.groupId);
            Assert.Equal(3, members.memberNumber);
            // Members are compared sorted, because the reply order is not fixed.
            Assert.Equal(new[] { "alice:王丽", "bob:李博", "carol:陈卡" }, members.membInfo.Select(x => x.userName + ":" + x.name).OrderBy(x => x));
        }

        [Fact]
        public void CreateA004AddsAGroupThatA016AndA000Read()
        {
            var created = Run<ProtocolA005>(0xA004, Str("新群"));
            Assert.Equal(1, created.state);
            Assert.Equal(1, created.groupType);
            // AddDisGroup gives a new group the highest existing GroupID plus one; group 3 here
            // assumes the highest id was 2 before this test.
            Assert.Equal(3u, created.groupId);
            var versions = Run<ProtocolA017>(0xA016, BitConverter.GetBytes(3u));
            // Both versions start at 1, the values AddDisGroup inserts.
            Assert.Equal(1, versions.groupVersion);
            Assert.Equal(1, versions.memberVersion);
            // Group 1's reply encodes as the group id in four bytes, followed by two little-endian
            // two-byte versions, 2 and 3.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 2, 0, 3, 0 }, Run<ProtocolA017>(0xA016, BitConverter.GetBytes(1u)).encode());

            // Members are added on the RTX side; then the group is among the member's groups.
            TestServer.Sql("group.db", "insert into GroupUserList values (3, 'erin')");
            var group = Assert.Single(Run<ProtocolA001>(0xA000, Str("erin")).groups);
            Assert.Equal("新群", group.groupName);
            Assert.Equal(1, group.groupMemberNumber);
            Assert.True(group.time >= DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60);
        }

        [Fact]
        public void SearchC000MatchesPrefixOfAccountOrName()
        {
            // The search matches a prefix of the account name ("ca") or of the real name, and an
            // empty string matches all four users.
            Assert.Equal(new[] { "carol" }, Run<ProtocolC001>(0xC000, Str("ca")).userList.Select(x => x.userName));
            Assert.Equal(new[] { "alice" }, Run<ProtocolC001>(0xC000, Str("王")).userList.Select(x => x.userName));
            var all = Run<ProtocolC001>(0xC000, Str(""));
            Assert.Equal(4, all.userNumber);
            Assert.Equal(1, all.userList.Single(x => x.userName == "carol").authType);

            // A record with no userInfo still carries its (zero) length, so the next record lines up.
            var reply = new ProtocolC001 { userNumber = 2, userList = new List<Models.User> {
                new Models.User { userName = "a", realName = "b" }, new Models.User { userName = "c", realName = "d", userInfo = "{}" } } };
            // The six zero bytes are the fixed fields that sit between realName and userInfo in
            // each record.
            byte[] fixedFields = new byte[6];
            // A null userInfo is written as Str(""), a zero length with no bytes after it, so the
            // second record starts where expected.
            Assert.Equal(new byte[] { 2, 0 }.Concat(Str("a")).Concat(Str("b")).Concat(fixedFields).Concat(Str(""))
                .Concat(Str("c")).Concat(Str("d")).Concat(fixedFields).Concat(Str("{}")), reply.encode());
        }
    }
}
