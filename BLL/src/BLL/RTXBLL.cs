/*
 * Serves the department tree, users, groups, login and messaging by reading two OLE DB databases
 * and handing live work to one shared rtxapi object. Departments and users come from
 * ConnectionStringSQL, and groups and their members come from GroupConnectionStringSQL. Each row
 * is copied into a Dept, User or Group model, and a user's extra details are packed into the
 * userInfo JSON string. startThirdImSever must run before any message or state events can reach
 * thirdImNewMessage, thirdImNewGroupMessage or stateChangePush. Sending, login by the SDK,
 * presence and group creation all go through the static rtxapi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RTXSAPILib;
using System.Data;
using System.Data.OleDb;
using DbHelper;
using Models;

using Common;
using System.Configuration;
using ThirdCertification;
using Newtonsoft.Json;
using BLL.RTX;




namespace BLL
{
    public class RTXBLL:BLL
    {
        /// <summary>
        /// Static, so every RTXBLL instance shares this one object, along with the server it starts
        /// and the event handlers attached to it.
        /// </summary>
        public static RTXAPI rtxapi = new RTXAPI();
      

        /// <summary>
        ///启动接入实时通信服务器
        /// </summary>
        public override void startThirdImSever()
        {
            // The server is started before the handlers are attached. Calling this method a second
            // time attaches each handler again, so each event would then run its handler twice.
            rtxapi.StatrServer();
            rtxapi.rtxNewMessage += new RTXAPI.RTXNewMessageDelegate(thirdImNewMessage);
            rtxapi.rtxNewGroupMessage += new RTXAPI.RTXNewMessageDelegate(thirdImNewGroupMessage);
            rtxapi.rtxStateChangeNotice += new RTXAPI.RTXStateChangeNotice(stateChangePush);
         
        }

        /// <summary>
        /// 根据父部门编号获取子部门
        /// </summary>
        /// <param name="pDeptId"></param>
        /// <returns></returns>
        public override List<Dept> getDepts(int pDeptId)
        {
            // Only direct children whose PDeptID equals pDeptId are returned, ordered by SortID.
            // The list is empty when there are none.
            string sql = string.Format("select * from RTX_Dept where PDeptID={0} order by SortID", pDeptId);
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "dept").Tables[0];
            List<Dept> depts = new List<Dept>();
            foreach (DataRow dr in dt.Rows)
            {
                Dept dept = new Dept();
                dept.deptId = Convert.ToUInt32(dr["DeptID"]);
                dept.deptName = dr["DeptName"].ToString();
                // Convert.ToUInt16 throws if Version or SortID is DBNull, negative or above 65535.
                dept.deptVer = Convert.ToUInt16(dr["Version"]);
                dept.sort = Convert.ToUInt16(dr["SortID"]);
                depts.Add(dept);
            }
            return depts;
        }

        /// <summary>
        /// 根据部门id获取部门信息
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        public override Dept getDept(uint deptId)
        {
            // When no row matches, the Dept is returned with its default field values rather than
            // null. getDeptVersion then reads deptVer from that default object.
            Dept dept = new Dept();
            string sql = string.Format("select * from RTX_Dept where DeptID={0} ", deptId);
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "dept").Tables[0];
            if (dt.Rows.Count > 0) {
                DataRow dr = dt.Rows[0];
                dept.deptId = Convert.ToUInt32(dr["DeptID"]);
                dept.deptName = dr["DeptName"].ToString();
                dept.deptVer = Convert.ToUInt16(dr["Version"]);
                dept.sort = Convert.ToUInt16(dr["SortID"]);
            }
            return dept;
        }

        /// <summary>
        /// 获取部门列表的版本信息
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        public override ushort getDeptVersion(uint deptId)
        {
            // For id 0, the version is read from the APP_ORG_File row whose ID is 0. Any other id
            // takes the Version column of its own RTX_Dept row through getDept.
            if (deptId == 0) {
                string sql = string.Format("select Version from APP_ORG_File where ID={0} ", deptId);

                object obj = OledbHelper.ExecuteScalar(OledbHelper.ConnectionStringSQL, CommandType.Text, sql);
                // A null from ExecuteScalar means no row came back, so the version falls back to
                // the base class implementation.
                if (obj != null) {
                    return Convert.ToUInt16(obj);
                }
                else {
                    return base.getDeptVersion(deptId);

                }


            }
            else {
                return getDept(deptId).deptVer;
            }
        }
        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="pDeptId">部门编号</param>
        /// <returns></returns>
        public override List<User> getUsers(int pDeptId)
        {

            // Users are found through RTX_DeptUser membership, so only users placed directly in
            // this department are listed.
            string sql =string.Format( "select * from Sys_User where ID in (select UserID from RTX_DeptUser where DeptID={0}) ",pDeptId);
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "users").Tables[0];
            List<User> users = new List<User>();
            User user;
           
            foreach (DataRow dr in dt.Rows)
            {
                user = new User();
                user.userName = dr["userName"].ToString();
                user.realName = dr["Name"].ToString();
                user.userVer = Convert.ToUInt16(dr["UserVersion"]);//版本信息
                //0关闭双因子认证鉴权方式
                //1 RTX_6HT　
                //2 	RSA　
                //3 	USBKEY
                user.authType = 0x00;
                // Only AuthType 1 sets 0x01. The values 2 and 3 named above, like any other value,
                // stay 0x00. For example, an AuthType of 3 gives authType 0.
                if (dr["AuthType"] != null && !string.IsNullOrEmpty(dr["AuthType"].ToString()) && Convert.ToInt32(dr["AuthType"]) == 1)
                {
                    user.authType = 0x01;
                }
                // 1表示男，0女
                user.gender = 0x00;
                // Same rule as AuthType: only a Gender of 1 gives 0x01, and empty or any other
                // value gives 0x00.
                if (dr["Gender"] != null && !string.IsNullOrEmpty(dr["Gender"].ToString()) && Convert.ToInt32(dr["Gender"]) == 1)
                {
                    user.gender = 0x01;
                }
                // Live login state is not read here. Presence comes separately from getUsersState.
                user.loginState = 0x00;
                user.loginMode = 0x00;



               

                    // getUserInfo runs one more query for each row, so a department of N users
                    // costs N+1 queries.
                    user.userInfo = JsonConvert.SerializeObject(getUserInfo(user.userName));
              

                users.Add(user);
            }
            return users;
        }

        /// <summary>
        /// 根据用户名称获取部门编号列表
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public override List<uint> getPDeptIds(string userName)
        {
            // OLE DB binds ? placeholders by position, so the parameter name is not used to match.
            // A null userName becomes an empty string, which matches only a user whose UserName is
            // empty.
            string sql = "select DeptID from RTX_DeptUser where UserID in (select ID from SYS_User where UserName=?)";
            OleDbParameter[] parms = new OleDbParameter[] { new OleDbParameter("@UserName", userName ?? string.Empty) };
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "DeptIDs", parms).Tables[0];
            List<uint> deptIDs = new List<uint>();
            foreach (DataRow dr in dt.Rows)
            {
                deptIDs.Add(Convert.ToUInt32(dr["DeptID"]));
            }
            return deptIDs;
        }

        /// <summary>
        /// 登录第三方即时通
        /// 将验证通过之后
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public override bool login(string userName, string pwd)
        {
            bool result = false;
            //先查找该用户鉴权类型
            string AuthType = getUserAuthType(userName);

            // A missing user or an AuthType of "0" goes straight to the rtxapi login. Any other
            // value, such as "2" or "3", takes the configured path below.
            if (AuthType == "0" || string.IsNullOrEmpty(AuthType))
            {
                //通过rtxSDK认证
                result = rtxapi.login(userName, pwd);
            }
            else
            {

                //判断是否启动了第三方认证
                bool startCertification = Convert.ToBoolean(ConfigurationManager.AppSettings["StartCertification"]);
                // Convert.ToBoolean returns false for a missing setting, so rtxapi is used. A
                // value other than true or false throws. When the setting is true, the factory
                // builds an authenticator from CertificationType and calls it with
                // CertificationPath. If either of those settings is missing, its ToString call
                // throws.
                if (startCertification)
                {
                    //第三方认证类型
                    string certificationType = ConfigurationManager.AppSettings["CertificationType"].ToString();
                    //第三方认证地址
                    string certificationPath = ConfigurationManager.AppSettings["CertificationPath"].ToString();
                    //工厂初始化第三方认证实例
                    ThirdCertification.ThirdCertification tc = ThirdCertificationFactory.createThirdCertification(certificationType);
                    //调用第三方授权认证
                    result = tc.AuthLogin(certificationPath, userName, pwd);
                }
                else
                {
                    //通过rtxSDK认证
                    result = rtxapi.login(userName, pwd);
                }


            }
            // Stays false only if the chosen authenticator returns false, because each branch
            // assigns result.
            return result;

        }


        /// <summary>
        /// 获取群成员个数
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public override ushort getGroupMemberNumber(uint groupId)
        {
            // Counts rows in the group database. Convert.ToUInt16 throws if the count exceeds
            // 65535, and 0 is returned only if ExecuteScalar gives null.
            string sql = string.Format("select count(*) from GroupUserList where GroupID={0} ", groupId);
            object obj = OledbHelper.ExecuteScalar(OledbHelper.GroupConnectionStringSQL, CommandType.Text, sql);
            if (obj != null)
            {
                return Convert.ToUInt16(obj);
            }
            return 0;
        }

        /// <summary>
        /// 获取群信息
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public override Group getGroup(uint groupId)
        {
            // As in getDept, an unknown groupId returns a Group with default fields instead of
            // null.
            Group group = new Group();
            string sql = string.Format("select GroupID,GroupName,BasicInfoVer,UserListVer,GroupDescription,CreateTime from GroupBasicInfo where GroupID={0}", groupId.ToString());
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.GroupConnectionStringSQL, CommandType.Text, sql, "group").Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                group.groupId = Convert.ToUInt32(dr["GroupID"]);
                group.groupName = dr["GroupName"].ToString();
                // groupType is always 1 and adminName always empty. Neither value is read from the
                // database.
                group.groupType = 1;
                group.groupVersion = Convert.ToUInt16(dr["BasicInfoVer"]);
                group.memberVersion = Convert.ToUInt16(dr["UserListVer"]);
                group.adminName = "";
                group.groupDescribe = dr["GroupDescription"].ToString();
                group.time = Convert.ToUInt32(dr["CreateTime"]);
                // Runs a second query to count the group's members.
                group.groupMemberNumber = getGroupMemberNumber(group.groupId);
            }
            return group;
        }


        /// <summary>
        /// 获取个人群列表
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public override List<Group> getGroups(string userName)
        {
            List<Group> Glist = new List<Group>();
            // A join of membership and group rows for one account. A user in N groups gets N rows
            // and then N more count queries.
            string sql = "select GroupUserList.UserAccount,GroupUserList.GroupID, GroupBasicInfo.GroupName,GroupBasicInfo.BasicInfoVer,GroupBasicInfo.UserListVer,GroupBasicInfo.GroupDescription,GroupBasicInfo.CreateTime from GroupUserList,GroupBasicInfo where GroupUserList.GroupID=GroupBasicInfo.GroupID and GroupUserList.UserAccount=?";
            OleDbParameter[] parms = new OleDbParameter[] { new OleDbParameter("@UserAccount", userName ?? string.Empty) };
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.GroupConnectionStringSQL, CommandType.Text, sql, "group", parms).Tables[0];
            Group group;
            foreach (DataRow dr in dt.Rows) {
                group = new Group();
                // Columns are read by position, from 1 for GroupID through 6 for CreateTime.
                // Reordering the select list would change which value each field receives.
                group.groupId = Convert.ToUInt32(dr[1]); 
                group.groupName = dr[2].ToString();
                group.groupType = 1;
                group.groupVersion = Convert.ToUInt16(dr[3]);
                group.memberVersion =Convert.ToUInt16( dr[4]);
                group.adminName = "";
                group.groupDescribe = dr[5].ToString();
                group.time = Convert.ToUInt32(dr[6]);
                group.groupMemberNumber = getGroupMemberNumber(group.groupId);
                Glist.Add(group);
            }
            return Glist;
        }

        /// <summary>
        ///获取群成员列表
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public override List<GroupMember> getGroupMember(uint groupId)
        {
            List<GroupMember> GMlist = new List<GroupMember>();
            // Only account names are read from the group database. Names come from Sys_User, one
            // lookup per member.
            string sql = string.Format("select UserAccount from GroupUserList where GroupID={0} ", groupId);
           DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.GroupConnectionStringSQL, CommandType.Text, sql, "groupUser").Tables[0];
           GroupMember  groupUser ;
            foreach (DataRow dr in dt.Rows)
            {
                groupUser = new GroupMember();
                   groupUser.userName = dr[0].ToString();
                   // getUser runs its own query, plus getUserInfo when the user exists, so each
                   // member costs up to two more queries.
                   groupUser.name = getUser(groupUser.userName).realName;
                   // gender, logonMode and memberAttribute are fixed at 0, and userState at 0x01,
                   // for every member whatever their real state.
                   groupUser.gender =0x00;
                   groupUser.logonMode =0x00;
                   groupUser.userState =0x01;
                   groupUser.memberAttribute = 0x00;
                   GMlist.Add(groupUser);
            }



            return GMlist;
        }
 

        /// <summary>
        /// 获取用户基本资料
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public override User getUser(string userName)
        {
            User user = new User();
            // Set before the lookup, so an unknown name still yields a User whose only value
            // filled from input is userName.
            user.userName = userName;
            string sql = "select Name,Gender,UserVersion,AuthType from Sys_User where UserName=?";
            OleDbParameter[] parms = new OleDbParameter[] { new OleDbParameter("@UserName", userName ?? string.Empty) };
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "User", parms).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                user.userVer = Convert.ToUInt16(dr["UserVersion"]);
                user.realName =dr["Name"].ToString();
                user.gender =0x00;
                // As in getUsers, a null Gender or AuthType is caught before Convert runs and
                // reads as 0.
                if (!string.IsNullOrEmpty(dr["Gender"].ToString()) && Convert.ToInt32(dr["Gender"]) == 1) { user.gender = 0x01; }
                //0关闭双因子认证鉴权方式
                //1 RTX_6HT　
                //2 	RSA　
                //3 	USBKEY
                user.authType = 0x00;
                if (!string.IsNullOrEmpty(dr["AuthType"].ToString()) && Convert.ToInt32(dr["AuthType"]) == 1) { user.authType = 0x01; }
                user.loginState = 0x00;
                user.loginMode = 0x00;
                // Runs only when the user row exists, so an unknown user's userInfo is not filled.
                user.userInfo = JsonConvert.SerializeObject(getUserInfo(userName));
               
            }
            return user;
        }

        /// <summary>
        /// Joins RTX_UserDetail to Sys_User on ID for one UserName. If there is no detail row,
        /// every field of the UserInfo stays at its default.
        /// </summary>
        private UserInfo getUserInfo(string userName) {

            UserInfo user = new UserInfo();
            string sql = "select RTX_UserDetail.Address, RTX_UserDetail.Birthday,RTX_UserDetail.BloodType,RTX_UserDetail.Fax,RTX_UserDetail.College,[RTX_UserDetail.Position],Sys_User.Email,Sys_User.Phone,Sys_User.Mobile  from RTX_UserDetail,Sys_User where   Sys_User.UserName=? and RTX_UserDetail.ID=Sys_User.ID";
            OleDbParameter[] parms = new OleDbParameter[] { new OleDbParameter("@UserName", userName ?? string.Empty) };
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "UserInfo", parms).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                user.address = dr["Address"].ToString();
                user.birthday = dr["Birthday"].ToString();
                user.bloodType = dr["BloodType"].ToString();
                user.college =dr["College"].ToString();
                user.email = dr["Email"].ToString();
                user.fax = dr["Fax"].ToString();
                user.phone = dr["Phone"].ToString();
                user.mobile = dr["Mobile"].ToString();
                // Position is read by position 5, its sixth place in the select list, so it
                // depends on that column order.
                user.position =dr[5].ToString();
                               
            }
            return user ;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receive"></param>
        /// <param name="mList"></param>
        public override void sendMessage(string sender, string receive, List<Msg> mList)
        {
            // Passes the message list straight to rtxapi with no lookup or checks.
            rtxapi.sendRTXMessage(sender,receive, mList);
        }

        /// <summary>
        /// 发送群消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="groupId"></param>
        /// <param name="mList"></param>
        public override void sendGroupMessage(string sender, uint groupId, List<Msg> mList)
        {
            // The group and its full member list are loaded from the database before the send, so
            // the group message goes to the members stored at that moment.
            Group group = getGroup(groupId);
            List<GroupMember> groupMembers = getGroupMember(groupId);            
               
            rtxapi.sendRTXGroupMessage(sender, group,groupMembers, mList);
           
        }

        /// <summary>
        /// 获取是否在线信息
        /// </summary>
        /// <returns></returns>
        public override List<UserState> getUsersState()
        {
            List<UserState> UList = new List<UserState>();
            // queryUsersByState returns names joined by semicolons. Empty entries are skipped, so
            // "a;b;" gives a and b. Online users get loginState 1 and away users get 2, with
            // loginMode 0x10 for both. A name that appears in both strings is added twice.
            string users = rtxapi.queryUsersByState("online");
            UserState  o;
            foreach (string userName in users.Split(';')) {
               if(!string.IsNullOrEmpty( userName)){
                   o = new UserState();
                   o.userName = userName ;
                   o.loginState = 0x01;
                   o.loginMode = 0x10;
                   UList.Add(o);
               }
            }
            string awayUsers = rtxapi.queryUsersByState("away");
            UserState a;
            foreach (string userName in awayUsers.Split(';'))
            {
                if (!string.IsNullOrEmpty(userName))
                {
                    a = new UserState();
                    a.userName = userName;
                    a.loginState = 0x02;
                    a.loginMode = 0x10;
                    UList.Add(a);
                }
            }
        
            return UList;
        }

        /// <summary>
        /// 搜索用户
        /// </summary>
        /// <param name="searchStr"></param>
        /// <returns></returns>
        public override List<User> getSearchUsers(string searchStr)
        {
            List<User> Ulist = new List<User>();
            // Both fields are matched by prefix. For example, "zh" becomes "zh%" and matches names
            // starting with zh. A null searchStr becomes "%", which matches every user.
            string sql = "select UserName,Name,Gender,UserVersion,AuthType from Sys_User where UserName like ? or Name like ?";
            OleDbParameter[] parms = new OleDbParameter[] {
                new OleDbParameter("@UserName", searchStr + "%"),
                new OleDbParameter("@Name", searchStr + "%")
            };
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "User", parms).Tables[0];
            User  user ;
            foreach (DataRow dr in dt.Rows)
            {
                user = new User();
                user.userName = dr["UserName"].ToString();
                user.realName = dr["Name"].ToString();
                user.userVer = Convert.ToUInt16(dr["UserVersion"]);
                //0关闭双因子认证鉴权方式
                //1 RTX_6HT　
                //2 	RSA　
                //3 	USBKEY
                user.authType = 0x00;
                // Same AuthType and Gender mapping as getUsers: only 1 becomes 0x01.
                if (dr["AuthType"] != null && !string.IsNullOrEmpty(dr["AuthType"].ToString()) && Convert.ToInt32(dr["AuthType"]) == 1)
                {
                    user.authType = 0x01;
                }
                // 1表示男，0女
                user.gender = 0x00;
                if (dr["Gender"] != null && !string.IsNullOrEmpty(dr["Gender"].ToString()) && Convert.ToInt32(dr["Gender"]) == 1)
                {
                    user.gender = 0x01;
                }
                user.loginState = 0x00;
                user.loginMode = 0x00;
                // One getUserInfo query is run for each match.
                user.userInfo = JsonConvert.SerializeObject(getUserInfo(user.userName));
                Ulist.Add(user);
            }
            return Ulist;
        }


     




        public override ushort createGroup(string groupName)
        {
            // The int from rtxapi is cast to ushort unchecked. For example, 70000 becomes 4464 and
            // -1 becomes 65535.
            return (ushort)rtxapi.createGroup(groupName);
        }

        /// <summary>
        /// 根据用户名获取用户鉴权方式
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public override string getUserAuthType(string userName)
        {
            // The raw AuthType text is returned, whatever its value. It is empty when no row
            // matches or the column is DBNull, since DBNull.ToString() gives an empty string.
            string sql = "select UserName,AuthType from Sys_User where UserName =?";
            OleDbParameter[] parms = new OleDbParameter[] { new OleDbParameter("@UserName", userName ?? string.Empty) };
            DataTable dt = OledbHelper.ExecuteDataSet(OledbHelper.ConnectionStringSQL, CommandType.Text, sql, "User", parms).Tables[0];
            string AuthType = "";
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                AuthType = dr["AuthType"].ToString();
            }
            return AuthType;
        }

       
    }
}
