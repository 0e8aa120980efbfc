/*
 * Command asking the device to log in or out; Password carries the credential text, and Action
 * defaults to Login, the first enum value.
 */
using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class Login : Command
    {
        [DataContract()]
        [Serializable]
        public enum LoginInfo
        {
            [EnumMember()]
            Login,
            [EnumMember()]
            Logout
        }

        [DataMember()]
        public LoginInfo Action;

        [DataMember()]
        public string Password;
    }
}
