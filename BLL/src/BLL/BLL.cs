using System.Collections.Generic;
using Models;

namespace BLL
{
    /// <summary>
    /// Base of the business layer. Every lookup returns null, 0 or false until a subclass overrides
    /// it, so callers must handle those values. The events carry incoming traffic out to
    /// subscribers.
    /// </summary>
    public class BLL
    {
        /// <summary>
        /// 消息接受回调
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="receive">接收者</param>
        /// <param name="mList">消息列表</param>
        public delegate void NewMessageDelegate(string sender, string receive, List<Msg> mList);
        /// <summary>
        /// Signature of the stateChange event. It carries the user name with a login state and
        /// login mode, each a single byte.
        /// </summary>
        public delegate void StateChangeNotice(string userName, byte loginState, byte loginMode);

        /// <summary>
        /// 消息接受委托
        /// </summary>
        public event NewMessageDelegate newMessage;

        /// <summary>
        /// 收到群消息提醒
        /// </summary>
        public event NewMessageDelegate newGroupMessage;

        /// <summary>
        /// 用户状态改变提醒
        /// </summary>
        public event StateChangeNotice stateChange;
        /// <summary>
        /// Does nothing here. A subclass overrides it to start its own message source.
        /// </summary>
        public virtual void startThirdImSever() { }

        /// <summary>
        /// 根据部门Id获取子部门信息
        /// </summary>
        /// <param name="pDeptId">父部门Id</param>
        /// <returns>子部门信息</returns>
        public virtual List<Dept> getDepts(int pDeptId) { return null; }

        /// <summary>
        /// 根据部门Id获取部门下属用户信息
        /// </summary>
        /// <param name="pDeptId">父部门Id</param>
        /// <returns>下属用户</returns>
        public virtual List<User> getUsers(int pDeptId) { return null; }

        /// <summary>
        /// 根据用户名获取用户所属的部门
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <returns>部门Id列表</returns>
        public virtual List<uint> getPDeptIds(string userName) { return null; }
        
        /// <summary>
        /// 根据部门Id获取部门信息
        /// </summary>
        /// <param name="deptId">部门Id</param>
        /// <returns>部门信息</returns>
        public virtual Dept getDept(uint deptId) { return null; }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="pwd">用户密码</param>
        /// <returns>登录是否成功</returns>
        public virtual bool login(string userName, string pwd) { return false; }

        /// <summary>
        /// 根据用户名获取用户所在群信息
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <returns>群列表</returns>
        public virtual List<Group> getGroups(string userName) { return null; }

        /// <summary>
        /// 根据群Id获取群信息
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <returns>群</returns>
        public virtual Group getGroup(uint groupId) { return null; }

        /// <summary>
        /// 根据群Id获取群成员人数
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <returns>群成员人数</returns>
        public virtual ushort getGroupMemberNumber(uint groupId) { return 0; }

        /// <summary>
        /// 根据群Id获取群成员
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <returns>群成员列表</returns>
        public virtual List<GroupMember> getGroupMember(uint groupId) { return null; }
        
        /// <summary>
        /// 根据用户名获取用户信息
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <returns>用户</returns>
        public virtual User getUser(string userName) { return null; }

        /// <summary>
        /// 获取部门版本号
        /// </summary>
        /// <param name="deptId">部门Id</param>
        /// <returns>部门版本号</returns>
        public virtual ushort getDeptVersion(uint deptId) { return 0; }

        /// <summary>
        /// 获取所有用户状态
        /// </summary>
        /// <returns>用户状态列表</returns>
        public virtual List<UserState> getUsersState() { return null; }

        /// <summary>
        /// 模糊查找用户
        /// </summary>
        /// <param name="searchStr">查找内容</param>
        /// <returns>查找结果</returns>
        public virtual List<User> getSearchUsers(string searchStr) { return null; }

        /// <summary>
        /// 获取用户登录认证类型
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <returns>认证类型</returns>
        public virtual string getUserAuthType(string userName) { return null; }

        /// <summary>
        /// 创建群
        /// </summary>
        /// <param name="groupName">群名称</param>
        /// <returns>群Id</returns>
        public virtual ushort createGroup(string groupName) { return 0; }

        /// <summary>
        /// 收到第三方IM消息
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="receive">接收者</param>
        /// <param name="mList">消息列表</param>
        public void thirdImNewMessage(string sender, string receive, List<Msg> mList)
        {
            // Raises newMessage with no null check. If no handler is attached, the event is null
            // and this throws NullReferenceException.
            newMessage(sender, receive, mList);
        }

        /// <summary>
        /// 收到第三方IM群消息
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="groupId">群Id</param>
        /// <param name="mList">消息列表</param>
        public void thirdImNewGroupMessage(string sender, string groupId, List<Msg> mList)
        {
            // The group Id is passed as a string in the receiver slot of the shared delegate,
            // while sendGroupMessage takes it as uint. With no subscriber this throws
            // NullReferenceException.
            newGroupMessage(sender, groupId, mList);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="receive">接收者</param>
        /// <param name="mList">消息列表</param>
        public virtual void sendMessage(string sender, string receive, List<Msg> mList) { }

        /// <summary>
        /// 发送群消息
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="groupId">群Id</param>
        /// <param name="mList">消息列表</param>
        public virtual void sendGroupMessage(string sender, uint groupId, List<Msg> mList) { }

        /// <summary>
        /// 推送用户状态改变
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="loginState">登录状态</param>
        /// <param name="loginMode">登录方式</param>
        public virtual void stateChangePush(string userName, byte loginState, byte loginMode)
        {
            // With no subscriber this throws NullReferenceException. A subclass that overrides it
            // without calling the base version stops the event from being raised.
            stateChange(userName, loginState, loginMode);
        }
    }
}
