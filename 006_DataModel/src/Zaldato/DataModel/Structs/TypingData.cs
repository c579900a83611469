using Zaldato.DataModel.Models;

namespace Zaldato.DataModel.Structs
{
    /// <summary>
    /// A struct holding a UserModel reference: copies share the same user object.
    /// </summary>
    public struct TypingData
    {
        private string _chatKeyId;
        private UserModel _user;
        private string _buid;
        private long _typedtime;
    }
}
