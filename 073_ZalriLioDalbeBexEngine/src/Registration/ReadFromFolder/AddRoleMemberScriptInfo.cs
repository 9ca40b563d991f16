/*
 * Holds one role membership: the role name, the member name and the ScriptSource it came from, all
 * set once by the constructor because the setters are private.
 */
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    internal class AddRoleMemberScriptInfo
    {
        public string RoleName { get; private set; }
        public string MemberName { get; private set; }
        public ScriptSource Source { get; private set; }
        public AddRoleMemberScriptInfo(string roleName, string memberName, ScriptSource source)
        {
            RoleName = roleName;
            MemberName = memberName;
            Source = source;
        }
    }
}
